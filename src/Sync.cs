/*
 * Relays multiplayer race events over Photon: RPC handlers apply the opponent's gear shifts,
 * nitro, start value and finish time to the local bot and level, and append each event to a static
 * text log. The start is gated: SetStartAcceleration stores the local value, and when the master
 * client receives the opponent's start value it broadcasts StartRace, which starts the level with
 * that stored value. Car and bot references are fetched lazily from LevelManager.
 */
using UnityEngine;

public class Sync : MonoBehaviour
{
    private PhotonView view;
    public static string myMultiplayerLog;
    private PlayerCar car;
    private MultiplayerOpponent bot;

    public GUIStyle myStyle;
    public GUIStyle otherStyle;

    public void Start()
    {
        myMultiplayerLog = "Mine:\n";
        view = GetComponent<PhotonView>();
    }

    /// <summary>
    /// Fetched from LevelManager on first use and cached; the lookup is retried while it is still
    /// null.
    /// </summary>
    private PlayerCar Car
    {
        get
        {
            if (car == null)
            {
                car = LevelManager.Instance.playerCarScript;
            }
            return car;
        }
    }

    private MultiplayerOpponent Bot
    {
        get
        {
            if (bot == null)
            {
                // Any failure, such as an empty botScript, is swallowed and leaves the property
                // null, so callers must check it.
                try
                {
                    bot = LevelManager.Instance.botScript[0].GetComponent<MultiplayerOpponent>();
                }
                catch { }
            }

            return bot;
        }
    }

    [PunRPC]
    public void RaceFinished(float botTime)
    {
        myMultiplayerLog += "Opponent times: my time for oponent:" + LevelManager.Instance.GetBotTime(0) + "real opponent time: " + botTime + "\n";
        myMultiplayerLog += "Times difference: " + (LevelManager.Instance.GetBotTime(0) - botTime) + "\n";
        LevelManager.Instance.botTimeMultiplayer = botTime;
        // The player wins only with a strictly lower time; a tie counts as a loss.
        LevelManager.Instance.SetPlayerWinTheRace(LevelManager.Instance.GetPlayerTime() < botTime);
        LevelManager.Instance.StartCoroutine(LevelManager.Instance.ShowLevelComplete());
    }

    [PunRPC]
    public void ChangeGear()
    {
        Bot.carEngine.ShiftGear(1, false);
        myMultiplayerLog += "BOT Shift Gear " + bot.carEngine.GearNumber + " RPM " + bot.carEngine.EngineRPM + " time " + PhotonNetwork.time + "\n";
    }

    [PunRPC]
    public void UseNitro()
    {
        Bot.UseNitro();
        myMultiplayerLog += "BOT Nitro Gear  RPM " + bot.carEngine.EngineRPM + " time " + PhotonNetwork.time + "\n";
    }

    [PunRPC]
    public void SkipIntro()
    {
        LevelManager.Instance.SkipIntro();
    }

    [PunRPC]
    public void SetStartValue(float percent)
    {
        Bot.accelerationPercent = percent;
        myMultiplayerLog += "Bot Acceleration : " + percent + " time " + PhotonNetwork.time + "\n";

        // Only the master client broadcasts StartRace, and it goes to all clients including the
        // sender, so each client starts the race once.
        if (PhotonNetwork.isMasterClient) { view.RPC("StartRace", PhotonTargets.All); }
    }

    /// <summary>
    /// Static so SetStartAcceleration can store it without an instance; StartRace reads it.
    /// </summary>
    private static float acc;

    public static void SetStartAcceleration(float _acc)
    {
        myMultiplayerLog += "My Acceleration : " + _acc + " time " + PhotonNetwork.time + "\n";
        acc = _acc;
    }

    [PunRPC]
    public void StartRace()
    {
        myMultiplayerLog += "Start Time :" + +PhotonNetwork.time + "\n";
        LevelManager.Instance.StartRace(acc);
    }

    /// <summary>
    /// Writes the local car distance when sending; when receiving, it stores the distance and sets
    /// a flag. Nothing is exchanged until both car and bot exist.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (Car != null && Bot != null)
        {
            if (stream.isWriting)
            {
                stream.SendNext(Car.Distance);
            }
            else
            {
                newDistance = (float)stream.ReceiveNext();
                updateRequired = true;
            }
        }
    }

    [PunRPC]
    public void UpdatePosition(float distance, double time)
    {
        // Moves the bot only forward, and only when the reported distance is more than 0.1 ahead;
        // the distance becomes the z position.
        if (bot != null && distance - Bot.Distance > 0.1f)
        {
            Bot.Distance = distance;
            Bot.transform.position = new Vector3(Bot.transform.position.x, Bot.transform.position.y, Bot.Distance);
        }
    }

    private double time;
    private float velocity;
    private float RPM;
    private bool updateRequired;
    private float newDistance;
    private float step = 0.01f;

    [PunRPC]
    void AddSkipEvent()
    {
        LevelManager.Instance.AddSkipEvent();
    }
}
