// Stand-in for the game's content server (res.gameres.example): the version file, the list of
// extra content newer than the client's version, and the files of the content folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServer
{
	sealed class ContentService
	{
		const string FileDir = "/android/";

		readonly Server _server;

		public ContentService(Server server)
		{
			_server = server;
		}

		public Reply Handle(string path, Params p, string baseUrl)
		{
			if (path == "/resources.json") return List(p, baseUrl);
			if (!path.StartsWith(FileDir, StringComparison.Ordinal)) return null;
			var name = path.Substring(FileDir.Length);
			if (name == "version.json") return Version();
			return File(name);
		}

		/// <summary>
		/// version.json: the server's app version, whether online play is on, the motor show's start
		/// and end (local time, yyyyMMddHHmm) and the FV2 car number (1-based).
		/// </summary>
		Reply Version()
		{
			var s = _server.Settings;
			var json = new Dictionary<string, object>();
			json["version"] = s.Get("GAMESERVER_VERSION", "1.05");
			json["online"] = s.Get("GAMESERVER_ONLINE", "yes");
			var st = s.GetOffset("GAMESERVER_MOTORSHOW_START", -86400);
			var en = s.GetOffset("GAMESERVER_MOTORSHOW_END", -3600);
			if (st.HasValue) json["stday"] = LocalStamp(st.Value);
			if (en.HasValue) json["enday"] = LocalStamp(en.Value);
			json["car"] = s.GetInt("GAMESERVER_FV2_CAR", 1);
			return Reply.Json(json);
		}

		string LocalStamp(long offsetSeconds)
		{
			return _server.StartTime.AddSeconds(offsetSeconds).ToLocalTime().ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// resources.json?type=…&amp;since=v: each file's version is its last write time (seconds
		/// since 1970); the list holds the files newer than v, and "version" is the newest of all.
		/// </summary>
		Reply List(Params p, string baseUrl)
		{
			if (!Directory.Exists(_server.ContentDir)) return Reply.Json(new Dictionary<string, object> { { "err", "no content" } });
			long since = p.GetLong("since") ?? 0;
			long newest = 0;
			var files = new List<Dictionary<string, object>>();
			foreach (var info in new DirectoryInfo(_server.ContentDir).GetFiles().Where(f => !f.Name.StartsWith(".")).OrderBy(f => f.Name, StringComparer.Ordinal))
			{
				long version = new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds();
				newest = Math.Max(newest, version);
				if (version <= since) continue;
				files.Add(new Dictionary<string, object> {
					{ "url", baseUrl + FileDir + Uri.EscapeDataString(info.Name) + "?v=" + version },
					{ "size", info.Length },
				});
			}
			return Reply.Json(new Dictionary<string, object> {
				{ "files", files },
				{ "since", since },
				{ "version", Math.Max(newest, since) },
			});
		}

		Reply File(string name)
		{
			name = Uri.UnescapeDataString(name);
			if (name.Length == 0 || name.StartsWith(".") || name.IndexOfAny(new[] { '/', '\\' }) >= 0) return null;
			var full = Path.Combine(_server.ContentDir, name);
			if (!System.IO.File.Exists(full)) return null;
			return new Reply(200, "application/octet-stream", System.IO.File.ReadAllBytes(full));
		}
	}
}
