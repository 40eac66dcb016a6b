/*
 * In-level menu with two buttons. Resume closes the menu. Garage hides the banner, stops car
 * sounds, may show an interstitial, and loads the Garage scene. When the menu is destroyed, it
 * sets the Show trigger on its parent's animator.
 */
using UnityEngine;
using UnityEngine.Events;

public class InGameMenuPopup : GenericPopup
{
    private float initialSoundVolume;

    //------------------------------------------------------------------------//

    #region DRIVER_METHODS

    public override void Start()
    {
        base.Start();
    }

    //------------------------------------------------------------------------//

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "GarageButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            Advertisements.Instance.HideBanner();
            Singleton<LevelManager>.Instance.StopCarSounds();
            GameStatus.lastScene = SceneNames.MainScene;
            // The ad check runs before the Garage scene is requested.
            ShowAds();
            AssetsLoader.Load(SceneNames.Garage.ToString(), GUIInterfaceNames.TopBar.ToString(), false);
        }
        if (button.name == "ResumeButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            ClosePopup(true, null);
        }
    }

    //------------------------------------------------------------------------//

    /// <summary>
    /// Shows an interstitial if is available.
    /// </summary>
    private void ShowAds()
    {
        // The counter moves only after the blueprints tutorial is seen. An ad shows when the
        // counter hits a multiple of interstitialFrequency: with a frequency of 3, that is the
        // 3rd, 6th and later exits, if an ad is available and the player is not ads-free.
        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialBlueprintsPopup))
            GameStatus.showInterstitialNumber++;
        if ((GameStatus.showInterstitialNumber % GameStatus.interstitialFrequency == 0 && Advertisements.Instance.IsInterstitialAvailable()) && GameStatus.TutorialWasSeen(TutorialTypes.TutorialBlueprintsPopup)
            && !GameStatus.AdsFree)
        {
            // Records the sound volume at the moment the ad starts.
            initialSoundVolume = GameManager.Instance.SettingsManager.SoundVolume;
            Advertisements.Instance.ShowInterstitial(new UnityAction<bool>(CompleteMethodInterstitial));
        }
    }

    private void CompleteMethodInterstitial(bool cond)
    {
    }

    //------------------------------------------------------------------------//

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Sets the Show trigger on the parent's animator as this menu goes away.
        parent.GetComponent<Animator>().SetTrigger("Show");
    }

    #endregion
}
