/*
 * Turns on a police car's sirens once the player car comes near, then keeps the siren sound placed
 * relative to the player. Start hides the sirens and places the sound emitter, then starts a
 * polling coroutine. That coroutine activates the sirens once. After that, Update moves the
 * emitter every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceCarEffect : MonoBehaviour {

    [SerializeField] private GameObject sirensAnimator;
    private Transform playerCarTransform;

    private bool sirensActive = false;
    [SerializeField]private Transform sirenSoundTransform;
    [SerializeField] private AudioSource audioSourceSirens;

    private void Start() {
        // Parks the siren sound emitter at a fixed point until the sirens activate.
        sirenSoundTransform.position = new Vector3(0,100,50);
        sirensAnimator.SetActive(false);
        audioSourceSirens.volume = Singleton<GameManager>.Instance.SettingsManager.SoundVolume;

        // The player car may not exist yet, so CheckDistance keeps retrying the lookup.
        if (LevelManager.Instance.playerCarScript != null) {
            playerCarTransform = LevelManager.Instance.playerCarScript.transform;
        }

        StartCoroutine(CheckDistance());
    }

    /// <summary>
    /// Each run either finishes or waits 0.1 s and starts a new copy of itself before it ends, so
    /// only one poll is pending at a time. Polling stops after the sirens activate.
    /// </summary>
    IEnumerator CheckDistance() {

        if (playerCarTransform == null) {
            if (LevelManager.Instance.playerCarScript != null) {
                playerCarTransform = LevelManager.Instance.playerCarScript.transform;
            }
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(CheckDistance());
        } else {

            // Only the z gap counts. A police car 40 units ahead gives 40 and activates. A car
            // behind the player gives a negative gap, which also passes the check.
            float distanceBetweenCars = transform.position.z - playerCarTransform.position.z;

            if (distanceBetweenCars <= 50) {
                ActivateSirens();
                yield break;
            } else {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(CheckDistance());
            }
        }
    }

    private void ActivateSirens() {
        sirensAnimator.SetActive(true);
        sirensActive = true;
    }

    private void Update() {
        if (sirensActive) {
            // Keeps the emitter's x and y and sets its z to the current z gap, so the sound tracks
            // how far ahead the police car is. This needs playerCarTransform, which is always set
            // before sirensActive becomes true.
            sirenSoundTransform.position = new Vector3(sirenSoundTransform.position.x, sirenSoundTransform.position.y, transform.position.z - playerCarTransform.position.z);
        }
    }
}
