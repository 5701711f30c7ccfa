using System;

namespace Alvanix.rLib
{
	/// <summary>
	/// 描画対象
	/// </summary>
	public interface rIRenderer : IDisposable
	{
		void Render();
	}
}
