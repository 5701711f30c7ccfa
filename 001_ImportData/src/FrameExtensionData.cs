/*
 * Holds a texture name and an array of frame-to-file-number pairs.
 */
using System;

namespace ImportData
{
	[Serializable]
	public class FrameExtensionData 
	{
		[Serializable]
		public struct Data {
			/// <summary>
			/// Int16 caps frame and fileNo at 32767.
			/// </summary>
			public Int16 frame;
			public Int16 fileNo;
		}
		public string textureName;
		public Data[] dates;
	}
}
