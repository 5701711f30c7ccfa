/*
 * The contract rFade fulfils: start a fade to black or to clear, then poll its progress.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// フェード
	/// </summary>
	public interface rIFade
	{
		void FadeOut(float time);
		void FadeIn(float time);
		bool IsBusy { get; }
		bool IsFadeOut { get; }
	}
}
