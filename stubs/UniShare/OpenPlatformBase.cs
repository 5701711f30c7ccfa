// Stand-in for the UniShare plug-in (sign-in and sharing with Twitter/Facebook, and the game's web
// service endpoints): the endpoint URLs on the game service's own host, the reply types, and the
// shared base of the Twitter and Facebook stand-ins. Sign-in is plain: Authorize gives a token at
// once; the calls that reach the game's service (link, icon, rename, profile) are real HTTP
// requests whose replies come back through OnCallBack.
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UniShare.Json;

namespace UniShare
{
	public enum PlatformType
	{
		Facebook,
		Twitter,
	}

	public enum ReturnType
	{
		Success,
		Failed,
	}

	/// <summary>A reply: description is the service's JSON text (empty for a share).</summary>
	public class ResponseResult
	{
		public ReturnType returnType;
		public string description;

		public ResponseResult(ReturnType returnType, string description)
		{
			this.returnType = returnType;
			this.description = description;
		}
	}

	public delegate void CallBackHandler(ResponseResult res);
	public delegate void OauthCallBackHandler(PlatformType type, bool success);

	public abstract class OpenPlatformBase : MonoBehaviour
	{
		const string Service = "http://api.gameres.example/fv2/";

		public const string REGISTER_PLAYER = Service + "user/register";
		public const string USER_PROFILE_GET = Service + "user/profile";
		public const string REGISTER_DEVICE = Service + "user/device";
		public const string GET_ILLUMINATIONS = Service + "illumination/list";
		public const string UNLOCK_ILLUMINATION = Service + "illumination/unlock";
		public const string SET_ILLUMINATION = Service + "illumination/set";
		public const string REGISTER_RECORD = Service + "record/register";
		public const string MY_TOTAL_RANK_GET = Service + "rank/my";
		public const string TOTAL_RANK_GET = Service + "rank/total";
		public const string SEND_SHAKE = Service + "shake";
		public const string RENAME = Service + "user/rename";
		public const string SET_ICON = Service + "user/icon";
		public const string TWITTER_SET = Service + "sns/twitter";
		public const string FACEBOOK_SET = Service + "sns/facebook";

		public event CallBackHandler OnCallBack;
		public event OauthCallBackHandler OnOauthCallBack;

		protected string _token = string.Empty;

		protected abstract PlatformType Platform { get; }

		public bool IsBinded
		{
			get { return _token.Length > 0; }
		}

		/// <summary>Signs in at once: a new token, then OnOauthCallBack(platform, true).</summary>
		public void Authorize()
		{
			_token = Platform.ToString().ToLowerInvariant() + "-" + Guid.NewGuid().ToString("N");
			if (OnOauthCallBack != null) OnOauthCallBack(Platform, true);
		}

		/// <summary>kind: "twitter", "facebook" or "default".</summary>
		public void SetIcon(string guid, string kind)
		{
			Post(SET_ICON, "uuid=" + Escape(guid) + "&kind=" + Escape(kind));
		}

		public void Rename(string guid, string name)
		{
			Post(RENAME, "uuid=" + Escape(guid) + "&nickname=" + Escape(name));
		}

		public void GetUserData(int id, string guid)
		{
			StartCoroutine(Request(new WWW(USER_PROFILE_GET + "?uuid=" + Escape(guid) + "&id=" + id)));
		}

		/// <summary>Links the signed-in account to the player on the game's service.</summary>
		protected void Link(string url, string guid)
		{
			Post(url, "uuid=" + Escape(guid) + "&token=" + Escape(_token));
		}

		/// <summary>A share succeeds when signed in; only the result is reported.</summary>
		protected void Shared()
		{
			Raise(new ResponseResult(IsBinded ? ReturnType.Success : ReturnType.Failed, string.Empty));
		}

		void Post(string url, string form)
		{
			StartCoroutine(Request(new WWW(url, Encoding.UTF8.GetBytes(form))));
		}

		IEnumerator Request(WWW www)
		{
			yield return www;
			if (www.error != null)
			{
				var err = new System.Collections.Generic.Dictionary<string, object> { { "err", www.error } };
				Raise(new ResponseResult(ReturnType.Failed, JsonConvert.SerializeObject(err)));
			}
			else
			{
				Raise(new ResponseResult(ReturnType.Success, www.text));
			}
		}

		void Raise(ResponseResult res)
		{
			if (OnCallBack != null) OnCallBack(res);
		}

		static string Escape(string s)
		{
			return Uri.EscapeDataString(s ?? string.Empty);
		}

		/// <summary>The scene's instance, or a new one kept across scenes.</summary>
		protected static T GetOrCreate<T>() where T : OpenPlatformBase
		{
			var found = FindObjectOfType(typeof(T)) as T;
			if (found != null) return found;
			var go = new GameObject(typeof(T).Name);
			DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}
	}
}
