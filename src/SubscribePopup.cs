/*
 * Offers a one-time coin reward for each of three social channels: YouTube, Instagram and
 * Facebook. For each channel, Start shows the with-prize holder only if GameStatus has not yet
 * recorded that reward category; otherwise it shows the without-prize holder. Each button grants
 * coins only the first time, records the category and saves, then opens the channel page and
 * closes the popup. The page opens whether or not coins were granted.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubscribePopup : GenericPopup
{  
    #region DECLARATIONS    

    [SerializeField] private GameObject subscribeYoutubeWithPrizeHolder;
    [SerializeField] private GameObject subscribeYoutubeWithoutPrizeHolder;
    [SerializeField] private Text titleText;
    [SerializeField] private Text subscribeYoutubeWithPrizeText;
    [SerializeField] private Text subscribeWithoutWithoutPrizeText;
    [SerializeField] private Text youTubePrizeText;
    [SerializeField] private Text subscribeTitle;

    [SerializeField] private GameObject subscribeInstagramWithPrizeHolder;
    [SerializeField] private GameObject subscribeInstagramWithoutPrizeHolder;
    [SerializeField] private Text subscribeInstagramWithPrizeText;
    [SerializeField] private Text subscribeInstagramWithoutPrizeText;
    [SerializeField] private Text instagramPrizeText;
    [SerializeField] private Text followTitle;

    [SerializeField] private GameObject likeFacebookWithPrizeHolder;
    [SerializeField] private GameObject likeFacebookWithoutPrizeHolder;
    [SerializeField] private Text likeFacebookWithPrizeText;
    [SerializeField] private Text likeFacebookWithoutPrizeText;
    [SerializeField] private Text facebookPrizeText;
    [SerializeField] private Text likeFacebookTitle;



    /// <summary>
    /// Coins granted per channel, shown as "+10".
    /// </summary>
    private int prize = 10;

    #endregion  

    #region START UP

    public override void Start()
    {
        base.Start();

        titleText.text = TextLoaderManager.GetText(TextIds.Free.ToString()) + " " + TextLoaderManager.GetText(TextIds.Coins.ToString());
        subscribeYoutubeWithPrizeText.text = TextLoaderManager.GetText(TextIds.Subscribe.ToString());
        subscribeWithoutWithoutPrizeText.text = TextLoaderManager.GetText(TextIds.Subscribe.ToString());
        subscribeTitle.text = TextLoaderManager.GetText(TextIds.Subscribe.ToString()) + " " + TextLoaderManager.GetText(TextIds.On.ToString())+ " YOUTUBE";
        youTubePrizeText.text = "+" + prize.ToString();

        // Exactly one of the two holders is active, chosen by whether the YouTube reward was
        // already given.
        if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.SubscribeYoutube))
        {
            subscribeYoutubeWithPrizeHolder.SetActive(true);
            subscribeYoutubeWithoutPrizeHolder.SetActive(false);
        }
        else
        {
            subscribeYoutubeWithPrizeHolder.SetActive(false);
            subscribeYoutubeWithoutPrizeHolder.SetActive(true);
        }


        subscribeInstagramWithPrizeText.text = TextLoaderManager.GetText(TextIds.Follow.ToString());
        subscribeInstagramWithoutPrizeText.text = TextLoaderManager.GetText(TextIds.Follow.ToString());
        followTitle.text = TextLoaderManager.GetText(TextIds.FollowUs.ToString()) + " " + TextLoaderManager.GetText(TextIds.On.ToString()) + " INSTAGRAM";
        instagramPrizeText.text = "+" + prize.ToString();

        if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.SubscribeInstagram))
        {
            subscribeInstagramWithPrizeHolder.SetActive(true);
            subscribeInstagramWithoutPrizeHolder.SetActive(false);
        }
        else
        {
            subscribeInstagramWithPrizeHolder.SetActive(false);
            subscribeInstagramWithoutPrizeHolder.SetActive(true);
        }


        // The Facebook labels are partly fixed English text, not looked up through
        // TextLoaderManager.
        likeFacebookWithPrizeText.text = "LIKE";
        likeFacebookWithoutPrizeText.text = "LIKE";
        likeFacebookTitle.text = "LIKE" + " " + TextLoaderManager.GetText(TextIds.Us.ToString()) + " " + "ON FACEBOOK";
        facebookPrizeText.text = "+" + prize.ToString();

        if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.LikeFacebook))
        {
            likeFacebookWithPrizeHolder.SetActive(true);
            likeFacebookWithoutPrizeHolder.SetActive(false);
        }
        else
        {
            likeFacebookWithPrizeHolder.SetActive(false);
            likeFacebookWithoutPrizeHolder.SetActive(true);
        }
    }

    #endregion 

    #region INPUTS

    public override void PerformClickActionsPopup(GameObject button)
    {
        base.PerformClickActionsPopup(button);
        
        if (button.name == "CloseButton")
            ClosePopup();

        if (button.name == "SubscribeYoutubeButton")
        {
            // The category is recorded and saved together with the coins. On a second press the
            // guard fails and no coins are added.
            if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.SubscribeYoutube))
            {
                GameStatus.TotalCoins += prize;
                GameStatus.AddFreeCoinsCategory(FreeCoinsCategory.SubscribeYoutube);
                GameStatus.SaveGameStatus();
            }

            //Open Youtube
            Application.OpenURL("http://www.youtube.com/samplestudio");
            ClosePopup();
        }

        if (button.name == "FollowUsInstagramButton")
        {
            // Same one-time grant as the YouTube button, for the Instagram category.
            if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.SubscribeInstagram))
            {
                GameStatus.TotalCoins += prize;
                GameStatus.AddFreeCoinsCategory(FreeCoinsCategory.SubscribeInstagram);
                GameStatus.SaveGameStatus();
            }

            //Open Instagram
            Application.OpenURL("https://www.instagram.com/samplestudio/");
            ClosePopup();
        }

        if (button.name == "LikeOnFacebookButton")
        {
            // Same one-time grant, for the Facebook category.
            if (!GameStatus.FreeCoinsWasGived(FreeCoinsCategory.LikeFacebook))
            {
                GameStatus.TotalCoins += prize;
                GameStatus.AddFreeCoinsCategory(FreeCoinsCategory.LikeFacebook);
                GameStatus.SaveGameStatus();
            }

            //Open Facebook
            Application.OpenURL("https://www.facebook.com/SampleStudio/");
            ClosePopup();
        }
    }

    #endregion
}
