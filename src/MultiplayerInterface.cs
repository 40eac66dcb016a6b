/*
 * Runs the multiplayer lobby screen: it connects to Photon, joins the default lobby, lists open
 * public rooms, and creates or joins rooms from button presses. Start wires the name and room-name
 * fields, keeps the action buttons disabled, then connects. Photon then calls the On* handlers by
 * name: OnConnectedToMaster joins the lobby, OnJoinedLobby enables the buttons, and each room list
 * update rebuilds the rows. A failed random join falls back to a hidden one-player room, and a
 * failed create retries under a suffixed name. Joining any room loads the waiting scene, which
 * sets the shared static inRoom flag.
 */
using ExitGames.Client.Photon;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerInterface : GenericInterfaceController
{

    /// <summary>
    /// The waiting screen sets this to true; if it is still true when this screen finds Photon
    /// already connected, ConnectToPhoton resets it and shows the denied popup.
    /// </summary>
    public static bool inRoom;

    public Text log;
    public Image logImage;
    public InputField playerNameText;
    public InputField roomNameText;
    public MyButton[] buttons;
    public Transform roomHolder;
    public GameObject roomElement;
    /// <summary>
    /// Counts failed room creations so GenerateRoomName can add a suffix; nothing here resets it,
    /// so it only grows while this instance lives.
    /// </summary>
    private int nrOfFails;
    /// <summary>
    /// Set by the lobby join and leave callbacks and copied to every button in buttons by
    /// UpdateButtons.
    /// </summary>
    private bool joinedLobby;
    private InputField.SubmitEvent submitEvent;
    private InputField.SubmitEvent submitRoomNameEvent;
    /// <summary>
    /// Set by the create buttons before CreateRoom; it decides the room's visibility and its
    /// "private" property.
    /// </summary>
    private bool isPrivate;
    /// <summary>
    /// Only when this is true does OnPhotonJoinRoomFailed show the private-room error; joining from
    /// a list row clears it.
    /// </summary>
    private bool joiningPrivateRoom;

    public Text yourNameTitleText;
    public Text yourNameText;
    public Text createRoomText;
    public Text joinRandomText;
    public Text createPrivateText;
    public Text joinPrivateTitleText;
    public Text joinPrivateText;

    public Button joinPrivateButton;
    public Sprite enableJoinPrivateButtonSprite;
    public Sprite disableJoinPrivateButtonSprite;

    /// <summary>
    /// Height of one list row plus the layout spacing; SetScroolRectDimmension adds it per row and
    /// ClearRooms subtracts it per destroyed row, so the holder's height follows the row count.
    /// </summary>
    private float roomRowHeight;
    private string oldString = string.Empty;

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // Prefills the field with the saved name, which GenerateRoomName and SetPlayerData both
        // use.
        playerNameText.text = GameStatus.PlayerName;

        submitEvent = new InputField.SubmitEvent();
        submitEvent.AddListener(UpdateName);
        // onEndEdit fires when editing finishes, so the name is saved once per edit rather than
        // per keystroke.
        playerNameText.onEndEdit = submitEvent;

        submitRoomNameEvent = new InputField.SubmitEvent();
        submitRoomNameEvent.AddListener(UpdateJoinButton);
        // The join button's state is refreshed only when editing of the room name ends, not while
        // typing.
        roomNameText.onEndEdit = submitRoomNameEvent;
        UpdateTextLanguage();

        // joinedLobby is still false here, so all buttons start disabled until OnJoinedLobby.
        UpdateButtons();
        UpdateJoinButton(String.Empty);

        // Connecting comes last so the log text and buttons are set up before any Photon callback
        // can update them.
        ConnectToPhoton();
    }

    private void UpdateTextLanguage()
    {
        yourNameTitleText.text = TextLoaderManager.GetText(TextIds.Your.ToString()) + " " + TextLoaderManager.GetText(TextIds.Name.ToString());
        yourNameText.text = TextLoaderManager.GetText(TextIds.Your.ToString()) + " " + TextLoaderManager.GetText(TextIds.Name.ToString());
        createRoomText.text = TextLoaderManager.GetText(TextIds.Create.ToString()) + "\n" + TextLoaderManager.GetText(TextIds.Room.ToString());
        joinRandomText.text = TextLoaderManager.GetText(TextIds.Join.ToString()) + "\n" + TextLoaderManager.GetText(TextIds.Random.ToString());
        createPrivateText.text = TextLoaderManager.GetText(TextIds.Create.ToString()) + "\n" + TextLoaderManager.GetText(TextIds.Private.ToString());
        joinPrivateTitleText.text = TextLoaderManager.GetText(TextIds.Join.ToString()) + " " + TextLoaderManager.GetText(TextIds.Private.ToString());
        joinPrivateText.text = TextLoaderManager.GetText(TextIds.Room.ToString()) + " " + TextLoaderManager.GetText(TextIds.Name.ToString());
    }

    private void UpdateName(string name)
    {
        GameStatus.PlayerName = name;
        GameStatus.SaveGameStatus();
    }

    private void UpdateJoinButton(String roomName)
    {
        // Any text other than "" enables the join button and swaps in the enabled sprite.
        if (roomName != string.Empty)
        {
            joinPrivateButton.interactable = true;
            joinPrivateButton.GetComponent<Image>().sprite = enableJoinPrivateButtonSprite;
        }
        else
        {
            joinPrivateButton.interactable = false;
            joinPrivateButton.GetComponent<Image>().sprite = disableJoinPrivateButtonSprite;
        }
    }

    public override void BackButtonPresssed()
    {
        base.BackButtonPresssed();
        SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
        // Same steps as the "BackButton" click: tap sound, load the map interface, then disconnect
        // from Photon.
        GameManager.Instance.AssetsLoader.Load(SceneNames.Map.ToString(), GUIInterfaceNames.MapInterface.ToString());
        PhotonNetwork.Disconnect();
    }

    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);

        if (button.name == "BackButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            GameManager.Instance.AssetsLoader.Load(SceneNames.Map.ToString(), GUIInterfaceNames.MapInterface.ToString());
            PhotonNetwork.Disconnect();
        }

        if (button.name == "CreateRoom")
        {
            isPrivate = false;
            CreateRoom(false);
        }

        if (button.name == "JoinRandom")
        {
            JoinRandomRoom();
        }

        // The "Join" button sits inside a room row, and the RaceRoom on its parent supplies that
        // row's room name.
        if (button.name == "Join")
        {
            joiningPrivateRoom = false;
            JoinRoom(button.transform.parent.GetComponent<RaceRoom>().GetRoomName());
        }

        if (button.name == "CreatePrivate")
        {
            isPrivate = true;
            CreateRoom(false);
        }

        if (button.name == "JoinPrivate")
        {
            joiningPrivateRoom = true;
            // With an empty field nothing is sent, but joiningPrivateRoom stays true until the
            // next join failure or list join.
            if (roomNameText.text != string.Empty)
            {
                JoinRoom(roomNameText.text);
            }
        }
    }

    /// <summary>
    /// Builds a name from the saved player name. For "Racer" it gives "Racer_Room" at first and
    /// "Racer_Room_2" after two failed creates. An empty name is first replaced and saved as
    /// "Player_" plus a random number from 1000 to 9998, because the int Range excludes its
    /// maximum.
    /// </summary>
    private string GenerateRoomName()
    {
        if (string.IsNullOrEmpty(GameStatus.PlayerName))
        {
            UpdateName("Player_" + UnityEngine.Random.Range(1000, 9999));
        }
        if (nrOfFails == 0)
        {
            return GameStatus.PlayerName + "_Room";
        }
        return GameStatus.PlayerName + "_Room_" + nrOfFails;
    }

    /// <summary>
    /// Called before every create or join so the room sees this player's nickname and the
    /// serialized selected car under "Car", which the waiting screen deserializes.
    /// </summary>
    private void SetPlayerData()
    {
        PhotonNetwork.playerName = GameStatus.PlayerName;
        Hashtable properties = new Hashtable
        {
            {"Car",  MultiplayerSerialization.Serialize(GameStatus.GetAllMyCarProperties(GameStatus.SelectedCar))}
        };
        PhotonNetwork.player.SetCustomProperties(properties);
    }

    private void ConnectToPhoton()
    {
        if (!PhotonNetwork.connected)
        {
            Debug.Log("photon is connecting");
            // Photon keeps clients with different game version strings apart, so only clients
            // passing the same string meet.
            PhotonNetwork.ConnectUsingSettings("version8");
            GameManager.Instance.Analytics.NewDesignEvent("Multiplayer:NotPlaying");
            logImage.color = Color.white;
            log.text = TextLoaderManager.GetText(TextIds.Connecting.ToString());
            inRoom = false;
        }
        else
        {
            Debug.Log("Photon already connected");
            logImage.color = Color.green;
            log.text = TextLoaderManager.GetText(TextIds.Connected.ToString());
            // Being connected with inRoom still set means the waiting screen was left without its
            // back action clearing the flag.
            if (inRoom)
            {
                inRoom = false;
                AssetsLoader.Load(PopupNames.MultiplayerDeniedPopup.ToString(), this);
            }
        }
    }

    /// <summary>
    /// isRandom is true only from OnPhotonRandomJoinFailed. It makes a hidden one-player room,
    /// which the waiting screen treats as a bot race because MaxPlayers is 1. Otherwise the room
    /// holds two players and is listed unless isPrivate is set.
    /// </summary>
    private void CreateRoom(bool isRandom)
    {
        SetPlayerData();
        RoomOptions roomOptions = new RoomOptions();

        if (isRandom)
        {
            roomOptions.MaxPlayers = 1;
            roomOptions.IsVisible = false;
        }
        else
        {
            roomOptions.MaxPlayers = 2;
            roomOptions.IsVisible = !isPrivate;
        }

        // These keys are exposed in the lobby room list: OnReceivedRoomListUpdate casts "player",
        // "car", "tier" and "upgrades", and JoinRandomRoom filters on "tier" and "private".
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "tier", "car", "upgrades", "player", "private" };
        Hashtable customRoomProperties = new Hashtable();
        customRoomProperties.Add("tier", GameStatus.CurrentTier);
        customRoomProperties.Add("car", GameStatus.SelectedCar);
        customRoomProperties.Add("upgrades", GameStatus.GetMyUpgradesNumber());
        customRoomProperties.Add("player", GameStatus.PlayerName);
        customRoomProperties.Add("private", isPrivate);
        roomOptions.CustomRoomProperties = customRoomProperties;

        if (isRandom)
        {
            // A new GUID as the name makes a name clash unlikely for the bot room.
            PhotonNetwork.CreateRoom(Guid.NewGuid().ToString(), roomOptions, TypedLobby.Default);
        }
        else
        {
            // If the generated name is already taken, OnPhotonCreateRoomFailed raises nrOfFails
            // and calls this again with the next suffix.
            PhotonNetwork.CreateRoom(GenerateRoomName(), roomOptions, TypedLobby.Default);
        }
    }

    private void JoinRoom(string roomName)
    {
        SetPlayerData();
        PhotonNetwork.JoinRoom(roomName);
    }

    private void JoinRandomRoom()
    {
        SetPlayerData();
        Hashtable expectedCustomRoomProperties = new Hashtable();
        expectedCustomRoomProperties.Add("tier", GameStatus.CurrentTier);
        expectedCustomRoomProperties.Add("private", false);
        // Matches only non-private rooms of the same tier with a max of 2 players, which leaves
        // out one-player bot rooms; when nothing matches, OnPhotonRandomJoinFailed creates a bot
        // room.
        PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 2);
    }

    private void UpdateButtons()
{
    for (int i = 0; i < buttons.Length; i++)
    {
        buttons[i].interactable = joinedLobby;
    }
}

    private void ClearRooms()
    {
        // Only active children are destroyed, so the inactive roomElement template survives.
        // Destroy takes effect at the end of the frame, so childCount and the indexes stay stable
        // during the loop.
        for (int i = 0; i < roomHolder.childCount; i++)
        {
            if (roomHolder.GetChild(i).gameObject.activeSelf)
            {
                Destroy(roomHolder.GetChild(i).gameObject);
                // Gives back the height SetScroolRectDimmension added for this row.
                RectTransform holderRect = roomHolder.GetComponent<RectTransform>();
                holderRect.sizeDelta = new Vector2(holderRect.sizeDelta.x, holderRect.sizeDelta.y - roomRowHeight);
            }

        }
    }

    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);
        // Tries to connect again 10 seconds after a popup closes; the method is invoked by name,
        // and OnDestroy cancels it if the screen goes away first.
        Invoke("ConnectToPhoton", 10);
    }

    /// <summary>
    /// Rebuilds the list from scratch on each update, showing only rooms that are open and visible.
    /// The casts expect the property types that CreateRoom writes, strings for player and car and
    /// ints for tier and upgrades.
    /// </summary>
    private void OnReceivedRoomListUpdate()
    {
        ClearRooms();
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        foreach (RoomInfo room in rooms)
        {
            if (room.IsOpen && room.IsVisible)
            {
                SetScroolRectDimmension();
                GameObject myRoom = Instantiate(roomElement);
                // Each clone goes under the template's own parent and is activated, since the
                // template itself stays inactive.
                myRoom.transform.SetParent(roomElement.transform.parent, false);
                myRoom.SetActive(true);
                myRoom.GetComponent<RaceRoom>().Initialize(room.Name, (string)room.CustomProperties["player"], (string)room.CustomProperties["car"], (int)room.CustomProperties["tier"], (int)room.CustomProperties["upgrades"]);
            }
        }


    }

    /// <summary>
    /// Grows the holder by one row. With a row 80 high and spacing 10, roomRowHeight is 90, so
    /// three rows add 270, which ClearRooms later removes.
    /// </summary>
    private void SetScroolRectDimmension()
    {
        float height = roomElement.GetComponent<RectTransform>().rect.height;
        float verticalSpacing = roomHolder.GetComponent<VerticalLayoutGroup>().spacing;
        roomRowHeight = height + verticalSpacing;
        roomHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(
            roomHolder.GetComponent<RectTransform>().sizeDelta.x,
            roomHolder.GetComponent<RectTransform>().sizeDelta.y + roomRowHeight
        );
    }

    private void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // No same-tier public room was free, so this client gets a one-player hidden room and
        // races a bot.
        CreateRoom(true);
    }

    private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        // The counter goes up before the retry so the next name gets a new suffix.
        nrOfFails++;
        CreateRoom(false);
    }

    private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // Failures when joining from the list are ignored; only a typed private room name leads to
        // the error popup.
        if (joiningPrivateRoom)
        {
            AssetsLoader.Load(PopupNames.PrivateRoomErrorPopup.ToString(), this);
            joiningPrivateRoom = false;
        }
    }

    private void OnCreatedRoom()
    {
    }

    private void OnJoinedRoom()
    {
        // Runs after creating or joining a room and moves to the waiting scene for both cases.
        AssetsLoader.Load(SceneNames.MultiplayerWaiting.ToString(), GUIInterfaceNames.MultiplayerWaitingInterface.ToString(), true);
    }

    private void OnConnectedToPhoton()
    {

    }

    private void OnJoinedLobby()
    {

        // Reaching the lobby is what this screen treats as connected, and it enables the buttons.
        logImage.color = Color.green;
        log.text = TextLoaderManager.GetText(TextIds.Connected.ToString());
        joinedLobby = true;
        UpdateButtons();
    }

    private void OnLeftLobby()
    {
        joinedLobby = false;
        UpdateButtons();
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("ON FAILED");
        logImage.color = Color.red;
        log.text = TextLoaderManager.GetText(TextIds.FailedToConnect.ToString());
        // Shows the error popup, and closing it schedules a reconnect through PopupWasClosed.
        AssetsLoader.Load(PopupNames.MultiplayerErrorPopup.ToString(), this);

        ClearRooms();
    }



    private void OnConnectedToMaster()
    {
        // Joins the lobby the rooms are created in, TypedLobby.Default.
        PhotonNetwork.JoinLobby(TypedLobby.Default);

    }

    private void OnPhotonMaxCccuReached()
    {
        logImage.color = Color.red;
        log.text = "Reached max number of users";
    }

    private void OnDisconnectedFromPhoton()
    {
        Debug.Log("DISCONNECTED");
        logImage.color = Color.red;
        log.text = TextLoaderManager.GetText(TextIds.Disconnected.ToString());
        // Turns the buttons off and clears rows and height, leaving the same state as before the
        // lobby was joined.
        joinedLobby = false;
        UpdateButtons();
        ClearRooms();
    }

    private void OnConnectionFail(DisconnectCause cause)
    {
        logImage.color = Color.red;
        log.text = TextLoaderManager.GetText(TextIds.FailedToConnect.ToString());
    }

    /// <summary>
    /// Cancels any pending delayed ConnectToPhoton and removes the listeners from both field submit
    /// events before base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        CancelInvoke();
        submitEvent.RemoveAllListeners();
        submitRoomNameEvent.RemoveAllListeners();
        base.OnDestroy();
    }


}
