using UnityEngine;

/// <summary>
/// Sends race times to the platform's leaderboards and opens their screen, through the same sign-in
/// as AchievementsManager.
/// </summary>
public class LeaderboardManager : MonoBehaviour {

    /// <summary>
    /// Does nothing while the player is not signed in.
    /// </summary>
    public void SubmitScore(long score, string leaderboardId) {
        if (Social.localUser.authenticated) {
            Social.ReportScore(score, leaderboardId, (bool success) => {
                Debug.Log("SCORE REPORTED " + success);
            });
        }
    }

    public void ShowLeaderboard() {
        if (Social.localUser.authenticated) {
            Social.ShowLeaderboardUI();
        }
        else
        {
            // As with achievements, the player must ask again once signed in.
            Social.localUser.Authenticate((bool success) => { });
        }
    }
}
