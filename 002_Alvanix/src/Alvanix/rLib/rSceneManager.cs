using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alvanix.rLib
{
	/// <summary>
	/// Switches scenes and keeps a stack of return points, each holding a scene number and the data
	/// needed to reload that scene.
	/// </summary>
	public class rSceneManager
	{
		/// <summary>
		/// 保存場所用
		/// </summary>
		private struct rStackData
		{
			public int sceneNo;

			public object data;
		}


		/// <summary>
		/// Factory
		/// </summary>
		public rISceneFactory SceneFactory {
			private get;
			set;
		}

		/// <summary>
		/// 現在のシーンNo
		/// </summary>
		public int CurrentSceneNo {
			get;
			private set;
		}

		/// <summary>
		/// 前のシーンNo
		/// </summary>
		public int PrevSceneNo {
			get;
			private set;
		}

		/// <summary>
		/// 現在のシーンのロードデータ
		/// </summary>
		public object CurrentSceneLoadData {
			get;
			private set;
		}

		private rIScene _currentScene;
		private Stack<rStackData> _sceneBackupStack;

		public rSceneManager()
		{
			_sceneBackupStack = new Stack<rStackData>(4);
			// -1 means no scene yet; GetReturnSceneNo also returns -1 when there is no return
			// scene.
			PrevSceneNo = CurrentSceneNo = -1;
		}

		/// <summary>
		/// Sets the current scene directly without calling Load or Unload, and leaves PrevSceneNo
		/// and the return stack unchanged.
		/// </summary>
		public void ResetScene(int sno, rIScene scene)
		{
			CurrentSceneNo = sno;
			_currentScene = scene;
		}

		/// <summary>
		/// シーンジャンプ
		/// </summary>
		/// <returns>
		/// The scene.
		/// </returns>
		/// <param name='sceneNo'>
		/// Scene no.
		/// </param>
		public bool JumpScene(int sceneNo)
		{
			return this.JumpScene(sceneNo, null);
		}

		/// <summary>
		/// シーンジャンプ
		/// </summary>
		/// <returns>
		/// The scene.
		/// </returns>
		/// <param name='sceneNo'>
		/// Scene no.
		/// </param>
		public bool JumpScene(int sceneNo, System.Object data)
		{
			if (SceneFactory != null)
			{
				//------------------------------------------------------------
				var prevScene = _currentScene;

				// The new scene is created and loaded before the old one is unloaded, so both are
				// alive for a moment; Load must not rely on the old scene's resources already
				// being freed.
				_currentScene = SceneFactory.Create(sceneNo);
				PrevSceneNo = CurrentSceneNo;
				CurrentSceneNo = sceneNo;

				CurrentSceneLoadData = data;
				if (_currentScene != null)
				{
					_currentScene.Load(data);
				}

				if (prevScene != null)
					prevScene.Unload();
			}

			// Returns true even when no factory is set and nothing changed.
			return true;
		}

		/// <summary>
		/// シーンコール
		/// </summary>
		/// シーンスタックにシーンを一つ追加する
		/// シーンスタックに追加されたシーンは ReturnSceneで復帰できる
		/// <returns>
		/// The call.
		/// </returns>
		/// <param name='sceneNo'>
		/// Scene no.
		/// </param>
		public bool CallScene(int sceneNo)
		{
			return this.CallScene(sceneNo, null);
		}

		/// <summary>
		/// シーンコール
		/// </summary>
		/// <returns>
		/// The scene.
		/// </returns>
		/// <param name='sceneNo'>
		/// Scene no.
		/// </param>
		/// <param name='data'>
		/// Data.
		/// </param>
		public bool CallScene(int sceneNo, System.Object data)
		{
			if (SceneFactory != null)
			{
				//------------------------------------------------------------
				// 戻り先の情報退避
				rStackData d;
				d = new rStackData();
				// Caller data takes precedence; the current scene's own Backup is saved only when
				// no data is given, and it is later passed to that scene's Load on return.
				if (data == null && _currentScene != null)
				{
					d.data = _currentScene.Backup();
				} else
				{
					d.data = data;
				}
				d.sceneNo = CurrentSceneNo;

				// Pushed even when the factory returns null for the new scene, so ReturnScene can
				// still go back.
				_sceneBackupStack.Push(d);

				//------------------------------------------------------------
				var prevScene = _currentScene;

				_currentScene = SceneFactory.Create(sceneNo);
				PrevSceneNo = CurrentSceneNo;
				CurrentSceneNo = sceneNo;

				CurrentSceneLoadData = data;
				if (_currentScene != null)
				{
					_currentScene.Load(data);
				}

				if (prevScene != null)
					prevScene.Unload();
			}

			return true;
		}

		/// <summary>
		/// スタックを一つ戻る
		/// </summary>
		/// <returns>
		/// The back.
		/// </returns>
		public bool PopScene()
		{
			bool ret = false;
			if (0 < _sceneBackupStack.Count)
			{
				// Discards the top return point without changing scenes.
				_sceneBackupStack.Pop();
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// FactoryからReturnSceneを呼び出さない
		/// 時に使用する
		/// </summary>
		/// <returns>
		/// The return scene no.
		/// </returns>
		public int GetReturnSceneNo()
		{
			if (SceneFactory == null)
				return -1;

			if (_sceneBackupStack.Count <= 0)
				return -1;

			// Pops the entry, so that return point is consumed and its backup data is dropped.
			return _sceneBackupStack.Pop().sceneNo;
		}

		/// <summary>
		/// シーンスタックに記録されているシーンを返す
		/// </summary>
		/// <returns>
		/// The return scene.
		/// </returns>
		public bool ReturnScene()
		{
			if (SceneFactory == null)
				return false;

			if (_sceneBackupStack.Count <= 0)
				return false;

			//------------------------------------------------------------
			// 現在のシーンを削除して
			var prevScene = _currentScene;

			//------------------------------------------------------------
			// 一つ前に戻す
			rStackData d = _sceneBackupStack.Pop();

			// The scene is rebuilt from its number by the factory, and its saved state comes back
			// only through Load(d.data). CurrentSceneLoadData is not updated here.
			_currentScene = SceneFactory.Create(d.sceneNo);
			PrevSceneNo = CurrentSceneNo;
			CurrentSceneNo = d.sceneNo;
			if (_currentScene != null)
			{
				_currentScene.Load(d.data);
			}

			if (prevScene != null)
				prevScene.Unload();

			return true;
		}

		/// <summary>
		/// シーンスタックをクリアする
		/// </summary>
		public void Clear()
		{
			_sceneBackupStack.Clear();

			return;
		}

		/// <summary>
		/// バックアップされているシーンスタックの数
		/// </summary>
		/// <value>
		/// The scene stack num.
		/// </value>
		public int sceneStackNum {
			get {
				return _sceneBackupStack.Count;
			}
		}

		/// <summary>
		/// シーンスタックが有効か？
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has return scene; otherwise, <c>false</c>.
		/// </value>
		public bool hasReturnScene {
			get {
				return (0 < _sceneBackupStack.Count);
			}
		}

		public bool Pause()
		{
			bool ret = true;
			if (_currentScene != null)
			{
				ret = _currentScene.Pause();
			}
			return ret;
		}

		public bool Restart()
		{
			bool ret = true;
			if (_currentScene != null)
			{
				ret = _currentScene.Restart();
			}
			return ret;
		}
		#region MonoBehaviour Method ...

		private void Start()
		{

		}
		#endregion

		/// <summary>
		/// Update
		/// </summary>
		private void Update(float delta)
		{

		}

		public void Render()
		{

		}
	}
}
