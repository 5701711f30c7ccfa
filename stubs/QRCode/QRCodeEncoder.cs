// Stand-in for the QRCode.Codec library (QRCodeEncoder): the QR symbol is made by the
// Net.Codecrete.QrCodeGenerator package and drawn into a Texture2D, black modules on white, 4 pixels
// a module with a 4-module quiet zone. The package needs no data files, so LoaderFunc is only kept.
using System;
using System.IO;
using Net.Codecrete.QrCodeGenerator;
using UnityEngine;

namespace QRCode.Codec
{
	public class QRCodeEncoder
	{
		const int Scale = 4;
		const int Border = 4;

		/// <summary>Reads the encoder's data files by name; unused, as the package has none.</summary>
		public Func<string, Stream> LoaderFunc;

		public Texture2D Encode(string content)
		{
			var qr = QrCode.EncodeText(content, QrCode.Ecc.Medium);
			int modules = qr.Size + Border * 2;
			int size = modules * Scale;
			var tex = new Texture2D(size, size);
			for (int my = 0; my < modules; my++)
				for (int mx = 0; mx < modules; mx++)
				{
					int x = mx - Border, y = my - Border;
					bool dark = x >= 0 && y >= 0 && x < qr.Size && y < qr.Size && qr.GetModule(x, y);
					Color c = dark ? Color.black : Color.white;
					// Texture rows go bottom-up, the symbol's rows top-down.
					for (int py = 0; py < Scale; py++)
						for (int px = 0; px < Scale; px++)
							tex.SetPixel(mx * Scale + px, size - 1 - (my * Scale + py), c);
				}
			tex.Apply();
			return tex;
		}
	}
}
