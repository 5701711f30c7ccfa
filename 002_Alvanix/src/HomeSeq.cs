/// <summary>
/// Home menu sequence (the page or dialog Home_3 shows).
/// </summary>
public enum HomeSeq
{
	NONE,
	ABOUT,
	MISSION_LIST,
	TUTORIAL,
	COURSE_SELECT,
	ILLUMI_DIALOG,
	CHAMP_CHECK_DIALOG,
	CHAMP_JOIN_DIALOG,
	ALERT_JOIN_DIALOG,
}

/// <summary>
/// Championship entry state.
/// </summary>
public enum ChampSeq
{
	NOT_JOIN,
	SET_JOIN,
	WAITING_EVENT,
}

/// <summary>
/// Photon room kind: the online race, or the shake (jump) room.
/// </summary>
public enum RoomMode
{
	Race,
	Shake,
}
