/// <summary>
/// One leaderboard entry; fields are public for direct assignment.
/// </summary>
public class RankingData {
	public int    id;
	public string nickname;
	public int    illmination;
	public string icon;
	public string icon_url;
	public int    rank;

	public RankingData() {
	}
}
