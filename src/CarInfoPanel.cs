/*
 * Fills a four-gauge car stats panel, each gauge being a text plus three radial images (current,
 * good, bad), in two modes. SetCarProperties and SetCarPropsWithUpgrades show torque, weight, grip
 * and shift time from the CarEngine held in carEngine. The upgrade variant adds a preview delta on
 * the gauges that the upgrade type affects. SetDynoValue reuses the same four gauges for four
 * timing results, comparing an original Stats with a tuned one. Every fill is a linear map of a
 * value into a hard-coded min/max pair, and SetCarProperties or RecalculateUpgrades must set
 * carEngine before SetCarPropsWithUpgrades runs.
 */
using UnityEngine;
using UnityEngine.UI;
using static CarGarageMenu;
using static CarInfoPanel;

public class CarInfoPanel : MonoBehaviour
{
    public PropertyField powerProperty;
    public PropertyField weightProperty;
    public PropertyField gripProperty;
    public PropertyField shiftProperty;

    /// <summary>
    /// Cached GameStatusTracker, read only through GameStatus, which fills it on first access.
    /// </summary>
    GameStatusTracker gameStatus;

    /// <summary>
    /// Colors for the delta text. Which color applies depends on the stat: more torque or grip is
    /// good, more weight or shift time is bad, and in SetDynoValue a lower time is good.
    /// </summary>
    [SerializeField] private Color goodColorText;
    [SerializeField] private Color badColorText;

    /// <summary>
    /// One gauge. In every branch of this class at most one of goodCircle and badCircle is nonzero,
    /// and that one gets the larger of the two fills, so its excess over currentCircle marks the
    /// change.
    /// </summary>
    [System.Serializable]
    public struct PropertyField
    {
        public Text valueText;

        public Image currentCircle;
        public Image goodCircle;
        public Image badCircle;
    }

    /// <summary>
    /// Engine whose stats are shown. SetCarProperties replaces it with the garage engine and
    /// RecalculateUpgrades with a rebuilt one; SetCarPropsWithUpgrades only reads it.
    /// </summary>
    private CarEngine carEngine;

    /// <summary>
    /// Ranges for the car stat gauges, where fill = (value - min) / (max - min). For example,
    /// torque 1001 gives (1001 - 1) / 1999 ≈ 0.5 and weight 1750 gives 1250 / 2500 = 0.5. Grip is
    /// compared after multiplying by 100, so 1..250 covers GetGrip values 0.01..2.5.
    /// </summary>
    float minPowerValue = 1;
    float maxPowerValue = 2000;
    float minWeightValue = 500;
    float maxWeightValue = 3000;
    float minGripValue = 1;
    float maxGripValue = 250;
    float minShiftTimeValue = 0.01f;
    float maxShiftTimeValue = 0.4f;

    // Stats
    float min0100Value = 1;
    /// <summary>
    /// This pair and the ones below are the ranges for SetDynoValue's four timings. For example, a
    /// time of 6.5 against 1..12 fills (6.5 - 1) / 11 = 0.5.
    /// </summary>
    float max0100Value = 12;

    float min0160Value = 2;
    float max0160Value = 25;

    float min14Value = 8;
    float max14Value = 20;

    float min12Value = 12;
    float max12Value = 30;


    /// <summary>
    /// Looked up from GameManager on the first get and reused afterwards; RecalculateUpgrades is
    /// its only reader here.
    /// </summary>
    private GameStatusTracker GameStatus
    {
        get
        {
            if (gameStatus == null)
                gameStatus = GameManager.Instance.GameStatus;
            return gameStatus;
        }
    }

    /// <summary>
    /// Shows the engine with no preview: each gauge gets its text and current fill, and both delta
    /// circles are cleared so nothing from an earlier preview remains.
    /// </summary>
    public void SetCarProperties()
    {
        // Stored so later SetCarPropsWithUpgrades calls preview against it. Texts use CeilToInt
        // with format N0, a whole number with group separators, so torque 1234.2 shows as 1,235
        // under an en-US culture.
        carEngine = GarageManager.Instance.GetCarEngine();

        //power
        powerProperty.valueText.text = Mathf.CeilToInt(carEngine.GetMaxTorque()).ToString("N0");
        powerProperty.currentCircle.fillAmount = (carEngine.GetMaxTorque() - minPowerValue) / (maxPowerValue - minPowerValue);
        powerProperty.badCircle.fillAmount = 0;
        powerProperty.goodCircle.fillAmount = 0;

        //weight
        weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0");
        weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
        weightProperty.badCircle.fillAmount = 0;
        weightProperty.goodCircle.fillAmount = 0;

        //grip
        gripProperty.valueText.text = Mathf.CeilToInt(carEngine.GetGrip() * 100).ToString("N0");
        // Grip is scaled by 100 for both text and fill. For example, GetGrip 1.2 shows 120 and
        // fills (120 - 1) / 249 ≈ 0.478.
        gripProperty.currentCircle.fillAmount = (carEngine.GetGrip() * 100 - minGripValue) / (maxGripValue - minGripValue);
        gripProperty.badCircle.fillAmount = 0;
        gripProperty.goodCircle.fillAmount = 0;

        //shift time
        shiftProperty.valueText.text = carEngine.GetShiftTime().ToString();
        // Shift time text uses plain ToString with no rounding, unlike the other gauges. For
        // example, 0.2 fills (0.2 - 0.01) / 0.39 ≈ 0.487.
        shiftProperty.currentCircle.fillAmount = (carEngine.GetShiftTime() - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
        shiftProperty.badCircle.fillAmount = 0;
        shiftProperty.goodCircle.fillAmount = 0;
    }

    /// <summary>
    /// Previews an upgrade. val1 is the change for the stat the upgrade type affects; for
    /// Transmission, val2 is a weight change shown alongside the shift-time change. It reads
    /// carEngine without setting it, so one of the setters must run first.
    /// </summary>
    public void SetCarPropsWithUpgrades(UpgradeType _type, float val1, float val2 = 0)
    {
        //power
        powerProperty.valueText.text = Mathf.CeilToInt(carEngine.GetMaxTorque()).ToString("N0");
        // All four gauges are first reset to their plain values, so a preview of a different
        // upgrade type leaves no stale deltas on gauges the branch below does not touch.
        powerProperty.currentCircle.fillAmount = (carEngine.GetMaxTorque() - minPowerValue) / (maxPowerValue - minPowerValue);
        powerProperty.badCircle.fillAmount = 0;
        powerProperty.goodCircle.fillAmount = 0;

        //weight
        weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0");
        weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
        weightProperty.badCircle.fillAmount = 0;
        weightProperty.goodCircle.fillAmount = 0;

        //grip
        gripProperty.valueText.text = Mathf.CeilToInt(carEngine.GetGrip() * 100).ToString("N0");
        gripProperty.currentCircle.fillAmount = (carEngine.GetGrip() * 100 - minGripValue) / (maxGripValue - minGripValue);
        gripProperty.badCircle.fillAmount = 0;
        gripProperty.goodCircle.fillAmount = 0;

        //shift time
        shiftProperty.valueText.text = carEngine.GetShiftTime().ToString();
        shiftProperty.currentCircle.fillAmount = (carEngine.GetShiftTime() - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
        shiftProperty.badCircle.fillAmount = 0;
        shiftProperty.goodCircle.fillAmount = 0;

        // Engine, Turbo and Exhaust all preview on the torque gauge; a type not matched by any
        // branch below leaves every gauge in its plain state.
        if (_type == UpgradeType.Engine || _type == UpgradeType.Turbo || _type == UpgradeType.Exhaust) //for engine show values of torque
        {
            if (val1 > 0)
            {
                // Gain: current stays at the present torque and goodCircle extends to torque +
                // val1. For example, torque 1001 and val1 200 give current 0.5, good (1201 - 1) /
                // 1999 ≈ 0.6, and text 1,001 with +200 in the good color on a new line.
                powerProperty.valueText.text = Mathf.CeilToInt(carEngine.GetMaxTorque()).ToString("N0") + GeneralFunctions.ColoredText("\n+" + val1, goodColorText);
                powerProperty.currentCircle.fillAmount = (carEngine.GetMaxTorque() - minPowerValue) / (maxPowerValue - minPowerValue);
                powerProperty.badCircle.fillAmount = 0;
                powerProperty.goodCircle.fillAmount = (carEngine.GetMaxTorque() + val1 - minPowerValue) / (maxPowerValue - minPowerValue);
            }
            else if (val1 < 0)
            {
                powerProperty.valueText.text = Mathf.CeilToInt(carEngine.GetMaxTorque()).ToString("N0") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(val1), badColorText);
                // Loss: currentCircle drops to the new value and badCircle keeps the old one, so
                // the lost span is the bad part. The text shows the magnitude after a minus sign.
                powerProperty.currentCircle.fillAmount = (carEngine.GetMaxTorque() + val1 - minPowerValue) / (maxPowerValue - minPowerValue);
                powerProperty.badCircle.fillAmount = (carEngine.GetMaxTorque() - minPowerValue) / (maxPowerValue - minPowerValue);
                powerProperty.goodCircle.fillAmount = 0;
            }
            else
            {
                powerProperty.valueText.text = Mathf.CeilToInt(carEngine.GetMaxTorque()).ToString("N0");
                powerProperty.currentCircle.fillAmount = (carEngine.GetMaxTorque() - minPowerValue) / (maxPowerValue - minPowerValue);
                powerProperty.badCircle.fillAmount = 0;
                powerProperty.goodCircle.fillAmount = 0;
            }
        }
        else if (_type == UpgradeType.Body) //for body show carWeight
        {
            // Weight is inverted: an increase is shown in badColorText with badCircle, and a
            // decrease in goodColorText with goodCircle.
            if (val1 > 0)
            {
                weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0") + GeneralFunctions.ColoredText("\n+" + val1, badColorText);
                weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.badCircle.fillAmount = (carEngine.GetWeight() + val1 - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.goodCircle.fillAmount = 0;
            }
            else if (val1 < 0)
            {
                weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(val1), goodColorText);
                weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() + val1 - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.badCircle.fillAmount = 0;
                weightProperty.goodCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
            }
            else
            {
                weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0");
                weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.badCircle.fillAmount = 0;
                weightProperty.goodCircle.fillAmount = 0;
            }
        }
        else if (_type == UpgradeType.Tire) //for tire show grip
        {
            // Tire upgrades preview grip, and val1 is added to the grip value after its scaling by
            // 100.
            if (val1 > 0)
            {
                gripProperty.valueText.text = Mathf.CeilToInt(carEngine.GetGrip() * 100).ToString("N0") + GeneralFunctions.ColoredText("\n+" + val1, goodColorText);
                gripProperty.currentCircle.fillAmount = (carEngine.GetGrip() * 100 - minGripValue) / (maxGripValue - minGripValue);
                gripProperty.badCircle.fillAmount = 0;
                gripProperty.goodCircle.fillAmount = (carEngine.GetGrip() * 100 + val1 - minGripValue) / (maxGripValue - minGripValue);
            }
            else if (val1 < 0)
            {
                gripProperty.valueText.text = Mathf.CeilToInt(carEngine.GetGrip() * 100).ToString("N0") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(val1), badColorText);
                gripProperty.currentCircle.fillAmount = (carEngine.GetGrip() * 100 + val1 - minGripValue) / (maxGripValue - minGripValue);
                gripProperty.badCircle.fillAmount = (carEngine.GetGrip() * 100 - minGripValue) / (maxGripValue - minGripValue);
                gripProperty.goodCircle.fillAmount = 0;
            }
            else
            {
                gripProperty.valueText.text = Mathf.CeilToInt(carEngine.GetGrip() * 100).ToString("N0");
                gripProperty.currentCircle.fillAmount = (carEngine.GetGrip() * 100 - minGripValue) / (maxGripValue - minGripValue);
                gripProperty.badCircle.fillAmount = 0;
                gripProperty.goodCircle.fillAmount = 0;
            }
        }
        else if (_type == UpgradeType.Transmission) //for transmission show weight and shift time
        {
            // The sign of val1 alone picks the branch, and val2 is then shown as a weight change
            // with the same coloring. For example, val1 0.05 and val2 20 show +0.05 shift time and
            // +20 weight, both in the bad color.
            if (val1 > 0)
            {
                weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0") + GeneralFunctions.ColoredText("\n+" + val2, badColorText);
                weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.badCircle.fillAmount = (carEngine.GetWeight() + val2 - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.goodCircle.fillAmount = 0;

                shiftProperty.valueText.text = carEngine.GetShiftTime().ToString() + GeneralFunctions.ColoredText("\n+" + val1, badColorText);
                shiftProperty.currentCircle.fillAmount = (carEngine.GetShiftTime() - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
                shiftProperty.badCircle.fillAmount = (carEngine.GetShiftTime() + val1 - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
                shiftProperty.goodCircle.fillAmount = 0;
            }
            else if (val1 < 0)
            {
                weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(val2), goodColorText);
                weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() + val2 - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.badCircle.fillAmount = 0;
                weightProperty.goodCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);

                shiftProperty.valueText.text = carEngine.GetShiftTime().ToString() + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(val1), goodColorText);
                shiftProperty.currentCircle.fillAmount = (carEngine.GetShiftTime() + val1 - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
                shiftProperty.badCircle.fillAmount = 0;
                shiftProperty.goodCircle.fillAmount = (carEngine.GetShiftTime() - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
            }
            else
            {
                // With val1 zero both gauges stay plain, even if val2 is nonzero.
                weightProperty.valueText.text = Mathf.CeilToInt(carEngine.GetWeight()).ToString("N0");
                weightProperty.currentCircle.fillAmount = (carEngine.GetWeight() - minWeightValue) / (maxWeightValue - minWeightValue);
                weightProperty.badCircle.fillAmount = 0;
                weightProperty.goodCircle.fillAmount = 0;

                shiftProperty.valueText.text = carEngine.GetShiftTime().ToString();
                shiftProperty.currentCircle.fillAmount = (carEngine.GetShiftTime() - minShiftTimeValue) / (maxShiftTimeValue - minShiftTimeValue);
                shiftProperty.badCircle.fillAmount = 0;
                shiftProperty.goodCircle.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Rebuilds carEngine from base properties, then applies the selected car's saved upgrades and
    /// tuning values, so following SetCarPropsWithUpgrades calls preview against the upgraded
    /// stats.
    /// </summary>
    public void RecalculateUpgrades(CarProperties _props)
    {
        // Built fresh on each call, so the upgrades applied below start from _props alone.
        carEngine = new CarEngine(_props);
        carEngine.ApplyUpgrades(GameStatus.GetMyCarUpgrades(GameStatus.SelectedCar), GameStatus.GetTuningValues);
    }

    /// <summary>
    /// Compares two Stats on four timings: times[0], times[1], distanceTimes[0] and
    /// distanceTimes[1] go to the power, weight, grip and shift gauges, each with its own range.
    /// Both arrays need at least two entries.
    /// </summary>
    public void SetDynoValue(Stats originalStats, Stats tuneStats)
    {
        // t = original - tuned, so a positive value means the tuned run is faster. The text always
        // shows the original time with three decimals, followed by the delta.
        float t1 = originalStats.times[0] - tuneStats.times[0];
        // Tuned is slower: badCircle is drawn at original - t1, which equals the tuned time. For
        // example, 6.0 vs 6.5 gives t1 = -0.5, current (6 - 1) / 11 ≈ 0.455, bad (6.5 - 1) / 11 =
        // 0.5, and text +0.500 in the bad color.
        if (t1 < 0)
        {
            powerProperty.valueText.text = (originalStats.times[0]).ToString("F3") + GeneralFunctions.ColoredText("\n+" + Mathf.Abs(t1).ToString("F3"), badColorText);
            powerProperty.currentCircle.fillAmount = (originalStats.times[0] - min0100Value) / (max0100Value - min0100Value);
            powerProperty.badCircle.fillAmount = ((originalStats.times[0] - t1) - min0100Value) / (max0100Value - min0100Value);
            powerProperty.goodCircle.fillAmount = 0;
        }
        else if (t1 > 0)
        {
            // Tuned is faster: currentCircle drops to the tuned time and goodCircle keeps the
            // original. For example, 6.0 vs 5.5 gives current ≈ 0.409, good ≈ 0.455, and text
            // -0.500 in the good color.
            powerProperty.valueText.text = (originalStats.times[0]).ToString("F3") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(t1).ToString("F3"), goodColorText);
            powerProperty.currentCircle.fillAmount = ((originalStats.times[0] - t1) - min0100Value) / (max0100Value - min0100Value);
            powerProperty.badCircle.fillAmount = 0;
            powerProperty.goodCircle.fillAmount = (originalStats.times[0] - min0100Value) / (max0100Value - min0100Value);
        }
        else
        {
            // Reached only on exact float equality; any difference, however small, takes one of
            // the branches above.
            powerProperty.valueText.text = (originalStats.times[0]).ToString("F3");
            powerProperty.currentCircle.fillAmount = (originalStats.times[0] - min0100Value) / (max0100Value - min0100Value);
            powerProperty.badCircle.fillAmount = 0;
            powerProperty.goodCircle.fillAmount = 0;
        }


        // The same three-way comparison for times[1] on the weight gauge, using the
        // min0160Value/max0160Value range.
        float t2 = originalStats.times[1] - tuneStats.times[1];
        if (t2 < 0)
        {
            weightProperty.valueText.text = (originalStats.times[1]).ToString("F3") + GeneralFunctions.ColoredText("\n+" + Mathf.Abs(t2).ToString("F3"), badColorText);
            weightProperty.currentCircle.fillAmount = (originalStats.times[1] - min0160Value) / (max0160Value - min0160Value);
            weightProperty.badCircle.fillAmount = ((originalStats.times[1] - t2) - min0160Value) / (max0160Value - min0160Value);
            weightProperty.goodCircle.fillAmount = 0;
        }
        else if (t2 > 0)
        {
            weightProperty.valueText.text = (originalStats.times[1]).ToString("F3") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(t2).ToString("F3"), goodColorText);
            weightProperty.currentCircle.fillAmount = ((originalStats.times[1] - t2) - min0160Value) / (max0160Value - min0160Value);
            weightProperty.badCircle.fillAmount = 0;
            weightProperty.goodCircle.fillAmount = (originalStats.times[1] - min0160Value) / (max0160Value - min0160Value);
        }
        else
        {
            weightProperty.valueText.text = (originalStats.times[1]).ToString("F3");
            weightProperty.currentCircle.fillAmount = (originalStats.times[1] - min0160Value) / (max0160Value - min0160Value);
            weightProperty.badCircle.fillAmount = 0;
            weightProperty.goodCircle.fillAmount = 0;
        }



        // distanceTimes[0] on the grip gauge, with range min14Value..max14Value.
        float t3 = originalStats.distanceTimes[0] - tuneStats.distanceTimes[0];
        if (t3 < 0)
        {
            gripProperty.valueText.text = (originalStats.distanceTimes[0]).ToString("F3") + GeneralFunctions.ColoredText("\n+" + Mathf.Abs(t3).ToString("F3"), badColorText);
            gripProperty.currentCircle.fillAmount = (originalStats.distanceTimes[0] - min14Value) / (max14Value - min14Value);
            gripProperty.badCircle.fillAmount = ((originalStats.distanceTimes[0] - t3) - min14Value) / (max14Value - min14Value);
            gripProperty.goodCircle.fillAmount = 0;
        }
        else if (t3 > 0)
        {
            gripProperty.valueText.text = (originalStats.distanceTimes[0]).ToString("F3") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(t3).ToString("F3"), goodColorText);
            gripProperty.currentCircle.fillAmount = ((originalStats.distanceTimes[0] - t3) - min14Value) / (max14Value - min14Value);
            gripProperty.badCircle.fillAmount = 0;
            gripProperty.goodCircle.fillAmount = (originalStats.distanceTimes[0] - min14Value) / (max14Value - min14Value);
        }
        else
        {
            gripProperty.valueText.text = (originalStats.distanceTimes[0]).ToString("F3");
            gripProperty.currentCircle.fillAmount = (originalStats.distanceTimes[0] - min14Value) / (max14Value - min14Value);
            gripProperty.badCircle.fillAmount = 0;
            gripProperty.goodCircle.fillAmount = 0;
        }



        // distanceTimes[1] on the shift gauge, with range min12Value..max12Value.
        float t4 = originalStats.distanceTimes[1] - tuneStats.distanceTimes[1];
        if (t4 < 0)
        {
            shiftProperty.valueText.text = (originalStats.distanceTimes[1]).ToString("F3") + GeneralFunctions.ColoredText("\n+" + Mathf.Abs(t4).ToString("F3"), badColorText);
            shiftProperty.currentCircle.fillAmount = (originalStats.distanceTimes[1] - min12Value) / (max12Value - min12Value);
            shiftProperty.badCircle.fillAmount = ((originalStats.distanceTimes[1] - t4) - min12Value) / (max12Value - min12Value);
            shiftProperty.goodCircle.fillAmount = 0;
        }
        else if (t4 > 0)
        {
            shiftProperty.valueText.text = (originalStats.distanceTimes[1]).ToString("F3") + GeneralFunctions.ColoredText("\n-" + Mathf.Abs(t4).ToString("F3"), goodColorText);
            shiftProperty.currentCircle.fillAmount = ((originalStats.distanceTimes[1] - t4) - min12Value) / (max12Value - min12Value);
            shiftProperty.badCircle.fillAmount = 0;
            shiftProperty.goodCircle.fillAmount = (originalStats.distanceTimes[1] - min12Value) / (max12Value - min12Value);
        }
        else
        {
            shiftProperty.valueText.text = (originalStats.distanceTimes[1]).ToString("F3");
            shiftProperty.currentCircle.fillAmount = (originalStats.distanceTimes[1] - min12Value) / (max12Value - min12Value);
            shiftProperty.badCircle.fillAmount = 0;
            shiftProperty.goodCircle.fillAmount = 0;
        }
    }
}
