/*
 * Shown after a car is unlocked: plays the unlock sound, tints the background by the selected
 * car's rarity and shows that car's blueprint sprite. Close and the back button both close the
 * popup and tell the top bar the car was bought, and OnDestroy calls GarageManager.BuyCar, so that
 * call runs whenever the popup is destroyed.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuyCarPopup : GenericPopup
{
    [System.Serializable]
    public struct BlueprintsColor
    {
        public CarTypes type;
        public Color color;
    }

    TopBar topBarScript;

    [SerializeField]
    private Image carImageBG;
    [SerializeField]
    private Image carImage;
    [SerializeField]
    private BlueprintsColor[] blueprintsColor;

    CarsXMLColumns selectedCar;

    public override void Start()
    {
        base.Start();
        List<CarsXMLColumns> cars = GameStatus.CarInfo;
        SoundLoader.AddFxSound(SoundNames.CarUnlocked);
        topBarScript = AssetsLoader.currentInterface.GetComponent<TopBar>();

        // First throws if GameStatus.SelectedCar is not in CarInfo or if blueprintsColor has no
        // entry for its type.
        selectedCar = cars.First(cond => cond.CarName == GameStatus.SelectedCar);
        carImageBG.color = blueprintsColor.First(cond => cond.type == selectedCar.Type).color;

        // The sprite is loaded from Resources under "CarBlueprints/" plus the car name and
        // displayed as an instantiated copy.
        carImage.sprite = Instantiate(Resources.Load<Sprite>("CarBlueprints/" + GameStatus.SelectedCar));
    }


    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "CloseButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            ClosePopup();
            topBarScript.HideShowInterface(false);
            topBarScript.CarWasBuyed();
            topBarScript.carWasBuyied = true;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<GarageManager>.Instance.BuyCar();
    }

    public override void BackButtonPresssed()
    {
        ClosePopup();
        topBarScript.HideShowInterface(false);
        topBarScript.CarWasBuyed();
        topBarScript.carWasBuyied = true;
    }
}
