/*
 * Shows the best quarter-mile and half-mile times saved in GameStatus, and routes buttons to the
 * leaderboard, the achievements and the cloud popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPopup : GenericPopup
{
    #region DECLARATIONS    

    [SerializeField] private Text titleText;
    [SerializeField] private Text best14Text;
    [SerializeField] private Text best14ValueText;
    [SerializeField] private Text best12Text;
    [SerializeField] private Text best12ValueText;

    #endregion

    #region START UP

    public override void Start()
    {
        base.Start();

        titleText.text = TextLoaderManager.GetText(TextIds.Stats.ToString());

        best14Text.text = TextLoaderManager.GetText(TextIds.Best.ToString()) + " 1/4 Mile";
        best12Text.text = TextLoaderManager.GetText(TextIds.Best.ToString()) + " 1/2 Mile";

        // F3 rounds to three decimals, so 12.3456 shows as "12.346 s".
        best14ValueText.text = GameStatus.TimeRecord14Mile.ToString("F3") + " s";
        best12ValueText.text = GameStatus.TimeRecord12Mile.ToString("F3") + " s";
    }

    #endregion

    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        if (button.name == "CloseButton")
            ClosePopup();

        if (button.name == "LeaderboardsButton")
            Singleton<GameManager>.Instance.LeaderboardManager.ShowLeaderboard();

        if (button.name == "AchievementsButton")
            Singleton<GameManager>.Instance.AchievementsManager.ShowAchievements();

        if (button.name == "CloudButton")
            AssetsLoader.Load(PopupNames.CloudPopup.ToString());
    }

    #endregion
}
