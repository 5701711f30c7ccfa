// Stand-in for the uniSWF plug-in (pumpkin.text): a text field keeps the text it is given; one
// made from a symbol starts with the text the symbol authors (SwfData/<file>.swf.json).
using pumpkin.display;

namespace pumpkin.text
{
	public class TextField : DisplayObject
	{
		public string text { get; set; }
	}
}
