/*
 * Drives the tachometer, speed and gear display. InitializeSpeedometer must run first: it builds
 * the dial marks and sets the RPM-to-angle and RPM-to-fill scales that the later calls use. Each
 * update, SetNeedle moves the needle and follow bar, and SetOptimumRPM places the shift-window
 * bands, swaps the background and colors the speed text. RaceStart enables the background swaps
 * and shows the unit. StopRunning freezes the needle, speed and shift updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speedometer : MonoBehaviour {

    private GameStatusTracker gameStatus;

    public GameObject line;
    public GameObject smallLine;
    public Transform needle;
    public Text speedText;
    public Text speedMetricText;
    public Image black;
    public Image blue;
    public Image green;
    public Image red;
    public Image follow;
    public Sprite blackBg;
    public Sprite greenBg;
    public Sprite blueBg;
    public Text gearNumberText;

	private int nrOfSmallLines = 4;
	/// <summary>
	/// The dial sweeps from -90 to -270 degrees, so higher RPM means a more negative z rotation.
	/// </summary>
	private float minRotation = -90;
	private float maxRotation = -270;
	private float degreesPerRPM;
	private float maxFillAmount = 1;
	private float fillPerRPM;
	private int maxRPM;
	private bool inShiftWindow = false;
	/// <summary>
	/// Indexed by tier row and gear: the width in RPM of the shift window that ends at the shift
	/// point.
	/// </summary>
	private int[,] shiftWindow;

	public Color32 earlyColor;
	public Color32 goodColor;
	public Color32 perfectColor;
	public Color32 lateColor;
    private bool finishWasReached;
    private bool raceStart = false;
    private float oldAngle = 0;
	private float engineRPM;

	/// <summary>
	/// Indexed by gear number: 1 gives "1st", 2 gives "2nd", and 0 gives just "0". Gears above 10
	/// are outside the array.
	/// </summary>
	private string[] gearSuffix = {"", "st","nd","rd","th","th","th","th","th","th","th"};

    public GameStatusTracker GameStatus {
        get {
            if (gameStatus == null) {
                gameStatus = Singleton<GameManager>.Instance.GameStatus;
            }

            return gameStatus;
        }
    }

    public void InitializeSpeedometer(int nrOfLines, int maxRPM, int[,] shiftWindow){
		this.shiftWindow = shiftWindow;
		// Each major line stands for 1000 RPM. With 8 lines, the scale is -180 / 8000 = -0.0225
		// degrees per RPM, and fillPerRPM is 1 / 8000.
		degreesPerRPM = (maxRotation - minRotation) / (nrOfLines * 1000);
		fillPerRPM = maxFillAmount / (nrOfLines * 1000);
		float partition = (maxRotation - minRotation) / nrOfLines;
		this.maxRPM = maxRPM;

		// The loop runs nrOfLines + 1 times so both ends of the dial get a labelled mark. With 8
		// lines, the partition is -22.5 degrees and labels 0 to 8 sit at -90, -112.5 and so on
		// down to -270.
		for (int i = 0; i <= nrOfLines; i++) {

			GameObject newLine = Instantiate (line);
			newLine.transform.SetParent (line.transform.parent,false);
			newLine.SetActive (true);
			Text txt = newLine.transform.GetChild (0).GetChild (0).GetComponent<Text>();
			txt.text = i.ToString();

			float angleRotation = minRotation + i * partition;
			newLine.transform.localEulerAngles = new Vector3 (0,0, angleRotation);
			// The label is counter-rotated so its text stays upright on the tilted mark.
			txt.transform.localEulerAngles = new Vector3 (0,0, -angleRotation);

			if (i < nrOfLines) {
				// The gap between major marks is split into nrOfSmallLines + 1 steps. With a -22.5
				// degree gap that is -4.5 degrees per step, so the four small marks sit 4.5, 9,
				// 13.5 and 18 degrees past the major mark.
				float smallLineRotation = (minRotation + (i + 1) * partition - angleRotation) / (nrOfSmallLines + 1);
				// nrOfSmallLines small lines fill each gap, evenly spaced between the major lines.
				for (int j = 0; j < nrOfSmallLines; j++) {
					GameObject smallLine = Instantiate (this.smallLine);
					smallLine.transform.SetParent (this.smallLine.transform.parent,false);
					smallLine.SetActive (true);
					smallLine.transform.localEulerAngles = new Vector3 (0,0, angleRotation + (j + 1) * smallLineRotation);
				}
			}

		}
        // The unit label stays empty until RaceStart.
        speedMetricText.text = string.Empty;
    }

	public void SetNeedle(float RPM){
        if (finishWasReached) {
            return;
        }

		engineRPM = RPM;

		// With 8 lines, 4000 RPM maps to -90 + 4000 * -0.0225 = -180 degrees, the middle of the
		// dial.
		float angle = minRotation + RPM * degreesPerRPM;

		// Each call moves the needle 10 * deltaTime of the way from its last angle, smoothing
		// jumps. Mathf.Lerp clamps this fraction to 1 on long frames.
		angle = Mathf.Lerp (oldAngle , angle , 10 * Time.deltaTime);

		// Normalizes the smoothed angle back to 0..1, so -180 gives a half-filled follow bar.
		follow.fillAmount = (angle - minRotation) / (maxRotation - minRotation);

		needle.transform.localEulerAngles = new Vector3 (0 , 0 , angle);

		oldAngle = angle;

	}

	public void SetSpeed(int speed, int gear, int RPM){
        if (finishWasReached) {
            return;
        }

		speedText.text = speed.ToString();
	}

	private void ColorSpeedText(int gear, int shiftRPM){
        
        // Before the accelerator tutorial is seen, row 0 is used. After that, the current tier is
        // used, clamped to the last row of shiftWindow.
        int tierRow = 0;

        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup)) {
            tierRow = GameStatus.CurrentTier;

            if (tierRow >= shiftWindow.GetLength(0)) {
                tierRow = shiftWindow.GetLength(0) - 1;
            }
        }

        // With a shift RPM of 6000 and a window of 1000: 6200 is late, 4800 is early, 5200 is
        // good, and 5500 up to 6000 is perfect.
        if (engineRPM > shiftRPM) {
			speedText.color = lateColor;
            InGameInterface.TriggerChangePadelColorEvent(ShiftPerformance.Late);
		} else if (engineRPM < shiftRPM - shiftWindow[tierRow, gear]) {
			speedText.color = earlyColor;
            InGameInterface.TriggerChangePadelColorEvent(ShiftPerformance.Early);
		} else if (engineRPM >= shiftRPM - shiftWindow[tierRow, gear] && engineRPM < shiftRPM - shiftWindow[tierRow, gear] / 2) {
			speedText.color = goodColor;
            InGameInterface.TriggerChangePadelColorEvent(ShiftPerformance.Good);
		} else {
            LevelManager.timeToStartRace += Time.deltaTime;
            speedText.color = perfectColor;
            InGameInterface.TriggerChangePadelColorEvent(ShiftPerformance.Perfect);
        }
	}

	public void SetOptimumRPM(int gear, int shiftRPM){

        int tierRow = 0;

        if (GameStatus.TutorialWasSeen(TutorialTypes.TutorialAccPedalPopup)) {
            tierRow = GameStatus.CurrentTier;

            if (tierRow >= shiftWindow.GetLength(0)) {
                tierRow = shiftWindow.GetLength(0) - 1;
            }
        }

        if (finishWasReached) {
            return;
        }

		// The window is open on both ends. With 6000 and 1000, only 5001 to 5999 count as
		// in-window; good marks the lower half, up to 5500. Integer division halves odd widths
		// downward.
		if(engineRPM > shiftRPM - shiftWindow[tierRow, gear] && engineRPM < shiftRPM){
			inShiftWindow = true;
			if (engineRPM > shiftRPM - shiftWindow[tierRow, gear] / 2) {
				good = false;
			} else {

				good = true;
			}
		} else {
			inShiftWindow = false;
		}

		// Each band's fill is 1 minus its starting RPM times fillPerRPM. With 6000, a window of
		// 1000 and 8 lines, blue is 1 - 5000/8000 = 0.375, green is 0.3125 and red is 0.25.
		if (shiftRPM != 0) {
			blue.fillAmount = 1 - (shiftRPM - shiftWindow[tierRow, gear])* fillPerRPM;
			green.fillAmount = 1 - (shiftRPM - shiftWindow[tierRow, gear] / 2) * fillPerRPM;
			red.fillAmount = 1 - shiftRPM * fillPerRPM;
		} else {
			// A shift RPM of 0 means there is no shift point. Red then starts at maxRPM, the other
			// bands are hidden, and the text coloring below compares against maxRPM.
			shiftRPM = maxRPM;
			red.fillAmount = 1 - shiftRPM * fillPerRPM;
			green.fillAmount = 0;
			blue.fillAmount = 0;
		}

		ChangeTexture ();
		ColorSpeedText (gear, shiftRPM);
	}

	private void ChangeTexture(){
        // Background swaps wait until RaceStart so the pre-race dial keeps its default sprite.
        if (!raceStart) {
            return;
        }

		if(inShiftWindow){

			if(good){
				// Assigning only when the sprite differs avoids marking the Image dirty every
				// frame.
				if(black.sprite != blueBg){
					black.sprite = blueBg;
				}
			}else{

				if(black.sprite != greenBg){
					black.sprite = greenBg;
				}
			}

		}else{
			if(black.sprite != blackBg){
				black.sprite = blackBg;
			}
		}
	}

	private bool good = false;

	public void SetNumberOfGear(int value){
		gearNumberText.text = value.ToString() + gearSuffix[value];
	}

    /// <summary>
    /// Once this is set, SetNeedle, SetSpeed and SetOptimumRPM return early and the display
    /// freezes.
    /// </summary>
    internal void StopRunning() {
        finishWasReached = true;
    }

    public void RaceStart() {
        raceStart = true;
        // Any setting other than Imperial is labelled KMH.
        if (GameStatus.Settings.metric == Metrics.Imperial) {
            speedMetricText.text = "MPH";
        } else {
            speedMetricText.text = "KMH";
        }
    }
}
