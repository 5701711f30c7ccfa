// Stand-in for the uniSWF plug-in (pumpkin.swf): what a SWF file authors beyond its art, read from
// Resources/<file>.json as {"<symbol>": {"<child name>": "<authored text>", ...}, ...}. A child
// listed there is a text field holding that text (a format template where the game formats it);
// "<child name>.height" gives a child clip its authored height in pixels.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace pumpkin.swf
{
	internal static class SwfData
	{
		static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> s_files = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

		// The texts of a symbol of the file ("SwfData/x.swf"), or null when it authors none.
		internal static Dictionary<string, string> Texts(string file, string symbol)
		{
			Dictionary<string, Dictionary<string, string>> symbols;
			if (!s_files.TryGetValue(file, out symbols))
			{
				var asset = Resources.Load(file, typeof(TextAsset)) as TextAsset;
				symbols = asset == null ? new Dictionary<string, Dictionary<string, string>>()
					: JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(asset.text);
				s_files[file] = symbols;
			}
			Dictionary<string, string> texts;
			symbols.TryGetValue(symbol, out texts);
			return texts;
		}
	}
}

namespace pumpkin.geom
{
	// SetMenu_4 imports this namespace but uses none of its types; this keeps the namespace defined.
	internal static class Namespace { }
}
