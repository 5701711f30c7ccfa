using UnityEngine;

namespace Alvanix.rLib{
public enum rTouchPhase{
	/// <summary>
	/// None is zero, so a default or unset phase reads as no touch.
	/// </summary>
	None = 0  ,
	Began    , //最初のタッチ　ドラッグ開始の瞬間
	Moved    , //移動、ドラッグ中
	Stationary, //移動しただけで動いてないタッチ
	Ended    , //最後のタッチ、ドラッグを離して終了
	Canceled, //他と同時にタッチが発生した場合、どちらかがキャンセルになる
}
}
