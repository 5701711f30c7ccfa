/*
 * Routes clicks on SWF display objects to one callback per object, and gives each wrapped button a
 * click sound chosen by sound name. AddButtonEventListener stores the callback keyed by the
 * display object, wraps the object in a SwfButton that reports to HandleEvnet, and files the
 * wrapper under its sound name. Start snapshots the sound names, loads one AudioClip per name from
 * SE.unity3d, waits for all of them, and hands each clip to the buttons in that group. HandleEvnet
 * drops events while Enable is false or a fade is running.
 */
using System.Linq;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;

using Alvanix.rLib;

public class ButtonEventHandler : MonoBehaviour {

	private AppendFileLoader _clickSELoader;

	public bool Enable { get; set; }
	private Dictionary<object, EventDispatcher.EventCallback> _listenerDic = new Dictionary<object, EventDispatcher.EventCallback>();
	private Dictionary<string, List<SwfButton>> _btnSEDic = new Dictionary<string, List<SwfButton>>();

	public void AddButtonEventListener (DisplayObject btn, EventDispatcher.EventCallback listener, string se = "Click")
	{
		if (null != btn)
		{
				// Registering the same object again replaces its callback, so only the latest
				// listener runs.
				if (_listenerDic.ContainsKey (btn)) {
					_listenerDic[btn] = listener;
				}
				else {
						_listenerDic.Add (btn, listener);
				}

				SwfButton swb = new SwfButton (btn);
				swb.AddEventListener (this, HandleEvnet);

				if (!_btnSEDic.ContainsKey(se))
						_btnSEDic.Add (se, new List<SwfButton> ());

				_btnSEDic [se].Add (swb);
		}
	}
	
	private void Awake()
	{
			Enable = true;
	}
	
	private IEnumerator Start()
	{
		var keys = _btnSEDic.Keys.ToArray ();
			var loaders = keys.Select (key => GameManager.I.AppendFileManager.GetFile<AudioClip> ("SE.unity3d", key)).ToArray ();

			// Sounds are assigned only after every loader is ready, so no button gets a clip
			// before the others.
			while (loaders.Any (loader => !loader.IsReady)) {
					yield return 0;
			}

			// The index depends on enumerating keys in the same order as the Select above, which
			// holds because keys is a copy that buttons added meanwhile do not change.
			int i = 0;
			foreach (var key in keys) {
					foreach (var btn in _btnSEDic[key])
						btn.ClickSE = loaders[i].File as AudioClip;

					GameManager.I.AppendFileManager.Release (loaders [i++]);
			}
	}
	
	private void OnDestroy()
	{
	}

		private void HandleEvnet(CEvent ev)
		{
				if (!Enable)
						return;

				if (GameManager.I.Fade.IsBusy)
						return;

				// Events whose currentTarget has no stored callback are ignored.
				if (_listenerDic.ContainsKey (ev.currentTarget)) {
				_listenerDic [ev.currentTarget](ev);
				}
		}

}
