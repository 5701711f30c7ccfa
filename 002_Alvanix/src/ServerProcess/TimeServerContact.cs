using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using UniShare.Json;

namespace ServerProcess
{
	/// <summary>
	/// Scene ids of the event schedule kept by the time server.
	/// </summary>
	public enum eDataCenterID
	{
		FV2_CourseJump = 11,		// レース開始
	}

	/// <summary>
	/// Client of the game's time server: the server clock and the event's scene times, all in ms
	/// since 1970 (UTC). A time the server has not given yet reads 0.
	/// </summary>
	public class TimeServerContact
	{
		private const string ServerTimesURL = "http://time.gameres.example/fv2/times";
		private const int TimeoutMs = 10000;

		public static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static TimeServerContact _instance = null;

		private readonly object _lock = new object();
		private long _clockOffset = 0;		// サーバー時刻 - 端末時刻 (ms)
		private Dictionary<int, long> _sceneTimes = new Dictionary<int, long>();
		private long _appDeadline = 0;
		private long _movieStart = 0;
		private int _joinCount = 0;
		private bool _loading = false;
		private Exception _exception = null;

		private TimeServerContact()
		{
		}

		/// <summary>
		/// Creates the instance once; every call starts a background fetch of the server times
		/// unless one is already running, so each scene that calls it sees a fresh schedule.
		/// </summary>
		public static void CreateInstance()
		{
			if (_instance == null)
			{
				_instance = new TimeServerContact();
			}
			_instance.AsyncGetServerTimes();
		}

		public static TimeServerContact I
		{
			get
			{
				if (_instance == null)
				{
					CreateInstance();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The error of the last fetch; null once a fetch succeeded.
		/// </summary>
		public Exception Exception
		{
			get { lock (_lock) { return _exception; } }
		}

		/// <summary>
		/// The local clock corrected by the offset measured against the server clock.
		/// </summary>
		public long GetNowTime()
		{
			lock (_lock)
			{
				return LocalNow() + _clockOffset;
			}
		}

		public long GetSceneTime(int id)
		{
			lock (_lock)
			{
				long time;
				return _sceneTimes.TryGetValue(id, out time) ? time : 0;
			}
		}

		public long GetSceneTime(eDataCenterID id)
		{
			return GetSceneTime((int)id);
		}

		/// <summary>
		/// エントリー締め切り
		/// </summary>
		public long GetAppDeadline()
		{
			lock (_lock) { return _appDeadline; }
		}

		/// <summary>
		/// イベント動画開始
		/// </summary>
		public long GetMovieStart()
		{
			lock (_lock) { return _movieStart; }
		}

		public int GetJoinCount()
		{
			lock (_lock) { return _joinCount; }
		}

		/// <summary>
		/// Fetches the server times and returns when they are in (or Exception is set).
		/// </summary>
		public void SyncrGetServerTimes()
		{
			GetServerTimes();
		}

		private void AsyncGetServerTimes()
		{
			lock (_lock)
			{
				if (_loading)
				{
					return;
				}
				_loading = true;
			}
			ThreadPool.QueueUserWorkItem(_ => {
				GetServerTimes();
				lock (_lock) { _loading = false; }
			});
		}

		private void GetServerTimes()
		{
			try
			{
				long sent = LocalNow();
				WebRequest req = WebRequest.Create(ServerTimesURL + "?t=" + sent);
				req.Method = "GET";
				req.Timeout = TimeoutMs;
				string reply;
				using (var resp = req.GetResponse())
				using (var reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
				{
					reply = reader.ReadToEnd();
				}
				long received = LocalNow();

				var json = JsonReader.Deserialize<Dictionary<string, object>>(reply);
				if (json == null || json.ContainsKey("err") || !json.ContainsKey("now"))
				{
					throw new Exception("time server: bad reply " + reply);
				}
				var sceneTimes = new Dictionary<int, long>();
				var scenes = json.ContainsKey("scene") ? json["scene"] as Dictionary<string, object> : null;
				if (scenes != null)
				{
					foreach (var scene in scenes)
					{
						int id;
						if (int.TryParse(scene.Key, out id))
						{
							sceneTimes[id] = Convert.ToInt64(scene.Value);
						}
					}
				}

				lock (_lock)
				{
					// The reply is taken as sent halfway through the round trip.
					_clockOffset = Convert.ToInt64(json["now"]) - (sent + received) / 2;
					_sceneTimes = sceneTimes;
					_appDeadline = ReadLong(json, "app_deadline");
					_movieStart = ReadLong(json, "movie_start");
					_joinCount = (int)ReadLong(json, "join_count");
					_exception = null;
				}
			}
			catch (Exception ex)
			{
				lock (_lock) { _exception = ex; }
			}
		}

		private static long ReadLong(Dictionary<string, object> json, string key)
		{
			return json.ContainsKey(key) && json[key] != null ? Convert.ToInt64(json[key]) : 0;
		}

		private static long LocalNow()
		{
			return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
		}
	}
}
