/// <summary>
/// Scenes. Each member name is its level's name, and members are numbered 0, 1, 2... in order.
/// </summary>
public enum eScene
{
	None,
	Loading,
	NameSet,
	HomeMenu,
	RaceSolo,
	RaceMulti,
	Tutorial,
	Course_Jump,
	Jump,
	Ranking,
}
