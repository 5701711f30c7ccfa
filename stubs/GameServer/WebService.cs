// Stand-in for the game's web service (api.gameres.example/fv2/...): players, device tokens,
// unlocked cars, race records and shake counts, kept in webservice.json of the folder the setting
// GAMESERVER_DATA names (read at the start, written after each change; in memory only without it).
// Each reply carries the keys the game's FV2 client reads: status "OK", or status "err" with an "err" key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	sealed class WebService
	{
		const int NicknameMax = 12;
		const int RankingMax = 100;
		/// <summary>A player's shake total is capped at this by the game (ShakeManager).</summary>
		const int ShakeCap = 21;

		sealed class Player
		{
			public int Id;
			public string Uuid;
			public string Nickname;
			public string Icon = "default";
			public int Illumination = 1;
			public bool[] Cars;
			public string DeviceToken;
			public string TwId;
			public string FbId;
			public long? Record;
		}

		/// <summary>What the service keeps: players, records and shakes.</summary>
		sealed class State
		{
			public List<Player> Players = new List<Player>();
			public long ShakeTotal;
			public int ShakeReports;
		}

		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };

		readonly object _lock = new object();
		readonly State _state = new State();
		readonly List<Player> _players;
		readonly int _carCount;
		readonly string _file;
		string _saved;

		public WebService(Server server)
		{
			_carCount = CountCars(server.ContentDir);
			var dir = server.Settings.Get("GAMESERVER_DATA", null);
			_file = dir == null ? null : Path.Combine(dir, "webservice.json");
			if (_file != null && File.Exists(_file)) _state = JsonSerializer.Deserialize<State>(_saved = File.ReadAllText(_file), s_json);
			_players = _state.Players;
		}

		/// <summary>Writes the state to the file when it has changed since the last write.</summary>
		void Save()
		{
			var text = JsonSerializer.Serialize(_state, s_json);
			if (_file == null || text == _saved) return;
			Directory.CreateDirectory(Path.GetDirectoryName(_file));
			File.WriteAllText(_file, text);
			_saved = text;
		}

		public int PlayerCount
		{
			get { lock (_lock) return _players.Count; }
		}

		/// <summary>The number of cars in the Database asset of the content folder (30 if unreadable).</summary>
		static int CountCars(string contentDir)
		{
			try
			{
				using (var doc = JsonDocument.Parse(File.ReadAllBytes(Path.Combine(contentDir, "Database.unity3d"))))
				{
					return doc.RootElement.GetProperty("Database").GetProperty("_car").GetArrayLength();
				}
			}
			catch (Exception)
			{
				return 30;
			}
		}

		public Reply Handle(string path, Params p, string baseUrl)
		{
			var reply = Route(path, p, baseUrl);
			if (reply != null) lock (_lock) Save();
			return reply;
		}

		Reply Route(string path, Params p, string baseUrl)
		{
			if (!path.StartsWith("/fv2/", StringComparison.Ordinal)) return null;
			lock (_lock)
			{
				if (path.StartsWith("/fv2/icon/", StringComparison.Ordinal)) return Icon(path);
				switch (path)
				{
				case "/fv2/user/register": return Register(p, baseUrl);
				case "/fv2/user/profile": return WithPlayer(p, pl => Profile(pl, p, baseUrl));
				case "/fv2/user/rename": return WithPlayer(p, pl => Rename(pl, p));
				case "/fv2/user/device": return WithPlayer(p, pl => Device(pl, p));
				case "/fv2/user/icon": return WithPlayer(p, pl => SetIcon(pl, p, baseUrl));
				case "/fv2/sns/twitter": return WithPlayer(p, pl => Link(pl, p, true));
				case "/fv2/sns/facebook": return WithPlayer(p, pl => Link(pl, p, false));
				case "/fv2/illumination/list": return WithPlayer(p, List);
				case "/fv2/illumination/unlock": return WithPlayer(p, pl => Unlock(pl, p));
				case "/fv2/illumination/set": return WithPlayer(p, pl => Choose(pl, p));
				case "/fv2/record/register": return WithPlayer(p, pl => Record(pl, p));
				case "/fv2/rank/my": return WithPlayer(p, MyRank);
				case "/fv2/rank/total": return TotalRank(baseUrl);
				case "/fv2/shake": return Shake(p);
				}
			}
			return null;
		}

		Reply WithPlayer(Params p, Func<Player, Reply> action)
		{
			var uuid = p.Get("uuid");
			var player = string.IsNullOrEmpty(uuid) ? null : _players.FirstOrDefault(x => x.Uuid == uuid);
			return player == null ? Reply.Err("unknown uuid") : action(player);
		}

		static string CheckNickname(string name)
		{
			if (string.IsNullOrEmpty(name) || name.Length > NicknameMax) return "nickname must be 1 to " + NicknameMax + " characters";
			return null;
		}

		static string IconUrl(Player pl, string baseUrl)
		{
			return baseUrl + "/fv2/icon/" + pl.Icon + "/" + pl.Id + ".png";
		}

		Reply Register(Params p, string baseUrl)
		{
			var name = p.Get("nickname");
			var bad = CheckNickname(name);
			if (bad != null) return Reply.Err(bad);
			var pl = new Player {
				Id = _players.Select(x => x.Id).DefaultIfEmpty().Max() + 1,
				Uuid = Guid.NewGuid().ToString("N"),
				Nickname = name,
				Cars = new bool[_carCount],
			};
			_players.Add(pl);
			return Reply.Ok(new Dictionary<string, object> {
				{ "uuid", pl.Uuid }, { "id", pl.Id }, { "nickname", pl.Nickname },
				{ "icon_url", IconUrl(pl, baseUrl) }, { "illumination", pl.Illumination },
			});
		}

		Reply Profile(Player pl, Params p, string baseUrl)
		{
			var id = p.GetLong("id");
			if (id.HasValue && id.Value != pl.Id) return Reply.Err("id does not match uuid");
			return Reply.Ok(new Dictionary<string, object> {
				{ "uuid", pl.Uuid }, { "id", pl.Id }, { "nickname", pl.Nickname },
				{ "icon_url", IconUrl(pl, baseUrl) }, { "illumination", pl.Illumination },
				{ "tw_id", pl.TwId }, { "fb_id", pl.FbId },
			});
		}

		Reply Rename(Player pl, Params p)
		{
			var name = p.Get("nickname");
			var bad = CheckNickname(name);
			if (bad != null) return Reply.Err(bad);
			pl.Nickname = name;
			return Reply.Ok(new Dictionary<string, object> { { "nickname", pl.Nickname } });
		}

		/// <summary>device_token is the token's bytes, %XX-encoded; delete=True drops it.</summary>
		Reply Device(Player pl, Params p)
		{
			var token = p.GetBytes("device_token");
			bool delete = string.Equals(p.Get("delete"), "true", StringComparison.OrdinalIgnoreCase);
			if (!delete && (token == null || token.Length == 0)) return Reply.Err("no device token");
			pl.DeviceToken = delete ? null : Convert.ToHexString(token);
			return Reply.Ok(new Dictionary<string, object>());
		}

		/// <summary>kind is "twitter" or "facebook" (the account must be linked) or "default".</summary>
		Reply SetIcon(Player pl, Params p, string baseUrl)
		{
			var kind = p.Get("kind");
			if (kind == "twitter" && pl.TwId == null) return Reply.Err("twitter is not linked");
			if (kind == "facebook" && pl.FbId == null) return Reply.Err("facebook is not linked");
			if (kind != "twitter" && kind != "facebook" && kind != "default") return Reply.Err("unknown icon kind");
			pl.Icon = kind;
			return Reply.Ok(new Dictionary<string, object> { { "icon_url", IconUrl(pl, baseUrl) } });
		}

		/// <summary>Links the account of a sign-in token; the account id is derived from the token.</summary>
		Reply Link(Player pl, Params p, bool twitter)
		{
			var token = p.Get("token");
			if (string.IsNullOrEmpty(token)) return Reply.Err("no token");
			var account = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token)), 0, 6).ToLowerInvariant();
			if (twitter)
			{
				pl.TwId = "tw" + account;
				return Reply.Ok(new Dictionary<string, object> { { "tw_id", pl.TwId } });
			}
			pl.FbId = "fb" + account;
			return Reply.Ok(new Dictionary<string, object> { { "fb_id", pl.FbId } });
		}

		/// <summary>One entry per car, by car index: 1 unlocked on the server, 0 not.</summary>
		Reply List(Player pl)
		{
			return Reply.Ok(new Dictionary<string, object> { { "illuminations", pl.Cars.Select(c => c ? 1 : 0).ToArray() } });
		}

		/// <summary>illumination is 1-based.</summary>
		int? CarNumber(Params p)
		{
			var n = p.GetLong("illumination");
			return n.HasValue && 1 <= n.Value && n.Value <= _carCount ? (int)n.Value : (int?)null;
		}

		Reply Unlock(Player pl, Params p)
		{
			var n = CarNumber(p);
			if (!n.HasValue) return Reply.Err("unknown illumination");
			pl.Cars[n.Value - 1] = true;
			return Reply.Ok(new Dictionary<string, object>());
		}

		Reply Choose(Player pl, Params p)
		{
			var n = CarNumber(p);
			if (!n.HasValue) return Reply.Err("unknown illumination");
			pl.Illumination = n.Value;
			return Reply.Ok(new Dictionary<string, object> { { "illumination", pl.Illumination } });
		}

		/// <summary>record is a race time in ms; the best (lowest) one counts.</summary>
		Reply Record(Player pl, Params p)
		{
			var ms = p.GetLong("record");
			if (!ms.HasValue || ms.Value < 0) return Reply.Err("bad record");
			if (!pl.Record.HasValue || ms.Value < pl.Record.Value) pl.Record = ms.Value;
			return Reply.Ok(new Dictionary<string, object>());
		}

		List<Player> Ranked()
		{
			return _players.Where(x => x.Record.HasValue).OrderBy(x => x.Record.Value).ThenBy(x => x.Id).ToList();
		}

		/// <summary>Competition ranking: 1 + the number of players with a better record.</summary>
		static int RankOf(List<Player> ranked, Player pl)
		{
			return 1 + ranked.Count(x => x.Record.Value < pl.Record.Value);
		}

		Reply MyRank(Player pl)
		{
			var ranked = Ranked();
			return Reply.Ok(new Dictionary<string, object> {
				{ "rank", pl.Record.HasValue ? RankOf(ranked, pl) : 0 },
				{ "total", ranked.Count },
			});
		}

		Reply TotalRank(string baseUrl)
		{
			var ranked = Ranked();
			var list = ranked.Take(RankingMax).Select(pl => new Dictionary<string, object> {
				{ "rank", RankOf(ranked, pl) },
				{ "user", new Dictionary<string, object> {
					{ "id", pl.Id }, { "nickname", pl.Nickname }, { "illmination", pl.Illumination },
					{ "icon", pl.Icon }, { "icon_url", IconUrl(pl, baseUrl) },
				} },
			}).ToArray();
			return Reply.Ok(new Dictionary<string, object> { { "ranking", list }, { "total", ranked.Count } });
		}

		/// <summary>
		/// count is a player's shake total (0 to 21) sent every few seconds; 0 only asks. The finish
		/// type comes from the mean of the non-zero counts received: below a third of the cap 1
		/// (normal), below two thirds 2 (good), else 3 (best). The reply's count is that mean (0 to
		/// the cap), the level the game's shake gauge shows (tamaru: size / 21 * count).
		/// </summary>
		Reply Shake(Params p)
		{
			var count = p.GetLong("count");
			if (!count.HasValue || count.Value < 0) return Reply.Err("bad count");
			if (count.Value > 0)
			{
				_state.ShakeTotal += Math.Min(count.Value, ShakeCap);
				_state.ShakeReports++;
			}
			double mean = _state.ShakeReports == 0 ? 0 : (double)_state.ShakeTotal / _state.ShakeReports;
			int finish = mean < ShakeCap / 3.0 ? 1 : mean < ShakeCap * 2 / 3.0 ? 2 : 3;
			return Reply.Ok(new Dictionary<string, object> { { "count", (int)Math.Round(mean) }, { "finish", finish } });
		}

		/// <summary>/fv2/icon/&lt;kind&gt;/&lt;id&gt;.png: a player's icon, a tiny PNG of one colour per kind.</summary>
		Reply Icon(string path)
		{
			var parts = path.Substring("/fv2/icon/".Length).Split('/');
			int id;
			if (parts.Length != 2 || !parts[1].EndsWith(".png") || !int.TryParse(parts[1].Substring(0, parts[1].Length - 4), out id)) return null;
			if (!_players.Any(x => x.Id == id)) return null;
			return new Reply(200, "image/png", Png.OnePixel(parts[0] == "twitter" ? 0x1da1f2 : parts[0] == "facebook" ? 0x3b5998 : 0x808080));
		}
	}
}
