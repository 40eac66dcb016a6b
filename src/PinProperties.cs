/*
 * Updates a pin's progress-bar fill and prize label. The int overload formats with group
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinProperties : MonoBehaviour {

    [SerializeField] private Image progressBar;
    [SerializeField] private Text prizeValue;


    public void SetProgressBar(float val) {
        // Image.fillAmount clamps to the 0..1 range.
        progressBar.fillAmount = val;
    }

    public void SetPrizeValue(int val) {
        prizeValue.text = val.ToString("N0");
    }

    public void SetPrizeValue(string val) {
        prizeValue.text = val;
    }
}
