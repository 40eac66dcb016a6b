/*
 * Lets the player set gearbox, nitro and tire tuning with three sliders and compare simulated
 * engine stats against a saved baseline. Start loads the saved tuning into the sliders, labels the
 * acceleration rows by unit setting, simulates the baseline into originalStats and locks sliders
 * whose upgrade stage is too low. Dyno simulates the current slider positions into currentStats.
 * After that, Apply saves the slider values as the new tuning and baseline, and Discard moves the
 * sliders back to the baseline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TuneInterface : GenericInterfaceController {
    [SerializeField] private CarInfoPanel carInfo;

    [SerializeField] private Sprite inactiveSliderBgSprite;
    [SerializeField] private Sprite inactiveDotSprite;

    [SerializeField] private Sprite activeSliderBgSprite;
    [SerializeField] private Sprite activeDotSprite;

    public SliderProperties transmissionSlider;
    public SliderProperties nitroSlider;
    public SliderProperties tireSlider;

    /// <summary>
    /// Baseline tuning: loaded in Start, replaced on Apply, and the values Discard resets the
    /// sliders to.
    /// </summary>
    private FineTuning originalTuning;
    private Stats originalStats;
    /// <summary>
    /// Null until Dyno is first pressed, and Apply does nothing while it is null. Apply itself
    /// reads the sliders, not this value.
    /// </summary>
    private Stats currentStats;

    [SerializeField]
    private Text acc0100Text;
    [SerializeField]
    private Text acc0160Text;

    public override void Start()
    {
        base.Start();
        originalTuning = GameStatus.GetTuningValues;
        // These values are set before CheckIfTuneIsAvailable attaches the sound listeners, so this
        // first load plays no slider sound.
        transmissionSlider.slider.value = originalTuning.gearboxTuning;
        nitroSlider.slider.value = originalTuning.nitroTuning;
        tireSlider.slider.value = originalTuning.tireTuning;

        if(Singleton<GameManager>.Instance.SettingsManager.Metric == Metrics.Metric)
        {
            acc0100Text.text = "0-100\nKM/H";
            acc0160Text.text = "0-160\nKM/H";
        }
        else
        {
            acc0100Text.text = "0-60\nMPH";
            acc0160Text.text = "0-100\nMPH";
        }

        // The baseline is passed as both sides of the comparison here, so the panel starts by
        // comparing the saved tuning with itself.
        originalStats = EngineSimulator.SimulateEngine(Singleton<GarageManager>.Instance.GetCarSettings().carProperties, GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar), GameStatus.GetTuningValues);
        UpdateStats(originalStats);

        CheckIfTuneIsAvailable();
    }

    public override void ListenForInterfaceWasLoadedEvent()
    {

    }

    /// <summary>
    /// Every slider is first enabled with active sprites. Then each Nitro, Transmission or Tire
    /// upgrade of the selected car either locks its slider (stage below 4) or attaches the move
    /// sound (stage 4 or more). For example, Tire at stage 3 is greyed out, while at stage 4 it
    /// stays enabled and plays the sound. A slider whose type has no entry in the list stays
    /// enabled with no sound listener.
    /// </summary>
    private void CheckIfTuneIsAvailable()
    {
        transmissionSlider.slider.interactable = true;
        transmissionSlider.bgImage.sprite = activeSliderBgSprite;
        transmissionSlider.dotImage.sprite = activeDotSprite;

        nitroSlider.slider.interactable = true;
        nitroSlider.bgImage.sprite = activeSliderBgSprite;
        nitroSlider.dotImage.sprite = activeDotSprite;

        tireSlider.slider.interactable = true;
        tireSlider.bgImage.sprite = activeSliderBgSprite;
        tireSlider.dotImage.sprite = activeDotSprite;

        List<UpgradeMechanic> upgrades = GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar);
        for (int i = 0; i < upgrades.Count; i++)
        {
            if (upgrades[i].upgradeType == UpgradeType.Nitro)
            {
                if (upgrades[i].UpgradeNumber < 4)
                {
                    nitroSlider.slider.interactable = false;
                    nitroSlider.bgImage.sprite = inactiveSliderBgSprite;
                    nitroSlider.dotImage.sprite = inactiveDotSprite;
                }
                else
                {
                    nitroSlider.slider.onValueChanged.AddListener(MoveSliderSound);
                }
            }
            else if (upgrades[i].upgradeType == UpgradeType.Transmission)
            {
                if (upgrades[i].UpgradeNumber < 4)
                {
                    transmissionSlider.slider.interactable = false;
                    transmissionSlider.bgImage.sprite = inactiveSliderBgSprite;
                    transmissionSlider.dotImage.sprite = inactiveDotSprite;
                }
                else
                {
                    transmissionSlider.slider.onValueChanged.AddListener(MoveSliderSound);
                }
            }
            else if (upgrades[i].upgradeType == UpgradeType.Tire)
            {
                if (upgrades[i].UpgradeNumber < 4)
                {
                    tireSlider.slider.interactable = false;
                    tireSlider.bgImage.sprite = inactiveSliderBgSprite;
                    tireSlider.dotImage.sprite = inactiveDotSprite;
                }
                else
                {
                    tireSlider.slider.onValueChanged.AddListener(MoveSliderSound);
                }
            }
        }
    }

    /// <summary>
    /// The value is ignored. Unity also fires onValueChanged when code changes the value, so
    /// Discard moving an unlocked slider plays this sound too.
    /// </summary>
    private void MoveSliderSound(float val)
    {
        SoundLoader.AddFxSound(SoundNames.SliderTune, false);
    }

    public void UpdateStats(Stats stats)
    {        
        carInfo.SetDynoValue(originalStats, stats);
    }

    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);
        if (button.name == "Apply")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            // The FineTuning arguments go gearbox, tire, nitro, the same order the Dyno branch
            // uses.
            if (currentStats != null)
            {
                originalTuning = new FineTuning(transmissionSlider.slider.value, tireSlider.slider.value, nitroSlider.slider.value);
                // The applied tuning's stats become the new baseline, so later comparisons start
                // from the applied tuning.
                originalStats = EngineSimulator.SimulateEngine(Singleton<GarageManager>.Instance.GetCarSettings().carProperties, GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar), originalTuning);
                Debug.Log("Gearbox " + originalTuning.gearboxTuning);
                // Saving the tuning here means Start loads these values into the sliders the next
                // time the screen opens.
                GameStatus.SetTuningValues(originalTuning);
                GameStatus.SaveGameStatus(false);
                UpdateStats(originalStats);
            }
        }
        if (button.name == "Discard")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            // Only the sliders and the shown stats are restored. currentStats keeps its last Dyno
            // result, so Apply still works afterward.
            transmissionSlider.slider.value = originalTuning.gearboxTuning;
            nitroSlider.slider.value = originalTuning.nitroTuning;
            tireSlider.slider.value = originalTuning.tireTuning;
            UpdateStats(originalStats);
        }
        if (button.name == "Dyno")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonDyno, false);
            // Simulates the unsaved slider positions with the car's current upgrades; nothing is
            // stored until Apply.
            currentStats = EngineSimulator.SimulateEngine(Singleton<GarageManager>.Instance.GetCarSettings().carProperties, GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar), new FineTuning(transmissionSlider.slider.value, tireSlider.slider.value, nitroSlider.slider.value));

            UpdateStats(currentStats);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the sound listeners attached by CheckIfTuneIsAvailable.
        transmissionSlider.slider.onValueChanged.RemoveAllListeners();
        nitroSlider.slider.onValueChanged.RemoveAllListeners();
        tireSlider.slider.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// Groups a slider with its background and dot images, so locking or unlocking swaps both
    /// sprites along with the interactable flag.
    /// </summary>
    [Serializable]
    public struct SliderProperties
    {
        public Slider slider;
        public Image bgImage;
        public Image dotImage;
    }
}
