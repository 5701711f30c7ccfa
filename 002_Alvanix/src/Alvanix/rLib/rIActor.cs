namespace Alvanix.rLib
{
	/// <summary>
	/// 毎フレーム更新される対象
	/// </summary>
	public interface rIActor
	{
		void Update(float deltaTime);
	}
}
