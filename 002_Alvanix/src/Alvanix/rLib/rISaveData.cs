namespace Alvanix.rLib
{
	/// <summary>
	/// rSaveLoadXml で保存するデータ (XmlSerializer で扱える型)
	/// </summary>
	public interface rISaveData
	{
	}
}
