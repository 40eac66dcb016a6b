/*
 * Sets up a tier tab in the car list with its label, color, notification badge and selected look.
 * Tier numbers 10 and above are drawn as an exclusive tier with its own image instead of a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TierButtonMyCars : MonoBehaviour {

    public Text tierName;
    public GameObject notificationSign;
    public Image selectedTier;
    public Image tierColorImage;
    [SerializeField] private Sprite selectedTierSprite;
    [SerializeField] private Sprite unselectedTierSprite;
    [SerializeField] private Color[] tierColor;
    [SerializeField] private GameObject exclusiveImage;

    public void Initialize(int tierNumber) {

        // Tier 3 shows "T3" in tierColor[3]. Tier 12 shows no label, turns on the exclusive image
        // and uses tierColor[0]. tierColor needs at least 10 entries to cover tiers 0 to 9.
        if (tierNumber < 10) {
            exclusiveImage.SetActive(false);
            tierName.text = "T" + tierNumber;
            tierColorImage.color = tierColor[tierNumber];
        } else {
            tierName.text = string.Empty;
            exclusiveImage.SetActive(true);

            tierColorImage.color = tierColor[0];
        }
    }

    public void ShowNotification(bool val) {
        notificationSign.SetActive(val);
    }

    public void SelectedTier(bool val, int tierNumber) {

        // A selected tab takes the selected sprite tinted with its tier color, using the same
        // under-10 rule as Initialize.
        if (val) {
            selectedTier.sprite = selectedTierSprite;
            if (tierNumber < 10) {
                selectedTier.color = tierColor[tierNumber];
            } else {
                selectedTier.color = tierColor[0];
            }
        } else {
            selectedTier.sprite = unselectedTierSprite;
            // An unselected tab is reset to an untinted white so its sprite shows in its own
            // colors.
            selectedTier.color = new Color(1, 1, 1, 1);
        }
    }
}
