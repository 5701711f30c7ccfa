// Stand-in for the game's servers (content, web service, time): the settings they read.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	/// <summary>
	/// Settings by name (the same names as the environment variables, e.g. GAMESERVER_RACE_START).
	/// A value given to Server.Start wins over the environment.
	/// </summary>
	public sealed class Settings
	{
		readonly IDictionary<string, string> _given;

		public Settings(IDictionary<string, string> given)
		{
			_given = given ?? new Dictionary<string, string>();
		}

		public string Get(string name, string fallback)
		{
			string v;
			if (_given.TryGetValue(name, out v) && v != null) return v;
			v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		public int GetInt(string name, int fallback)
		{
			int n;
			return int.TryParse(Get(name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : fallback;
		}

		/// <summary>Seconds relative to the server start; "off" gives null (not scheduled).</summary>
		public long? GetOffset(string name, long fallback)
		{
			var v = Get(name, null);
			if (v == null) return fallback;
			if (v.Trim().Equals("off", StringComparison.OrdinalIgnoreCase)) return null;
			long n;
			return long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : fallback;
		}
	}
}
