/*
 * Gathers the string names of background music and sound effects as constants in two static
 * classes. Each class also has an ID enum whose members repeat the constant names in the same
 * order and end in a Max entry.
 */
namespace Sound {
	public static class BGM {
		public const string Main = "fv2_main";
		public const string Offline = "fv2_race_offline";
		public const string Tutorial = "fv2_tutorial";
		public const string Online = "fv2_onlinerace";
		/// <summary>
		/// OnlineGoal holds the same string as Main, so only the enum member tells them apart.
		/// </summary>
		public const string OnlineGoal = "fv2_main";

		/// <summary>
		/// Members start at zero: Main is 0 and OnlineGoal is 4.
		/// </summary>
		public enum ID {
			Main,
			Offline,
			Tutorial,
			Online,
			OnlineGoal,

			/// <summary>
			/// Max follows all five tracks, so its value, 5, equals the track count.
			/// </summary>
			Max,
		}
	}

	public static class SE {
		public const string Click = "Click";
		public const string Cursor = "carselect";
		public const string Cancel = "cancel";
		public const string MissionComplete = "mission_clear";
		public const string LoadComplete = "load_complete";

		public const string Countdown3 = "countdown_3";
		public const string Countdown2 = "countdown_2";
		public const string Countdown1 = "countdown_1";
		public const string Countdown0 = "countdown_0";

		/// <summary>
		/// OfflineGoal and OnlineGoal further down both hold the string "goal".
		/// </summary>
		public const string OfflineGoal = "goal";
		public const string GetItem = "itemget_gem";
		public const string GetSpecialItem1 = "itemget_magnet";
		public const string GetSpecialItem2 = "itemget_bomb";
		public const string GetSpecialItem3 = "itemget_double";

		public const string TutrialStart = "";
		public const string TutorialGoal = "";

		public const string OnlineGoal = "goal";

		public const string JumpCountDown = "jump_countdown";
		public const string JumpEnergy = "jump_charge_long";
		public const string JumpEnergyEnd = "jump_charge_finish";
		public const string JumpStart = "jump_start";
		public const string JumpDive = "jump_takeoff";
		public const string Jump1 = "fv2_onlinejump_1";
		public const string Jump2 = "fv2_onlinejump_2";
		public const string JumpLand = "jump_landing";

		/// <summary>
		/// Engine, EngineHigh and EngineLow all hold one shared string.
		/// </summary>
		public const string Engine = "motor";
		public const string EngineHigh = "motor";
		public const string EngineLow = "motor";
		public const string Brake = "car-brake";
		public const string Wall = "autocontrol";

		/// <summary>
		/// Counting the thirty members before it, Max comes out as 30.
		/// </summary>
		public enum ID {
			Click,
			Cursor,
			Cancel,
			MissionComplete,
			LoadComplete,

			Countdown3,
			Countdown2,
			Countdown1,
			Countdown0,

			OfflineGoal,
			GetItem,
			GetSpecialItem1,
			GetSpecialItem2,
			GetSpecialItem3,

			TutrialStart,
			TutorialGoal,

			OnlineGoal,

			JumpCountDown,
			JumpEnergy,
			JumpEnergyEnd,
			JumpStart,
			JumpDive,
			Jump1,
			Jump2,
			JumpLand,

			Engine,
			EngineHigh,
			EngineLow,
			Brake,
			Wall,

			Max,
		}
	}
}
