// Stand-in for Photon PUN classic's PhotonNetwork (the Photon cloud is not available here): a server on
// this machine where the local player is the only one. Connecting, the lobby and rooms answer after a
// short delay with the messages PUN sends by name to every MonoBehaviour (OnConnectedToMaster,
// OnJoinedLobby, OnJoinedRoom, ...). No other player ever makes a room, so the room list is empty, a
// random join fails with "No match found" and joining a named room fails with "Game does not exist".
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    /// <summary>
    /// Seconds a server answer takes; going back to the master server after leaving a room takes longer.
    /// </summary>
    private const float Latency = 0.1f;
    private const float MasterReconnect = 1f;

    private static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
    private static PhotonHandler handler;
    private static bool connecting;
    private static bool isConnected;
    private static Room currentRoom;

    public static bool connected
    {
        get
        {
            ForgetIfWorldReset();
            return isConnected;
        }
        private set { isConnected = value; }
    }

    public static Room room
    {
        get
        {
            ForgetIfWorldReset();
            return currentRoom;
        }
        private set { currentRoom = value; }
    }

    public static PhotonPlayer player { get; } = new PhotonPlayer(string.Empty);

    public static bool isMasterClient
    {
        get { return room != null; }
    }

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return new PhotonPlayer[0]; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return new[] { player }; }
    }

    /// <summary>
    /// Server time in seconds (millisecond steps, as Photon's server timestamp).
    /// </summary>
    public static double time
    {
        get { return Environment.TickCount64 / 1000.0; }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected || connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
            return false;
        }
        connecting = true;
        Later(Latency, () =>
        {
            connecting = false;
            connected = true;
            SendToAll("OnConnectedToPhoton");
        });
        Later(2 * Latency, () => SendToAll("OnConnectedToMaster"));
        return true;
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!connected || room != null)
        {
            Debug.LogError("JoinLobby() failed. Can only join a lobby when connected to the master server.");
            return false;
        }
        Later(Latency, () =>
        {
            SendToAll("OnJoinedLobby");
            SendToAll("OnReceivedRoomListUpdate");
        });
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        return new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null)
        {
            Debug.LogError("CreateRoom() failed. Client is not on the master server or already in a room.");
            return false;
        }
        Room created = new Room(roomName, roomOptions ?? new RoomOptions());
        Later(Latency, () =>
        {
            room = created;
            SendToAll("OnCreatedRoom");
            SendToAll("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null)
        {
            Debug.LogError("JoinRoom() failed. Client is not on the master server or already in a room.");
            return false;
        }
        Later(Latency, () => SendToAll("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" }));
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!connected || room != null)
        {
            Debug.LogError("JoinRandomRoom() failed. Client is not on the master server or already in a room.");
            return false;
        }
        Later(Latency, () => SendToAll("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }));
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        Later(Latency, () =>
        {
            room = null;
            SendToAll("OnLeftRoom");
        });
        Later(MasterReconnect, () => SendToAll("OnConnectedToMaster"));
        return true;
    }

    public static void Disconnect()
    {
        pending.Clear();
        bool wasConnected = connected || connecting;
        connected = false;
        connecting = false;
        room = null;
        if (wasConnected)
        {
            Later(Latency, () => SendToAll("OnDisconnectedFromPhoton"));
        }
    }

    /// <summary>
    /// Kicks another player out of the room; there is never another player here.
    /// </summary>
    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        return false;
    }

    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (!connected || room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        return UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
    }

    /// <summary>
    /// Runs an answer of the server after the given seconds of real time (also while the game is paused).
    /// </summary>
    private static void Later(float seconds, Action answer)
    {
        ForgetIfWorldReset();
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Add(new KeyValuePair<float, Action>(seconds, answer));
    }

    /// <summary>
    /// The engine forgets every object when it is reset (between tests); the connection, the room and
    /// the answers still on their way go with the forgotten handler, as they would with a new process.
    /// </summary>
    private static void ForgetIfWorldReset()
    {
        if (handler != null && UnityEngine.Object.FindObjectOfType<PhotonHandler>() != handler)
        {
            handler = null;
            pending.Clear();
            isConnected = false;
            connecting = false;
            currentRoom = null;
        }
    }

    /// <summary>
    /// Called every frame by the PhotonHandler: runs the answers whose time has come, in order.
    /// </summary>
    internal static void Dispatch(float elapsed)
    {
        for (int i = 0; i < pending.Count; i++)
        {
            pending[i] = new KeyValuePair<float, Action>(pending[i].Key - elapsed, pending[i].Value);
        }
        // One at a time, so an answer that disconnects drops the ones still waiting.
        int due = pending.FindIndex(p => p.Key <= 0);
        while (due >= 0)
        {
            Action answer = pending[due].Value;
            pending.RemoveAt(due);
            answer();
            due = pending.FindIndex(p => p.Key <= 0);
        }
    }

    /// <summary>
    /// Calls the named method on every active GameObject's MonoBehaviours, as PUN's SendMonoMessage does.
    /// </summary>
    private static void SendToAll(string methodName, object parameter = null)
    {
        HashSet<GameObject> objects = new HashSet<GameObject>();
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            objects.Add(behaviour.gameObject);
        }
        foreach (GameObject go in objects)
        {
            if (go == null)
            {
                continue;
            }
            if (parameter == null)
            {
                go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

/// <summary>
/// Stand-in for PUN's PhotonHandler: the hidden object that lets the server's answers arrive each frame.
/// </summary>
public class PhotonHandler : MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.Dispatch(Time.unscaledDeltaTime);
    }
}
