// Stand-in for Photon PUN's PhotonNetwork and PhotonPlayer (a game server, not rebuilt): one offline room whose master client is the local player (ID 1) until it hands the role on; written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ClientState { Joined }

public class PhotonPlayer
{
	public readonly int ID;
	public readonly bool IsLocal;
	public string NickName = "";
	public string UserId;

	public PhotonPlayer(bool isLocal, int actorID, string nickName)
	{
		IsLocal = isLocal;
		ID = actorID;
		NickName = nickName ?? "";
		UserId = Guid.NewGuid().ToString();
	}

	public static PhotonPlayer Find(int ID)
	{
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
			if (p.ID == ID) return p;
		return null;
	}

	public override string ToString() { return "#" + ID + " '" + NickName + "'"; }
}

public static class PhotonNetwork
{
	static readonly List<PhotonPlayer> players = new List<PhotonPlayer> { new PhotonPlayer(true, 1, "") };

	static bool offline = true;

	// As in PUN: going offline leaves the room; the offline room holds only the local player, its master.
	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			offline = value;
			if (!value) return;
			players.RemoveAll(p => !p.IsLocal);
			masterClient = player;
		}
	}

	public static PhotonPlayer player { get { return players[0]; } }
	public static PhotonPlayer masterClient { get; private set; } = players[0];
	public static bool isMasterClient { get { return masterClient == player; } }
	public static PhotonPlayer[] playerList { get { return players.ToArray(); } }
	public static ClientState connectionStateDetailed { get { return ClientState.Joined; } }

	// Test hook of the stand-in: another player joins the room (no peer runs behind it).
	public static PhotonPlayer JoinTestPlayer(string nickName)
	{
		int id = 0;
		foreach (PhotonPlayer p in players) id = Math.Max(id, p.ID);
		PhotonPlayer joined = new PhotonPlayer(false, id + 1, nickName);
		players.Add(joined);
		return joined;
	}

	// As in PUN: only the master client hands the role to another player of the room.
	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!isMasterClient || !players.Contains(masterClientPlayer)) return false;
		masterClient = masterClientPlayer;
		return true;
	}

	// A new process: the room holds only the local player again, its master (the engine's reset calls this).
	internal static void Reset()
	{
		offline = true;
		players.Clear();
		players.Add(new PhotonPlayer(true, 1, ""));
		masterClient = players[0];
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null) view = go.AddComponent<PhotonView>();
		_ = view.viewID; // a fresh ID for the copy
		return go;
	}
}
