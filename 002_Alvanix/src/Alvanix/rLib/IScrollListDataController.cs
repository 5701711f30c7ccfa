using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// rScrollList の行へデータを流し込む
	/// </summary>
	public interface IScrollListDataController
	{
		void SetListData(Transform row, int dataIndex);
	}
}
