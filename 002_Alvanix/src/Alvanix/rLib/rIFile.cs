/*
 * A file read through ReadAll, exposing ready, reading and error flags and its contents as a
 * buffer or an audio clip.
 */
using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// 読み込みファイル
	/// </summary>
	public interface rIFile
	{
		bool IsReady { get; }
		bool IsReading { get; }
		bool Error { get; }
		rDataBuffer Buffer { get; }
		AudioClip AudioClip { get; }
		bool ReadAll();
	}
}
