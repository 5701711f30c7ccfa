#region Summary
/*
 * rRenderStage
 */
#endregion

#region Namespaces
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvanix.rLib;
#endregion

namespace Alvanix.rLib {
    /// <summary>
    /// 描画ステージ
    /// </summary>
    public class rRenderStage : IDisposable, rIRenderer {

        #region Constructors
        public rRenderStage(string name) {
            // The identity matrix makes a fresh stage leave the inherited transform unchanged.
            Matrix = rMatrix4.Identity;
            IsVisible = true;
            DebugName = name;
        }
        #endregion

        #region Destructors
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~rRenderStage() {
            // The finalizer passes false and leaves the children alone: other containers may
            // still render them, so only an explicit Dispose disposes them through ChildData.
            Dispose(false);
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        public virtual void Dispose() {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing) {
            if (!disposing) {
                return;
            }
            // ChildData.Dispose skips null renderers; the list is then emptied, so repeated calls
            // do nothing.
            foreach(ChildData cd in _childList) {
                cd.Dispose();
            }
            _childList.Clear();
        }
        #endregion

        #region Properties
        //! カメラ
        public rCamera Camera {
            get;
            set;
        }
        //! 描画フラグ
        public virtual bool IsVisible {
            get;
            set;
        }

        //! デバッグ名
        public string DebugName {
            get;
            protected set;
        }

        //変換行列
        public rMatrix4 Matrix;
        #endregion

        #region Methods
        /// <summary>
        /// 描画処理
        /// </summary>
        public void Render() {
            // A hidden stage draws nothing, including itself. Otherwise the sequence is: swap the
            // camera, push the matrix, draw negative-priority children, draw this stage, draw the
            // rest, pop the matrix and restore the camera. The list is sorted ascending, so the
            // negative priorities form a prefix and a single iterator splits them. Example:
            // priorities [-2,-1,0,3] draw -2, -1, this stage, 0, then 3.
            if (!IsVisible) {
                return;
            }

            rCamera bk = rGraphics.I.Camera;

            if (Camera != null) {
                rGraphics.I.Camera = Camera;
            }

            PreRender();

            LinkedListNode<ChildData> it = _childList.First;
            //負の値を描画
            for (; it != null && it.Value.priority < 0; it=it.Next) {
                it.Value.renderer.Render();
            }

            // RenderThis is empty here; a subclass draws its own content through it, between the
            // two child groups.
            RenderThis();

            //残りを描画
            for( ; it != null; it=it.Next) {
                it.Value.renderer.Render();
            }

            // PostRender must pop exactly what PreRender pushed; an override that breaks this
            // pairing leaves the rGraphics matrix stack unbalanced for later renderers.
            PostRender();

            rGraphics.I.Camera = bk;
        }

        /// <summary>
        /// 自身の描画処理
        /// </summary>
        protected virtual void RenderThis() {
            
        }
        /// <summary>
        /// 前処理
        /// </summary>
        protected virtual void PreRender() {
            // The current top matrix times this stage's Matrix makes Matrix relative to the
            // enclosing stage, so nested stages compose their transforms.
            rMatrix4 mat = rGraphics.I.Matrix * Matrix;
            rGraphics.I.PushMatrix(ref mat);
        }
        /// <summary>
        /// 後処理
        /// </summary>
        protected virtual void PostRender() {
            rGraphics.I.PopMatrix();
        }

        /// <summary>
        /// 描画情報登録
        /// </summary>
        /// <param name="r"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public bool Regist(rIRenderer r, int priority) {
            // The insertion order is the same as rRenderLayer.Regist, with equal priorities kept
            // in arrival order; this version has no null check and always returns true.
            LinkedListNode<ChildData> it = _childList.Last;
            for (; it != null; it = it.Previous) {
                if (it.Value.priority <= priority) {
                    break;
                }
            }

            if (it != null) {
                _childList.AddAfter(it, new ChildData(r, priority));
            } else {
                _childList.AddFirst(new ChildData(r, priority));
            }

            return true;
        }

        /// <summary>
        /// 引数指定された登録情報を除外する
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Remove(rIRenderer r) {
            // Every entry holding this renderer is removed; the loop advances before removing
            // because a removed node loses its Next link.
            bool ret = false;
            LinkedListNode<ChildData> it = _childList.First;
            while (it != null) {
                if (it.Value.renderer == r) {
                    LinkedListNode<ChildData> removed = it;
                    it = it.Next;
                    _childList.Remove(removed);
                    ret = true;
                } else {
                    it = it.Next;
                }
            }
            return ret;
        }

        /// <summary>
        /// Entries are unlinked without disposing their renderers; the method always returns true.
        /// </summary>
        public bool RemoveAll() {
            _childList.Clear();
            return true;
        }
        #endregion

        #region Members
        /// <summary>
        /// 子供
        /// </summary>
        private class ChildData : IDisposable {
            public rIRenderer renderer;
            public int priority;
            public ChildData(rIRenderer r, int p)
            { renderer = r; priority = p; }
            public void Dispose()
            {
                if (renderer != null) {
                    renderer.Dispose();
                }
            }
        }
        /// <summary>
        /// 子供リスト
        /// </summary>
        private LinkedList<ChildData> _childList = new LinkedList<ChildData>();

        #endregion
    }

}
