/// <summary>
/// A uniSWF menu that HomeMenuManager shows and hides.
/// </summary>
public interface iSwfMenu
{
	bool Visible { set; }
}
