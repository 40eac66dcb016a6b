/*
 * Drives one car button in the owned-cars list: it toggles a notification sign and a selection
 * marker whose sprite is looked up by car type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static CarGarageMenu;

public class CarButtonMyCars : MonoBehaviour
{
    public GameObject notificationSign;
    public GameObject selectedCar;

    public CarSelectedPropery[] carSelectedPropery;
    public Image carBgImage;
    public Image carImage;

    public void ShowNotification(bool val)
    {
        notificationSign.SetActive(val);
    }

    public void SelectedCar(bool val, CarTypes carType)
    {
        selectedCar.SetActive(val);
        // The first entry whose type matches wins, and First throws if none matches, even when the
        // marker is being hidden.
        selectedCar.GetComponent<Image>().sprite = carSelectedPropery.Where(cond => cond.type == carType).First().sprite;
    }

    [System.Serializable]
    public struct CarSelectedPropery
    {
        public CarTypes type;
        public Sprite sprite;
    }
}
