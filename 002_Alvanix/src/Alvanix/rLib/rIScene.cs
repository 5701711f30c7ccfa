namespace Alvanix.rLib
{
	/// <summary>
	/// シーン
	/// </summary>
	public interface rIScene
	{
		bool Load(object data);
		bool Unload();
		object Backup();
		bool Pause();
		bool Restart();
		bool UpdateScene(float deltaTime);
	}

	/// <summary>
	/// シーンへ渡すデータ
	/// </summary>
	public interface rISceneData
	{
	}

	/// <summary>
	/// シーン番号からシーンを作る
	/// </summary>
	public interface rISceneFactory
	{
		rIScene Create(int no);
	}
}
