/*
 * Base game-loop object that creates the input, scene, layer and timing objects and advances input
 * by a measured frame time. Run drives it outside Unity's loop: Initialize, poll IsReady every 10
 * ms, Start, then Update and Render until _loop turns false, then Terminate. Inside Unity, Awake
 * calls Initialize, and Start and Update are called as messages by name. Subclasses extend the
 * virtual steps.
 */
using UnityEngine;
using System.Diagnostics;
using System.Threading;
using System;


namespace Alvanix.rLib
{
	/// <summary>
	/// 描画関係
	/// </summary>
	public class rGameFramework : MonoBehaviour, System.IDisposable
	{
		#region constant/static variable ..
		/// <summary>
		/// 計測用タグ
		/// </summary>
		private const string MainUpdateMeterTag = "Update";
		private const string MainRenderMeterTag = "Render";
		#endregion

		#region variable ..
		/// <summary>
		/// ゲーム上ストップウォッチ
		/// </summary>
		private Stopwatch _stopwatch;

		/// <summary>
		/// 経過時間保存用
		/// </summary>
		private long _prevTime;

		/// <summary>
		/// Run keeps looping while this is true; setting it false lets Run reach Terminate.
		/// </summary>
		protected bool _loop = true;
		#endregion

		#region Proeprty ..
		/// <summary>
		/// Pad入力
		/// </summary>
		public rInputPad Pad {
			get;
			private set;
		}

		/// <summary>
		/// タッチ入力
		/// </summary>
		public rInputTouch Touch {
			get;
			private set;
		}

		/// <summary>
		/// シーンマネージャ
		/// </summary>
		public rSceneManager SceneManager {
			get;
			private set;
		}

		/// <summary>
		/// ルートレイヤー
		/// </summary>
		public rRenderLayer RootLayer {
			get;
			private set;
		}

		/// <summary>
		/// パフォーマンス計測
		/// </summary>
		public rPerformanceMeter PerformanceMeter {
			get;
			private set;
		}

		/// <summary>
		/// 経過時間
		/// </summary>
		public float DeltaTime {
			get;
			private set;
		}
		#endregion


		#region Public Method

		/// <summary>
		/// メインループ
		/// </summary>
		public void Run(string[] args)
		{
			Initialize();
			while (!IsReady()) {
				Thread.Sleep(10);
			}

			Start();

			while (_loop) {
				Update();
				Render();
			}

			Terminate();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void Initialize()
		{
			System.Console.WriteLine("rGameFramework Initialize()");

			_stopwatch = new Stopwatch();

			Pad = new rInputPad();
			Pad.Init(0);

			Touch = new rInputTouch();

			// Must come after Touch is created, because the controller is handed that instance.
			rTouchController.I.Initialize(Touch);
			//------------------------------------------------------------
			SceneManager = new rSceneManager();

			//------------------------------------------------------------
			RootLayer = new rRenderLayer("Root");

			// The meter is a component on this GameObject, so it is destroyed along with it.
			PerformanceMeter = gameObject.AddComponent<rPerformanceMeter>();
		}

		/// <summary>
		/// 後処理
		/// </summary>
		protected virtual void Terminate()
		{
			System.Console.WriteLine("rGameFramework Terminate()");
		}

		/// <summary>
		/// 起動準備
		/// </summary>
		protected virtual bool IsReady()
		{
			return true;
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		protected virtual void Start()
		{
			_stopwatch.Start();

		}

		public void Dispose()
		{
			rGraphics.DestroyInstance();

			PerformanceMeter.Dispose();

			return;
		}

		#endregion

		#region Private Method

		protected virtual void Input()
		{
			Pad.Update(DeltaTime);
			Touch.Update(DeltaTime);
			return;
		}

		#region MonoBehaviour Method
		void Awake()
		{
			Initialize();
		}
		#endregion

		/// <summary>
		/// 更新処理
		/// </summary>
		protected virtual void Update()
		{
			//------------------------------------------------------------
			// 経過時間カウント
			if (PerformanceMeter != null)
				PerformanceMeter.Start(MainUpdateMeterTag);

			// Delta comes from whole milliseconds: elapsed 1016 after 1000 gives 16 ms and
			// DeltaTime 0.016. The first frame measures from the stopwatch start, because
			// _prevTime begins at zero.
			long elapsed = _stopwatch.ElapsedMilliseconds;

			float deltaTime = (elapsed - _prevTime);
			_prevTime = elapsed;

			DeltaTime = deltaTime / 1000.0f;

			//------------------------------------------------------------
			// 入力
			Input();
			// Pad and touch state are updated before the touch controller runs, so it sees this
			// frame's input.
			rTouchController.I.Update();

			return;
		}

		/// <summary>
		/// 描画
		/// </summary>
		protected virtual void Render()
		{
			// Closes the timing that Update opened under the update tag, so the measured span
			// covers everything between the two calls.
			if (PerformanceMeter != null)
				PerformanceMeter.End(MainUpdateMeterTag);


		}

		protected virtual void PostSwap()
		{
			return;
		}

		/// <summary>
		/// リセット
		/// </summary>
		/// <returns>
		/// The reset.
		/// </returns>
		protected virtual bool Reset()
		{
			System.Console.WriteLine("Reset.");
			return true;
		}
		#endregion

	}
}
