// Stand-in for Photon Unity Networking 1.x (PhotonNetwork, Photon.MonoBehaviour, PhotonPlayer, Room,
// DisconnectCause, ExitGames.Client.Photon.Hashtable): a plain local game server that behaves as
// PUN's offline mode. There is one local player; rooms are joined or created locally; Instantiate
// clones a Resources prefab with a PhotonView; the callbacks go to every behaviour by name, as PUN
// sends them.
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		/// <summary>The object's PhotonView; one is added if the object has none.</summary>
		public PhotonView photonView
		{
			get
			{
				var view = GetComponent<PhotonView>();
				if (view == null) view = gameObject.AddComponent<PhotonView>();
				return view;
			}
		}
	}
}

public enum DisconnectCause
{
}

public class PhotonPlayer
{
	internal string name = string.Empty;
}

public class PhotonMessageInfo
{
}

public class Room
{
	internal Room(int playerCount) { this.playerCount = playerCount; }

	public int playerCount { get; private set; }
}

public static class PhotonNetwork
{
	static bool s_offlineMode;
	static Room s_room;
	static readonly PhotonPlayer s_player = new PhotonPlayer();
	static int s_lastViewID;

	public static int sendRate = 20;
	public static bool isMessageQueueRunning = true;
	public static bool automaticallySyncScene;

	/// <summary>Setting it true "connects" to the local server (OnConnectedToMaster); false leaves any room.</summary>
	public static bool offlineMode
	{
		get { return s_offlineMode; }
		set
		{
			if (s_offlineMode == value) return;
			s_offlineMode = value;
			if (value) Send("OnConnectedToMaster", null);
			else s_room = null;
		}
	}

	public static Room room { get { return s_room; } }

	/// <summary>The local player while offline or in a room; no one otherwise.</summary>
	public static PhotonPlayer[] playerList
	{
		get { return HasPlayer ? new[] { s_player } : new PhotonPlayer[0]; }
	}

	public static string playerName
	{
		get { return s_player.name; }
		set { s_player.name = value ?? string.Empty; }
	}

	/// <summary>The only player is the master client.</summary>
	public static bool isMasterClient { get { return HasPlayer; } }

	static bool HasPlayer { get { return s_offlineMode || s_room != null; } }

	/// <summary>The local player's id: 1 while offline or in a room, -1 otherwise.</summary>
	internal static int LocalID { get { return HasPlayer ? 1 : -1; } }

	internal static int AllocateViewID(int owner)
	{
		return owner * 1000 + ++s_lastViewID;
	}

	/// <summary>Joins a local room when offline; with no server there is no other room to join.</summary>
	public static void JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte maxPlayers)
	{
		if (s_offlineMode && s_room == null) EnterRoom(false);
		else Send("OnPhotonRandomJoinFailed", null);
	}

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, byte maxPlayers, ExitGames.Client.Photon.Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (s_room != null) Send("OnPhotonCreateRoomFailed", null);
		else EnterRoom(true);
	}

	static void EnterRoom(bool created)
	{
		s_room = new Room(1);
		if (created) Send("OnCreatedRoom", null);
		Send("OnJoinedRoom", null);
	}

	public static void LeaveRoom()
	{
		if (s_room == null) return;
		s_room = null;
		Send("OnLeftRoom", null);
	}

	/// <summary>Leaves the room and offline mode.</summary>
	public static void Disconnect()
	{
		if (!HasPlayer) return;
		s_room = null;
		s_offlineMode = false;
		Send("OnDisconnectedFromPhoton", null);
	}

	/// <summary>Clones the Resources prefab at the pose; every PhotonView in it is owned by the local player.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!HasPlayer)
		{
			Debug.LogError("PhotonNetwork.Instantiate: not in a room or in offline mode: " + prefabName);
			return null;
		}
		var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate: no prefab Resources/" + prefabName);
			return null;
		}
		PhotonView.s_instantiateOwner = LocalID;
		try
		{
			var go = (GameObject)Object.Instantiate(prefab, position, rotation);
			if (go.GetComponent<PhotonView>() == null) go.AddComponent<PhotonView>();
			foreach (var view in go.GetComponentsInChildren<PhotonView>(true)) view.Init();
			return go;
		}
		finally
		{
			PhotonView.s_instantiateOwner = 0;
		}
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView != null) Object.Destroy(targetView.gameObject);
	}

	/// <summary>Calls the named callback on every live behaviour, as PUN's messages do.</summary>
	static void Send(string callback, object arg)
	{
		Engine.Broadcast(callback, arg);
	}
}
