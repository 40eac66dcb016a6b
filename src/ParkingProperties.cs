/*
 * Holds the parking scene's car holder and glow, and forwards the end of the intro tutorial to
 * LevelManager.
 */
using UnityEngine;

public class ParkingProperties : MonoBehaviour {

    public Transform carHolder;
    public MKGlowSystem.MKGlow glow;

	public void IntroTutorialFinish () {
        LevelManager.Instance.TutorialIntroDone();
    }
}
