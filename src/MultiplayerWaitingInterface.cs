/*
 * Runs the waiting room shown after the lobby screen joins a room: it displays both cars and then
 * starts or cancels the race. Start shows the local car and then branches: a joiner of a full room
 * shows the host's car, a one-player room gets a bot and starts after five seconds, and the master
 * of a private room gets the share panel. A joining client sends the ShowPannel RPC to the master,
 * which reads the player that OnPhotonPlayerConnected stored and fills the accept panel. Yes
 * closes the room and sends GameOn to all clients, and No kicks the opponent. Disconnected resets
 * the opponent side and shows the room again.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerWaitingInterface : GenericInterfaceController
{

    /// <summary>
    /// Groups the three labels of one side so player and opponent panels share the update code.
    /// </summary>
    [Serializable]
    public struct PlayerInfo
    {
        public Text name;
        public Text tier;
        public Text powerPoint;
    }


    public PlayerInfo playerInfo;
    public PlayerInfo opponentInfo;
    public GameObject infoPanel;
    public GameObject waitingPanel;
    public Text waitingText;
    public GameObject waiting;
    public GameObject gameOn;
    public Text acceptPannelOpponentNameText;
    /// <summary>
    /// Set by StartRace just before the GameOn RPC: true for the one-player bot room and false
    /// otherwise.
    /// </summary>
    public static bool raceWithBot = false;
    private string opponentName;

    public Text roomNameText;
    public Text playerRoomNameText;
    public Text shareButtonText;
    public GameObject sharePannel;
    private string textToShare;

    private int totalPlayers = 1;
    private PhotonView view;
    private LoadMultiplayerGame loadMultiplayerGame;
    /// <summary>
    /// Set on the master by OnPhotonPlayerConnected and read by ShowPannel.
    /// </summary>
    private PhotonPlayer newPlayer;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        roomNameText.text = TextLoaderManager.GetText(TextIds.RoomName.ToString());
        shareButtonText.text = TextLoaderManager.GetText(TextIds.ShareRoom.ToString());
        textToShare = TextLoaderManager.GetText(TextIds.RoomShareText.ToString());
        // Marks this client as in a room; the back action clears it, and the lobby screen treats a
        // leftover true as a denied return.
        MultiplayerInterface.inRoom = true;
        GameObject scriptHolder = GameObject.Find("MultiplayerScriptsHolder");
        // The PhotonView sends the RPCs, and LoadMultiplayerGame provides the car holders and
        // receives the bot.
        view = scriptHolder.GetComponent<PhotonView>();
        loadMultiplayerGame = scriptHolder.GetComponent<LoadMultiplayerGame>();
        infoPanel.SetActive(false);
        gameOn.SetActive(false);

        InstantiatePlayer();
        waitingPanel.SetActive(false);
        waitingText.text = TextLoaderManager.GetText(TextIds.WaitingForOponent.ToString());
        // Tier 0 puts the opponent side into its placeholder state with dashes.
        UpdateOpponentInfo("Waiting", 0, 0);
        print("AM INTRAT AICI");
        // A non-master seeing two players has just joined a host, who is the only other player, so
        // the host's "Car" property written by SetPlayerData is read directly.
        if (!PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length == 2)
        {
            MyCar opponentCar = MultiplayerSerialization.Deserialize<MyCar>((string)PhotonNetwork.otherPlayers[0].CustomProperties["Car"]);
            opponentName = PhotonNetwork.otherPlayers[0].NickName;

            InstantiateOpponent(opponentCar);
            waitingPanel.SetActive(true);
        }

        // Only the random-join fallback creates a room with MaxPlayers 1, so this branch means a
        // bot race.
        if (PhotonNetwork.room.MaxPlayers == 1)
        {
            Debug.Log("ADD BOT");
            waitingPanel.SetActive(true);
            GenerateBot();
        }

        // The bool cast expects the "private" property that the lobby's CreateRoom always sets.
        if (PhotonNetwork.isMasterClient && (bool)PhotonNetwork.room.CustomProperties["private"])
        {
            sharePannel.SetActive(true);
            playerRoomNameText.text = PhotonNetwork.room.Name;
        }
        else
        {
            sharePannel.SetActive(false);
        }


        if (!PhotonNetwork.isMasterClient)
        {
            // Asks the master to run ShowPannel; if newPlayer has not been set or cannot be read
            // there, its catch resets through Disconnected.
            view.RPC("ShowPannel", PhotonTargets.MasterClient);
        }
    }

    private void GenerateBot()
    {
        // The bot starts as a copy of this player's own car, so its tier and upgrades match.
        MyCar bot = MultiplayerSerialization.Deserialize<MyCar>((string)PhotonNetwork.player.CustomProperties["Car"]);

        opponentName = "Player_" + UnityEngine.Random.Range(1000, 9999);
        // Gives a random opaque body colour and white clips and rims.
        bot.upgradeVisual.bodyColor = new CustomColor(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1);
        bot.upgradeVisual.clipsColor = new CustomColor(1, 1, 1, 1);
        bot.upgradeVisual.rimsColor = new CustomColor(1, 1, 1, 1);

        List<CarsXMLColumns> carList = GameStatus.CarInfo;
        carList = carList.Where(cond => cond.Tier == bot.tier).ToList();
        // Picks a random car name of the same tier; the int Range excludes its maximum, so the
        // index stays below Count.
        CarsXMLColumns currentCarInfo = carList[UnityEngine.Random.Range(0, carList.Count())];
        bot.carName = currentCarInfo.CarName;
        InstantiateOpponent(bot);
        acceptPannelOpponentNameText.text = opponentName;
        view.GetComponent<LoadMultiplayerGame>().SetBot(bot);
        // The race starts by itself five seconds later; the back action cancels this through
        // CancelInvoke.
        Invoke("StartRace", 5);
    }

    private void StartRace()
    {
        // Both branches send GameOn to every client; they differ only in raceWithBot and the
        // analytics tag.
        if (PhotonNetwork.room.MaxPlayers == 1)
        {
            raceWithBot = true;
            GameManager.Instance.Analytics.NewDesignEvent("Multiplayer:Bot");
            view.RPC("GameOn", PhotonTargets.All);
        }
        else
        {
            raceWithBot = false;
            if ((bool)PhotonNetwork.room.CustomProperties["private"])
            {
                GameManager.Instance.Analytics.NewDesignEvent("Multiplayer:Private");
            }
            else
            {
                GameManager.Instance.Analytics.NewDesignEvent("Multiplayer:Public");
            }
            view.RPC("GameOn", PhotonTargets.All);
        }
    }

    public override void BackButtonPresssed()
    {
        base.BackButtonPresssed();
        MultiplayerInterface.inRoom = false;
        CancelInvoke();
        SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
        // Leaving the room triggers OnLeftRoom, which loads the lobby interface.
        PhotonNetwork.LeaveRoom();
        DisableButtons();

    }

    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);

        if (button.name == "BackButton")
        {
            MultiplayerInterface.inRoom = false;
            CancelInvoke();
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            PhotonNetwork.LeaveRoom();
            DisableButtons();

        }

        if (button.name == "YesButton")
        {
            // Closing the room removes it from joining and from the lobby list, which shows only
            // open rooms.
            PhotonNetwork.room.IsOpen = false;
            StartRace();
        }

        if (button.name == "NoButton")
        {
            // Kicks the opponent, and its departure reaches OnPhotonPlayerDisconnected, which
            // resets this screen through Disconnected.
            PhotonNetwork.CloseConnection(PhotonNetwork.otherPlayers[0]);
        }

        if (button.name == "ShareButton")
        {
            String shareMessage = textToShare + " " + playerRoomNameText.text;
            Debug.Log(shareMessage);
            NativeShare.Share(shareMessage, null, null, string.Empty, "text/html", false, "Select sharing app");
        }
    }

    private void UpdatePlayerInfo(string name, int tier, float powerPoints)
    {
        playerInfo.name.text = name;
        // A tier of 99 shows no tier label. Points are rounded up, so 71.4 shows as "72 PP".
        if (tier != 99)
        {
            playerInfo.tier.text = "Tier " + tier;
        }
        else
        {
            playerInfo.tier.text = string.Empty;
        }
        playerInfo.powerPoint.text = Mathf.CeilToInt(powerPoints) + " PP";
    }

    private void UpdateOpponentInfo(string name, int tier, float powerPoints)
    {
        opponentInfo.name.text = name;

        if (tier != 0)
        {
            if (tier != 99)
            {
                opponentInfo.tier.text = "Tier " + tier;
            }
            else
            {
                opponentInfo.tier.text = string.Empty;
            }
            opponentInfo.powerPoint.text = Mathf.CeilToInt(powerPoints) + " PP";
        }
        else
        {
            opponentInfo.tier.text = "-";
            opponentInfo.powerPoint.text = "-";
        }
    }

    private void InstantiatePlayer()
    {
        // Power points are upgrades times 23.8, so 3 upgrades give 71.4 and show as 72.
        UpdatePlayerInfo(GameStatus.PlayerName, GameStatus.CurrentTier, GameStatus.GetMyUpgradesNumber() * 23.8f);
        // The prefab path is built from tier and car, for example tier 2 gives "Cars/Tier2/"
        // followed by the selected car's name.
        GameObject carObject = Instantiate(Resources.Load<GameObject>("Cars/Tier" + GameStatus.CurrentTier + "/" + GameStatus.SelectedCar));
        carObject.transform.SetParent(loadMultiplayerGame.playerCarHolder, false);
        CarSettings carSettings = carObject.GetComponent<CarSettings>();
        carSettings.SetCarForGarage(GameStatus.GetMyCarVisualUpgrade(GameStatus.SelectedCar));
    }

    private void InstantiateOpponent(MyCar opponentCar)
    {
        UpdateOpponentInfo(opponentName, opponentCar.tier, opponentCar.GetNrOfUpgrades() * 23.8f);
        // Uses the same path scheme as the player's car, taken from the opponent's deserialized
        // tier and carName.
        GameObject carObject = Instantiate(Resources.Load<GameObject>("Cars/Tier" + opponentCar.tier + "/" + opponentCar.carName));
        carObject.transform.SetParent(loadMultiplayerGame.opponentCarHolder, false);
        CarSettings carSettings = carObject.GetComponent<CarSettings>();
        carSettings.SetCarForGarage(opponentCar.upgradeVisual);
    }

    /// <summary>
    /// Shows the accept panel and hides the share panel.
    /// </summary>
    private void UpdateInfoPanel(string carname, int nrOfUpgrades, int tier)
    {
        infoPanel.SetActive(true);
        sharePannel.SetActive(false);
    }

    private void OnLeftRoom()
    {
        Debug.Log("LEFT ROOM");
        AssetsLoader.Load(GUIInterfaceNames.MultiplayerInterface.ToString(), LoadingType.Interface);
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {

        this.newPlayer = newPlayer;
        // Hides the room from the lobby list while the master decides; Disconnected shows it again
        // for public rooms.
        PhotonNetwork.room.IsVisible = false;
    }

    /// <summary>
    /// Called on the master by the joiner's RPC. Any exception from the stored player or its "Car"
    /// data falls into Disconnected, which resets the screen.
    /// </summary>
    public void ShowPannel()
    {
        try
        {
            opponentName = newPlayer.NickName;
            MyCar opponentCar = MultiplayerSerialization.Deserialize<MyCar>((string)newPlayer.CustomProperties["Car"]);
            UpdateInfoPanel(opponentCar.carName, opponentCar.GetNrOfUpgrades(), opponentCar.tier);
            InstantiateOpponent(opponentCar);
            acceptPannelOpponentNameText.text = opponentName;
        }
        catch
        {
            Disconnected();
        }

    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Disconnected();
    }

    private void Disconnected()
    {
        infoPanel.SetActive(false);
        waitingPanel.SetActive(false);

        // A private room's master needs the room name again so it can share it with the next
        // opponent.
        if (PhotonNetwork.isMasterClient && (bool)PhotonNetwork.room.CustomProperties["private"])
        {
            sharePannel.SetActive(true);
            playerRoomNameText.text = PhotonNetwork.room.Name;
        }

        UpdateOpponentInfo("Waiting", 0, 0);
        try
        {
            // Removes the opponent car if there is one; with no child, GetChild throws and the
            // empty catch skips it.
            Destroy(loadMultiplayerGame.opponentCarHolder.GetChild(0).gameObject);
        }
        catch { }
        // Public rooms go back into the lobby list; IsOpen is not reset here.
        if (!(bool)PhotonNetwork.room.CustomProperties["private"])
        {
            PhotonNetwork.room.IsVisible = true;
        }

    }

    /// <summary>
    /// The client that becomes master writes its own tier, car, upgrades and name into the room
    /// properties, so the lobby list shows it; "private" is not in the set and keeps its old value.
    /// </summary>
    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Hashtable customRoomProperties = new Hashtable();
        customRoomProperties.Add("tier", GameStatus.CurrentTier);
        customRoomProperties.Add("car", GameStatus.SelectedCar);
        customRoomProperties.Add("upgrades", GameStatus.GetMyUpgradesNumber());
        customRoomProperties.Add("player", GameStatus.PlayerName);
        PhotonNetwork.room.SetCustomProperties(customRoomProperties);
    }

}
