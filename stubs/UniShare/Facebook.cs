// Stand-in for the UniShare plug-in's Facebook sign-in and sharing (see OpenPlatformBase.cs).
// Global namespace: the game uses it with and without `using UniShare`.
using UniShare;

public class Facebook : OpenPlatformBase
{
	static Facebook s_instance;

	public static Facebook instance
	{
		get
		{
			if (s_instance == null) s_instance = GetOrCreate<Facebook>();
			return s_instance;
		}
	}

	protected override PlatformType Platform
	{
		get { return PlatformType.Facebook; }
	}

	public string GetAccessToken()
	{
		return _token;
	}

	public void ResetAccessToken()
	{
		_token = string.Empty;
	}

	public void FacebookSet(string guid)
	{
		Link(FACEBOOK_SET, guid);
	}

	public void ShareWithImage(string message, byte[] image, string link, string name, string caption, string description)
	{
		Shared();
	}
}
