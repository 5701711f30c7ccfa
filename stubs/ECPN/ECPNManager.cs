// Stand-in for the ECPN push-notification plug-in (ECPNManager): a request gives this device a
// token at once; unregistering drops it. The token lasts for the process, like a device's.
using System;
using UnityEngine;

public class ECPNManager : MonoBehaviour
{
	static string s_token = string.Empty;

	public void RequestDeviceToken()
	{
		if (s_token.Length == 0) s_token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
	}

	/// <summary>The token, or an empty string while there is none.</summary>
	public string GetDevToken()
	{
		return s_token;
	}

	public void RequestUnregisterDevice()
	{
		s_token = string.Empty;
	}
}
