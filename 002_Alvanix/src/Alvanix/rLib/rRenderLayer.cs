#region Summary
/*
 * rRenderLayer
 */
#endregion

#region Namespace
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvanix.rLib;
#endregion

namespace Alvanix.rLib {
    /// <summary>
    /// rレンダーレイヤー
    /// </summary>
    public class rRenderLayer : IDisposable, rIRenderer {

        #region Constructors
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public rRenderLayer(string name) {
            // A layer starts visible with a null Camera, so Render keeps whatever camera rGraphics
            // already holds.
            IsVisible = true;
            DebugName = name;
        }
        #endregion

        #region Destructors
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~rRenderLayer() {
            // The finalizer passes false and leaves the children alone: they may still be
            // registered or used elsewhere, so only an explicit Dispose disposes them.
            Dispose(false);
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing) {
            if (!disposing) {
                return;
            }
            // Each child is disposed and the list is emptied, so a second call finds nothing to
            // do. Remove and RemoveAll only unlink entries and never dispose them.
            foreach (RenderData rd in _renderList) {
                rd.renderer.Dispose();
            }
            _renderList.Clear();
        }
        #endregion

        #region Properties
        //! 前レンダー処理
        public System.Action PreRenderProc {
            get;
            set;
        }
        //! 後レンダー処理
        public System.Action PostRenderProc {
            get;
            set;
        }

        //! カメラ
        public rCamera Camera {
            get;
            set;
        }
        //! 表示フラグ
        public bool IsVisible {
            get;
            set;
        }
        //! デバッグ名
        public string DebugName {
            get;
            protected set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// 描画処理
        /// </summary>
        public void Render() {
            // A hidden layer skips its children and both hook callbacks.
            if (!IsVisible) {
                return;
            }

            // The current global camera is saved and restored at the end, so this layer's Camera
            // applies only to its own children. Nested layers and stages do the same, so cameras
            // unwind like a stack.
            rCamera bk = rGraphics.I.Camera;
            
            if (Camera != null) {
                rGraphics.I.Camera = Camera;
            }

            // The hooks run around the children while this layer's camera is active.
            if (PreRenderProc != null) {
                PreRenderProc();
            }

            RenderChild();

            if (PostRenderProc != null) {
                PostRenderProc();
            }

            rGraphics.I.Camera = bk;
        }

        /// <summary>
        /// 描画情報登録
        /// </summary>
        /// <param name="r"></param>
        /// <param name="priority"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool Regist(rIRenderer r, int priority, string tag) {
            // A null renderer is refused with false; every other call returns true.
            if (null == r)
                return false;

            // The scan runs from the tail for the last node whose priority is less than or equal
            // to the new one, and the new entry goes after it. This keeps the list in ascending
            // order with equal priorities in insertion order. Example: inserting 3 into [1,3,3,5]
            // gives [1,3,3,3new,5]; inserting 0 finds no node and falls to AddFirst. Scanning from
            // the back makes appending the highest priority immediate.
            LinkedListNode<RenderData> it = _renderList.Last;
            for (; it != null; it = it.Previous) {
                if (it.Value.priority <= priority) {
                    break;
                }
            }

            if (it != null) {
                _renderList.AddAfter(it, new RenderData(r, priority, tag));
            } else {
                _renderList.AddFirst(new RenderData(r, priority, tag));
            }

            return true;
        }

        /// <summary>
        /// 引数指定された登録情報を除外する
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Remove(rIRenderer r) {
            if (null == r)
                return false;

            bool ret = false;
            // The loop removes every entry holding this renderer, not just the first, since the
            // same renderer can be registered more than once.
            LinkedListNode<RenderData> it = _renderList.First;
            while (it != null) {
                if (it.Value.renderer == r) {
                    // The loop moves on before the node is removed, because a removed
                    // LinkedListNode has its Next link cleared.
                    LinkedListNode<RenderData> removed = it;
                    it = it.Next;
                    _renderList.Remove(removed);
                    ret = true;
                } else {
                    it = it.Next;
                }
            }
            return ret;
        }
        /// <summary>
        /// 引数指定された登録情報を除外する
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Remove(string tag) {
            // Tags are compared with string equality, and every matching entry is removed; a null
            // tag matches entries registered with a null tag.
            bool ret = false;
            LinkedListNode<RenderData> it = _renderList.First;
            while (it != null) {
                if (it.Value.tag == tag) {
                    LinkedListNode<RenderData> removed = it;
                    it = it.Next;
                    _renderList.Remove(removed);
                    ret = true;
                } else {
                    it = it.Next;
                }
            }
            return ret;
        }

        /// <summary>
        /// 登録情報をすべて除外する
        /// </summary>
        public void RemoveAll() {
            // Entries are unlinked without disposing their renderers.
            _renderList.Clear();
        }
        #endregion

        #region Other Functions
        /// <summary>
        /// 子供の描画
        /// </summary>
        protected void RenderChild() {
            // Children draw in ascending priority, so higher priorities are drawn later.
            for (LinkedListNode<RenderData> it = _renderList.First; it != null; it = it.Next) {
                it.Value.renderer.Render();
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// 描画データ
        /// </summary>
        private class RenderData : IDisposable {
            /// <summary>
            /// Each entry holds a renderer with its sort key (priority) and the tag that
            /// Remove(string) matches.
            /// </summary>
            public rIRenderer renderer;
            public int priority;
            public string tag;
            public RenderData(rIRenderer r, int p, string t)
            { renderer = r; priority = p; tag = t; }
            public void Dispose()
            {
                if (renderer != null) {
                    renderer.Dispose();
                }
            }
        }
        LinkedList<RenderData> _renderList = new LinkedList<RenderData>();

        #endregion
    }

}
