/*
 * Drives Photon matchmaking for the title screen through a single TitleState value. init leaves
 * the room, disconnects and resets to StartWait. ProcessStart is accepted only in StartWait; it
 * sets the player name and room mode and moves to MatchingWait. Photon callbacks then chain
 * together: joining the lobby starts a random join filtered by Type and state, a failed random
 * join creates a room, and a failed creation retries the random join. Connection, join, capacity
 * and authentication failures all set Faild, and ChangeStatePlayable loads the multiplayer race
 * scene only from MatchingWait.
 */
using System;
using System.Collections;
using System.Threading;
using AssemblyCSharp;
using Photon;
using Alvanix.rLib;
using ServerProcess;
using UnityEngine;

public class RobbyManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Room size for race mode, used as the max-player filter when joining and as the limit when
	/// creating a room.
	/// </summary>
	private const byte MaxRacePlayerNum = 5;

	/// <summary>
	/// Zero is passed to Photon for jump mode, which Photon reads as no player limit on creation
	/// and as no max-player filter on a random join.
	/// </summary>
	private const byte MaxJumpPlayerNum = 0;

	private const string JumpRoomName = "JumpRoom";

	private RoomMode roomMode;

	private RobbyManager.TitleState state;

	public TitleState State
	{
		get
		{
			return this.state;
		}
	}
	private void Awake()
	{
		this.init();
	}

	public void init()
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = false;
		GameManager.I.GameData.Temporary.JoinFlg = false;
		PhotonNetwork.playerName = string.Empty;
		// The cleared name is also written to PlayerPrefs, so the stored playerName is emptied as
		// well.
		PlayerPrefs.SetString("playerName", PhotonNetwork.playerName);
		this.state = RobbyManager.TitleState.StartWait;
	}

	public void ProcessStart(RoomMode mode)
	{
		if (this.state == RobbyManager.TitleState.StartWait)
		{
			PhotonNetwork.offlineMode = true;
			GameManager.I.GameData.Temporary.JoinFlg = true;
			PhotonNetwork.playerName = GameManager.I.GameData.User.Name;
			// An empty profile name falls back to Anonymous.
			if (PhotonNetwork.playerName == string.Empty)
			{
				PhotonNetwork.playerName = "Anonymous";
			}
			this.state = RobbyManager.TitleState.MatchingWait;
			this.roomMode = mode;
		}
	}

	private void Update()
	{
		switch (this.state)
		{
		case RobbyManager.TitleState.StartWait:
		{
			break;
		}
		case RobbyManager.TitleState.JoinLobby:
		case RobbyManager.TitleState.JoinRoom:
		case RobbyManager.TitleState.CreatRoom:
		{
			break;
		}
		case RobbyManager.TitleState.MatchingWait:
		{
			break;
		}
		case RobbyManager.TitleState.Playable:
		{
			break;
		}
		}
	}

	private void OnJoinedLobby()
	{
		// JoinRoom marks a pending random join, whose outcome arrives in OnJoinedRoom or
		// OnPhotonRandomJoinFailed.
		this.state = RobbyManager.TitleState.JoinRoom;
		ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
		byte maxPlayers = 0;
		if (this.roomMode == RoomMode.Race)
		{
			// Type and state must match the properties set in OnPhotonRandomJoinFailed, or rooms
			// created there would never be found by this filter.
			hashtable.Add("Type", "smartphone");
			maxPlayers = MaxRacePlayerNum;
		}
		else
		{
			hashtable.Add("Type", "Shake");
			maxPlayers = MaxJumpPlayerNum;
		}
		hashtable.Add("state", "wait");
		PhotonNetwork.JoinRandomRoom(hashtable, maxPlayers);
	}

	private void OnJoinedRoom()
	{
		this.state = RobbyManager.TitleState.MatchingWait;
		// Counts the other players in the room, so a room of 3 gives CarCount 2.
		GameManager.I.GameData.Temporary.CarCount = PhotonNetwork.room.playerCount - 1;
		// Pauses dispatch of incoming Photon messages and stops the master client's scene loads
		// from being mirrored on this client.
		PhotonNetwork.isMessageQueueRunning = false;
		PhotonNetwork.automaticallySyncScene = false;
	}

	public bool ChangeStatePlayable()
	{
		bool result;
		// Only MatchingWait allows starting the race scene; in any other state this returns false
		// and does nothing.
		if (this.state != RobbyManager.TitleState.MatchingWait)
		{
			result = false;
		}
		else
		{
			GameManager.I.JumpFadeScene(eScene.RaceMulti);
			result = true;
		}
		return result;
	}

	private IEnumerator LoadJumpScene()
	{
		string sceneName = "JumpMode";
		AppendFileLoader loader = GameManager.I.AppendFileManager.GetAssetBundle("JumpScene.unity3d");
		while (!loader.IsReady)
		{
			yield return 0;
		}
		AssetBundle bundle = loader.AssetBundle;
		Application.LoadLevel(sceneName);
		while (Application.isLoadingLevel)
		{
			yield return 0;
		}
		rUnityUtility.SafeDestroyImmediate(loader);
		yield break;
	}

	public bool IsPlayable()
	{
		return this.state == RobbyManager.TitleState.MatchingWait;
	}

	public bool IsMasterClient()
	{
		return PhotonNetwork.isMasterClient;
	}

	private void OnPhotonRandomJoinFailed()
	{
		this.state = RobbyManager.TitleState.Faild;
		string roomName = string.Empty;
		string[] lobbyProperties = new string[]
		{
			"Type",
			"state"
		};
		ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
		byte maxPlayers;
		// Seeds from the current Unix time in milliseconds, narrowed to int and reduced modulo
		// 2000.
		int seed = (int)(long)(DateTime.UtcNow - TimeServerContact.Jan1st1970).TotalMilliseconds % 2000;
		var rand = new System.Random(seed);
		if (this.roomMode == RoomMode.Race)
		{
			// Race rooms get a random name such as Room4821, which makes it unlikely that two
			// creators pick the same name.
			roomName = "Room" + rand.Next(10000);
			hashtable.Add("Type", "smartphone");
			maxPlayers = MaxRacePlayerNum;
		}
		else
		{
			// Jump mode always uses one fixed name; if another client created it first, creation
			// fails and OnPhotonCreateRoomFailed retries the random join.
			roomName = JumpRoomName;
			hashtable.Add("Type", "Shake");
			maxPlayers = MaxJumpPlayerNum;
			// Blocks the calling thread for 0 to 999 ms before creating, so clients that failed
			// together attempt creation at different moments.
			Thread.Sleep(rand.Next(1000));
		}
		hashtable.Add("state", "wait");
		// Listing Type and state as lobby properties makes them usable as filters by
		// JoinRandomRoom.
		PhotonNetwork.CreateRoom(roomName, true, true, maxPlayers, hashtable, lobbyProperties);
	}

	private void OnPhotonCreateRoomFailed()
	{
		ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
		byte maxPlayers = 0;
		if (this.roomMode == RoomMode.Race)
		{
			hashtable.Add("Type", "smartphone");
			maxPlayers = MaxRacePlayerNum;
		}
		else
		{
			hashtable.Add("Type", "Shake");
			maxPlayers = MaxJumpPlayerNum;
		}
		hashtable.Add("state", "wait");
		PhotonNetwork.JoinRandomRoom(hashtable, maxPlayers);
		// Returning to JoinRoom means another random-join failure re-enters room creation.
		this.state = RobbyManager.TitleState.JoinRoom;
	}

	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
	}

	private void OnPhotonJoinRoomFailed()
	{
		this.state = RobbyManager.TitleState.Faild;
	}

	private void OnConnectionFail(DisconnectCause cause)
	{
		this.state = RobbyManager.TitleState.Faild;
	}

	private void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		this.state = RobbyManager.TitleState.Faild;
	}

	private void OnPhotonMaxCccuReached()
	{
		this.state = RobbyManager.TitleState.Faild;
	}

	private void OnCustomAuthenticationFailed(string error)
	{
		this.state = RobbyManager.TitleState.Faild;
	}

	public enum TitleState
	{
		StartWait,
		JoinLobby,
		JoinRoom,
		CreatRoom,
		MatchingWait,
		Playable,
		Faild
	}
}
