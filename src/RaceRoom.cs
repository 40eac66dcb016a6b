/*
 * Fills one entry in a race room list with the player's name, car image, tier and upgrade score.
 * It keeps the room name for later lookup through GetRoomName.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RaceRoom : MonoBehaviour {

    public Text playerName;
    public Image playerCar;
    public Image playerCarBG;
    public Text tier;
    public Text nrOfUpgrades;
    [SerializeField] private CarBgColor[] carBgColor;

    private string roomName;

    public void Initialize(string roomName, string playerName, string playerCar, int tier, int nrOfUpgrades) {

        this.roomName = roomName;

        this.playerName.text = playerName;
        // The car name doubles as the sprite path under a Resources folder and as the key into
        // CarInfo.
        this.playerCar.sprite = Resources.Load<Sprite>("CarBlueprints/" + playerCar);

        // First throws if no CarInfo entry or CarBgColor entry matches the car or its type.
        CarTypes carType = Singleton<GameManager>.Instance.GameStatus.CarInfo.First(cond => cond.CarName == playerCar).Type;
        playerCarBG.color = carBgColor.First(cond => cond.type == carType).color;

        this.tier.text = "TIER " + tier;
        // With 3 upgrades: 3 * 23.8 = 71.4, which is rounded up to 72.
        this.nrOfUpgrades.text = "PP : " + Mathf.CeilToInt(nrOfUpgrades * 23.8f);
    }

    [System.Serializable]
    public struct CarBgColor {
        public CarTypes type;
        public Color color;
    }
    
    public string GetRoomName() {
        return roomName;
    }
}
