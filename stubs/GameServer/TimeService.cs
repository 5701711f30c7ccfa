// Stand-in for the game's time server (time.gameres.example/fv2/times): the server clock, the
// event's scene times and the join count, in ms since 1970. The schedule is set by settings, in
// seconds relative to the server's start; "off" leaves a time unscheduled (0).
using System;
using System.Collections.Generic;

namespace GameServer
{
	sealed class TimeService
	{
		/// <summary>Scene ids the game asks for: 1 = entry opens, 11 = race start.</summary>
		public const int SceneEntryOpen = 1;
		public const int SceneRaceStart = 11;

		readonly Server _server;

		public TimeService(Server server)
		{
			_server = server;
		}

		public Reply Handle(string path, Params p)
		{
			if (path != "/fv2/times") return null;
			var s = _server.Settings;
			long now = Ms(DateTime.UtcNow) + s.GetInt("GAMESERVER_CLOCK_OFFSET", 0) * 1000L;
			int join = s.GetInt("GAMESERVER_JOIN_COUNT", -1);
			if (join < 0) join = Math.Max(1, _server.Web.PlayerCount);
			return Reply.Ok(new Dictionary<string, object> {
				{ "now", now },
				{ "scene", new Dictionary<string, object> {
					{ SceneEntryOpen.ToString(), At(s.GetOffset("GAMESERVER_ENTRY_OPEN", -60)) },
					{ SceneRaceStart.ToString(), At(s.GetOffset("GAMESERVER_RACE_START", 360)) },
				} },
				{ "app_deadline", At(s.GetOffset("GAMESERVER_APP_DEADLINE", 240)) },
				{ "movie_start", At(s.GetOffset("GAMESERVER_MOVIE_START", 300)) },
				{ "join_count", join },
			});
		}

		long At(long? offsetSeconds)
		{
			return offsetSeconds.HasValue ? Ms(_server.StartTime) + offsetSeconds.Value * 1000 : 0;
		}

		static long Ms(DateTime utc)
		{
			return (long)(utc - DateTime.UnixEpoch).TotalMilliseconds;
		}
	}
}
