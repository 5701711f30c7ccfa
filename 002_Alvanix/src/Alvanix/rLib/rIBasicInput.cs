/*
 * Polling interface for four directions, decide and cancel, plus a Use call whose effect is left
 * to each implementer.
 */
namespace Alvanix.rLib
{
	/// <summary>
	/// 上下左右・決定・キャンセルの入力
	/// </summary>
	public interface rIBasicInput
	{
		bool IsUp();
		bool IsDown();
		bool IsLeft();
		bool IsRight();
		bool IsDecide();
		bool IsCancel();
		void Use();
	}
}
