/*
 * Renders one day's slot in a daily reward list. Initialize fills the day label, prize icon and
 * amount, then compares the day number with the claimed-day count and reward status from the
 * shared game status. That comparison picks the slot's look, its claim caption and whether its
 * Button can be pressed. The time label starts empty and is filled later through SetTimeText.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardProperties : MonoBehaviour {

    /// <summary>
    /// Cached on the first read of GameStatus so the singleton lookup runs only once.
    /// </summary>
    private GameStatusTracker gameStatus;
    protected GameStatusTracker GameStatus {
        get {
            if (gameStatus == null) {
                gameStatus = Singleton<GameManager>.Instance.GameStatus;
            }

            return gameStatus;
        }
    }

    [SerializeField] private Image prizeImage;
    [SerializeField] private Text prizeValueText;
    [SerializeField] private Text dayText;
    [SerializeField] private Text timeText;
    [SerializeField] private Text claimText;
    [SerializeField] private Image claimImage;
    [SerializeField] private Image bgImage;

    [SerializeField] private PrizeSprites[] prizeSprites;
    [SerializeField] private BgSprites[] bgSprites;

    private SlotState state;

    public void Initialize(DailyRewardProprty _prop, int _dayNumber) {
        // The day caption is the localized word for the Day text id, a space and the number.
        dayText.text = TextLoaderManager.GetText(TextIds.Day.ToString()) + " " + _dayNumber;
        // First throws if no PrizeSprites entry has this prize type, so the inspector array needs
        // an entry for every type used.
        prizeImage.sprite = prizeSprites.First(cond => cond.type == _prop.type).sprite;

        // Dollars and Coins show the amount with group separators (25000 becomes "25,000" under an
        // English culture); other prizes show a count such as "x3".
        if (_prop.type == PrizeType.Dollars || _prop.type == PrizeType.Coins) {
            prizeValueText.text = _prop.value.ToString("N0");
        } else {
            prizeValueText.text = "x" + _prop.value;
        }

        timeText.text = string.Empty;

        // With DailyRewardClaimed at 3, days 1 to 3 take this claimed branch, day 4 takes the next
        // branch and day 5 onward falls to the last branch.
        if (_dayNumber <= GameStatus.DailyRewardClaimed) {
            gameObject.GetComponent<Button>().interactable = false;
            // Claimed days reuse the sprites of the Available entry, but their button is disabled
            // and the caption reads Claimed.
            bgImage.sprite = bgSprites.First(cond => cond.state == SlotState.Available).bgSprite;
            claimImage.sprite = bgSprites.First(cond => cond.state == SlotState.Available).claimSprite;
            claimText.text = TextLoaderManager.GetText(TextIds.Claimed.ToString());
        } else if (_dayNumber == GameStatus.DailyRewardClaimed + 1) {

            // Only the day right after the last claimed one reacts to the reward status:
            // InProgress shows it locked, and ReadyToOpen enables the button. Any other status
            // leaves the button and sprites as they were.
            if (GameStatus.DailyRewardStatus == SlotState.InProgress) {
                gameObject.GetComponent<Button>().interactable = false;
                bgImage.sprite = bgSprites.First(cond => cond.state == SlotState.InProgress).bgSprite;
                claimImage.sprite = bgSprites.First(cond => cond.state == SlotState.InProgress).claimSprite;
                claimText.text = TextLoaderManager.GetText(TextIds.Claim.ToString());
            } else if (GameStatus.DailyRewardStatus == SlotState.ReadyToOpen) {
                gameObject.GetComponent<Button>().interactable = true;
                bgImage.sprite = bgSprites.First(cond => cond.state == SlotState.ReadyToOpen).bgSprite;
                claimImage.sprite = bgSprites.First(cond => cond.state == SlotState.ReadyToOpen).claimSprite;
                claimText.text = TextLoaderManager.GetText(TextIds.Claim.ToString());
            }
        } else {
            gameObject.GetComponent<Button>().interactable = false;
            // Future days use the Empty sprites. Every state looked up here needs a matching
            // BgSprites entry, or First throws.
            bgImage.sprite = bgSprites.First(cond => cond.state == SlotState.Empty).bgSprite;
            claimImage.sprite = bgSprites.First(cond => cond.state == SlotState.Empty).claimSprite;
            claimText.text = TextLoaderManager.GetText(TextIds.Claim.ToString());

        }
    }

    public void SetTimeText(string _time) {
        timeText.text = _time;
    }

    public void SetState(SlotState _state) {
        state = _state;
    }

    [System.Serializable]
    public struct BgSprites {
        public SlotState state;
        public Sprite bgSprite;
        public Sprite claimSprite;
    }

    [System.Serializable]
    public struct PrizeSprites {
        public PrizeType type;
        public Sprite sprite;
    }

}
