/*
 * Shows the end-of-race display. The canvas is hidden on Awake and shown by FinishReached, which
 * writes WIN or LOST and tints the flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishProperties : MonoBehaviour {

    public GameObject finishCanvas, finishCamera;
    public TextMesh winLostText;

    public Transform leftFlagHolder, rightFlagHolder;
    public Color winColor, lostColor;

    private void Awake() {
        finishCanvas.SetActive(false);
    }

    public void FinishReached(bool win) {
        finishCanvas.SetActive(true);

        ChangeFlagColors(win);

        if (win) {
            winLostText.text = "WIN";
        } else {
            winLostText.text = "LOST";
        }
    }

    /// <summary>
    /// Each direct child of both flag holders must carry an Image, since its color is set without a
    /// null check. Deeper descendants are not touched.
    /// </summary>
    private void ChangeFlagColors(bool win) {

        for (int i = 0; i < leftFlagHolder.childCount; i++) {
            Image img = leftFlagHolder.GetChild(i).GetComponent<Image>();

            if (win) {
                img.color = winColor;
            } else {
                img.color = lostColor;
            }
        }

        for (int i = 0; i < rightFlagHolder.childCount; i++) {
            Image img = rightFlagHolder.GetChild(i).GetComponent<Image>();

            if (win) {
                img.color = winColor;
            } else {
                img.color = lostColor;
            }
        }


    }
}
