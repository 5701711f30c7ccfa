/// <summary>
/// Championship reward cars, as Database car indices for GameData.User.GetCar.
/// </summary>
public static class eCarID
{
	public const int RRRCAR1993 = 25;
	public const int RRRCAR9 = 26;
	public const int RRRCAR90 = 28;
	public const int LAZER = 23;
}
