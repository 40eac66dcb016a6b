/*
 * Sets up a multiplayer race. Start turns glow and planar reflection on only for High quality. The
 * Photon RPC GameOn copies the prize, tier, selected car and opponent into GameStatusTracker, then
 * loads Level_1_Forest and the in-game interface through AssetsLoader with usePhoton set. The
 * opponent is read from the other player's "Car" custom property. In a room with MaxPlayers 1 it
 * is instead the car given earlier to SetBot, which must then run first. ShowPannel forwards to
 * the waiting interface, which it finds by name.
 */
using System;
using System.Collections.Generic;
using MKGlowSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadMultiplayerGame : MonoBehaviour {
    GameStatusTracker gameStatus;
    MyCar otherCar;
    public GameStatusTracker GameStatus {
        get {
            // Filled on first access and reused afterwards.
            if (gameStatus == null) {
                gameStatus = GameManager.Instance.GameStatus;
            }
            return gameStatus;
        }
    }

    public Transform
        playerCarHolder,
        opponentCarHolder,
        mainCamera;

    public void SetBot(MyCar bot) {
        otherCar = bot;
    }

    void Start() {
        if (GameManager.Instance.SettingsManager.QualityLevel != QualityLevel.High) {
            mainCamera.GetComponent<MKGlow>().enabled = false;
            // If no active object is named DR_Studio_Backplate, Find returns null and this line
            // throws.
            GameObject.Find("DR_Studio_Backplate").GetComponent<PlanarRealtimeReflection>().enabled = false;
        }
        else {
            mainCamera.GetComponent<MKGlow>().enabled = true;
            GameObject.Find("DR_Studio_Backplate").GetComponent<PlanarRealtimeReflection>().enabled = true;
        }
    }


    [PunRPC]
    void GameOn() {
        print("AAAAAAAAAAAAAAAAAAA");
        MultiplayerInterface.inRoom = false;

        // Prize is indexed by the current tier; tiers past the table (99) get its last entry, as
        // on the map.
        GameStatus.levelPrize = GameStatus.multiplayerMoneyPrize[Mathf.Min(GameStatus.CurrentTier, GameStatus.multiplayerMoneyPrize.Length - 1)];
        GameStatus.lastRaceType = RaceTypes.Multiplayer;
        GameStatus.lastRaceTier = GameStatus.CurrentTier;

        GameStatus.playerCarName = GameStatus.SelectedCar;
        GameStatus.playerTierNumber = GameStatus.CurrentTier;

        GameStatus.RaceDistance = 402;

        // A one-player room has no other player to read, so the SetBot car stays and
        // useRealOponent is false.
        if (PhotonNetwork.room.MaxPlayers != 1) {
            // Only the first other player is read.
            otherCar = MultiplayerSerialization.Deserialize<MyCar>((string)PhotonNetwork.otherPlayers[0].CustomProperties["Car"]);
            GameStatus.useRealOponent = true;
        }
        else {
            GameStatus.useRealOponent = false;
        }
        Debug.Log(otherCar.carName);

        // A new single-entry list replaces any earlier bot names.
        GameStatus.botName = new List<string>();
        GameStatus.botName.Add(otherCar.carName);

        GameStatus.botUpgrades = otherCar.GetNrOfUpgrades();

        GameStatus.upgradeVisual = otherCar.upgradeVisual;
        GameStatus.oponentCar = otherCar;

        if (TopBar.bannerView != null) {
            TopBar.bannerView.Hide();
        }

        LevelNames levelName = (LevelNames)UnityEngine.Random.Range(0, Enum.GetNames(typeof(LevelNames)).Length);
        GameManager.Instance.AssetsLoader.Load(LevelNames.Level_1_Forest.ToString(), GUIInterfaceNames.InGameInterface.ToString(), usePhoton: true);
    }
    [PunRPC]
    void ShowPannel() {
        GameObject.Find("MultiplayerWaitingInterface").GetComponent<MultiplayerWaitingInterface>().ShowPannel();
    }
}
