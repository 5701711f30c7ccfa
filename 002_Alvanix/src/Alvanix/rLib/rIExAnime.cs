namespace Alvanix.rLib
{
	/// <summary>
	/// rAnimationManager が更新する拡張アニメーション
	/// </summary>
	public interface rIExAnime
	{
		void OnCall();
		bool PlayAnime();
		bool StopAnime();
		bool UpdateAnime();
	}
}
