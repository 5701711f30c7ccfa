// Stand-in for the UniShare plug-in's Twitter sign-in and sharing (see OpenPlatformBase.cs).
// Global namespace: the game uses it with and without `using UniShare`.
using UniShare;

public class Twitter : OpenPlatformBase
{
	static Twitter s_instance;

	public static Twitter instance
	{
		get
		{
			if (s_instance == null) s_instance = GetOrCreate<Twitter>();
			return s_instance;
		}
	}

	protected override PlatformType Platform
	{
		get { return PlatformType.Twitter; }
	}

	public string GetOAuthToken()
	{
		return _token;
	}

	public string GetOAuthTokenCheck()
	{
		return _token;
	}

	public void ResetOAuthToken()
	{
		_token = string.Empty;
	}

	public void TwitterSet(string guid)
	{
		Link(TWITTER_SET, guid);
	}

	public void Share(string text)
	{
		Shared();
	}
}
