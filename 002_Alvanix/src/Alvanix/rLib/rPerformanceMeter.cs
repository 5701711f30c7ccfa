/*
 * Times named code sections with one shared Stopwatch and shows a rolling average per tag as an
 * on-screen label. Callers register a tag with Add, then bracket work with Start and End, or with
 * Resume and End for several pieces summed into one sample. Update builds the display text in
 * registration order, and OnGUI draws it. The public measuring calls carry
 * Conditional("USE_PERFORMANCE_METER"), so their call sites vanish when that symbol is undefined.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Alvanix.rLib
{
	public class rPerformanceMeter : MonoBehaviour, System.IDisposable
	{
		#region ツールでの設定項目の仮..

		/// <summary>
		/// フォント設定
		/// </summary>
		public Font _font;
		public GUIStyle _style;

		/// <summary>
		/// 表示位置
		/// </summary>
		public Rect _rect = new Rect(0.0f, 0.0f, 300.0f, 50.0f);

		/// <summary>
		/// テキスト表示色
		/// </summary>
		public Color _color;

		#endregion


		#region variable ..
		/// <summary>
		/// 計測用時間
		/// </summary>
		private Stopwatch _stopwatch = Stopwatch.StartNew();

		/// <summary>
		/// The dictionary finds a tag's data and the list keeps registration order for display; Add
		/// and Remove change both together.
		/// </summary>
		private List<Data> _dataList = new List<Data>();
		private Dictionary<string, Data> _dataDic = new Dictionary<string, Data>();

		/// <summary>
		/// 表示用文字列
		/// </summary>
		private StringBuilder _stringBd = new StringBuilder();
		#endregion

		#region  MonoBehaviour Method

		/// <summary>
		/// Awake相当
		/// </summary>
		private void Awake()
		{
		}

		/// <summary>
		/// Start相当
		/// </summary>
		private void Start()
		{
		}

		/// <summary>
		/// Destroy相当
		/// </summary>
		void OnDestroy()
		{
			Dispose();
		}

		public void Dispose()
		{
		}
		#endregion

		/// <summary>
		/// 計測対象を追加する
		/// </summary>
		/// <param name='tag'>
		/// Tag.
		/// </param>
		[Conditional("USE_PERFORMANCE_METER")]
		public void Add(string tag)
		{
			if (_dataDic.ContainsKey(tag))
			{
				return;
			}

			// Each tag keeps its last five samples. The queue starts with a 0, and this Start/End
			// pair adds a near-zero sample, so early averages start low.
			Data d = new Data(tag, 5);
			d.Start(_stopwatch);
			d.End(_stopwatch);
			_dataDic.Add(tag, d);
			_dataList.Add(d);

			return;
		}

		/// <summary>
		/// 計測対象から外す
		/// </summary>
		/// <param name='tag'>
		/// Tag.
		/// </param>
		[Conditional("USE_PERFORMANCE_METER")]
		public void Remove(string tag)
		{
			Data d;
			if (_dataDic.TryGetValue(tag, out d))
			{
				_dataDic.Remove(tag);
				_dataList.Remove(d);
			}
			return;
		}

		/// <summary>
		/// 計測を開始
		/// </summary>
		/// <param name='tag'>
		/// Tag.
		/// </param>
		[Conditional("USE_PERFORMANCE_METER")]
		public void Start(string tag)
		{
			Data d;
			if (_dataDic.TryGetValue(tag, out d))
			{
				d.Start(_stopwatch);
			}
		}

		/// <summary>
		/// 計測を再開する
		/// </summary>
		/// <param name='tag'>
		/// Tag.
		/// </param>
		[Conditional("USE_PERFORMANCE_METER")]
		public void Resume(string tag)
		{
			Data d;
			if (_dataDic.TryGetValue(tag, out d))
			{
				d.Resume(_stopwatch);
			}
		}

		/// <summary>
		/// 計測終了
		/// </summary>
		/// <param name='tag'>
		/// Tag.
		/// </param>
		[Conditional("USE_PERFORMANCE_METER")]
		public void End(string tag)
		{
			Data d;
			if (_dataDic.TryGetValue(tag, out d))
			{
				d.End(_stopwatch);
			}
		}

		/// <summary>
		/// Update
		/// </summary>
		[Conditional("USE_PERFORMANCE_METER")]
		public void Update()
		{
			//------------------------------------------------------------
			_stringBd.Remove(0, _stringBd.Length);

			// Unity still calls Update every frame as a message, since Conditional removes only
			// calls written in code. Each Data.Update first commits any open Resume sum, so the
			// text reflects this frame.
			foreach (Data d in _dataList)
			{
				d.Update();
				if (d.MeasureTimes <= 1)
				{
					// The tag is right-aligned in 12 characters and the average shown to four
					// decimals; the count is added only when the last committed sample came from
					// more than one Resume.
					_stringBd.AppendFormat("{0,12}: {1,3:F4}ms\n", d.tag, d.GetAverageMS());
				} else
				{
					_stringBd.AppendFormat("{0,12}: {1,3:F4}ms({2}times)\n", d.tag, d.GetAverageMS(), d.MeasureTimes);
				}
			}
		}

		[Conditional("USE_PERFORMANCE_METER")]
		public void Render()
		{

		}

		void OnGUI()
		{
			if (this._style == null)
			{
				// GUI.skin can be read only inside OnGUI, so the style is created here on the
				// first draw when none is set.
				this._style = new GUIStyle(GUI.skin.label);
			}

			GUI.Label(_rect, _stringBd.ToString(), _style);
		}


		/// <summary>
		/// 計測用データ
		/// </summary>
		private class Data
		{
			/// <summary>
			/// 計測用タグ
			/// </summary>
			public string tag {
				private set;
				get;
			}

			/// <summary>
			/// 保存件数
			/// </summary>
			public int number {
				private set;
				get;
			}


			Queue<long> _times;
			long _start;

			bool _resume = false;
			long _resumeSum = 0L;
			int _measureCnt = 0;

			public Data(string tag, int capacity)
			{
				this.tag = tag;
				_times = new Queue<long>(capacity);
				// The seed keeps the queue non-empty, so GetAverageMS never divides by zero.
				_times.Enqueue(0);
				number = capacity;
			}

			/// <summary>
			/// 終了確定処理
			/// </summary>
			public void Update()
			{
				if (_resume)
				{
					ResumeEnd();
				}
			}


			/// <summary>
			/// 計測開始
			/// </summary>
			/// <param name='stopwatch'>
			/// Stopwatch
			/// </param>
			public void Start(Stopwatch stopwatch)
			{
				_start = stopwatch.ElapsedMilliseconds;
				// A new Start closes any Resume run still open, committing its sum as one sample.
				if (_resume)
				{
					ResumeEnd();
				}
			}

			/// <param name='stopwatch'>
			/// Stopwatch.
			/// </param>
			public void Resume(Stopwatch stopwatch)
			{
				_start = stopwatch.ElapsedMilliseconds;
				_resume = true;
				_measureCnt++;
			}

			/// <param name='stopwatch'>
			/// Stopwatch.
			/// </param>
			public void End(Stopwatch stopwatch)
			{
				if (_resume == false)
				{
					Add(stopwatch.ElapsedMilliseconds - _start);
				} else
				{
					// In resume mode spans add up instead of becoming samples: Resume/End pairs of
					// 2, 3 and 1 ms commit one 6 ms sample with MeasureTimes 3.
					_resumeSum += (stopwatch.ElapsedMilliseconds - _start);
				}
			}

			public float GetAverageMS()
			{
				long sum = 0L;;
				foreach (long n in _times)
				{
					sum += n;
				}

				return (float)sum / (float)_times.Count;
			}

			/// <summary>
			/// 1フレーム中の計測回数
			/// </summary>
			public int MeasureTimes {
				protected set;
				get;
			}

			//--------------------------------------------------------------
			void Add(long time)
			{
				// Drops the oldest sample once the queue is full: samples 10, 12, 14, 16 and 18
				// average 14, and adding 20 removes 10 so the average becomes 16.
				if (this.number <= _times.Count)
				{
					_times.Dequeue();
				}
				_times.Enqueue(time);
			}

			private void ResumeEnd()
			{
				Add(_resumeSum);
				_resumeSum = 0L;
				MeasureTimes = _measureCnt;
				_measureCnt = 0;
				_resume = false;
			}
		}
	}
}
