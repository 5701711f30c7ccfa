namespace Illumination
{
	/// <summary>
	/// Car (illumination) slots, numbered as the Database car list.
	/// </summary>
	public enum ID
	{
		Car01, Car02, Car03, Car04, Car05, Car06, Car07, Car08, Car09, Car10,
		Car11, Car12, Car13, Car14, Car15, Car16, Car17, Car18, Car19, Car20,
		Car21, Car22, Car23, Car24, Car25, Car26, Car27, Car28, Car29, Car30,
	}

	/// <summary>
	/// Mission kinds of Database.CarData.ConditionType; the numbers are stored in the Database asset.
	/// </summary>
	public enum MissionType
	{
		StageClear,
		BorderTimeClear,
		TimeOver,
		AllCoin,
		NoCoin,
		StageTap,
		TotalPoint,
	}
}
