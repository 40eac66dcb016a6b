/*
 * Wraps the Facebook Unity SDK for the game: initialisation, a login that asks for read and then
 * publish permissions, link sharing, reading the player's name and friends, a score query and App
 * Event logging. Each public request stores its completion callback in a field. When logged in, it
 * calls FB.API or FB.ShareLink directly. Otherwise it first calls CallFBLogin with a success
 * callback that re-issues the request using the stored callback. SDK callbacks parse the JSON with
 * MiniJSON and return FbUser objects, while progress and errors are appended to the static
 * logMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine.Events;

public class FbFunctions : MonoBehaviour, ICustomFacebook
{
    /// <summary>
    /// Shared by every instance and only ever appended to in this class; nothing here clears it.
    /// </summary>
    public static string logMessage = string.Empty;
    private static bool showLogIn = true;
    List<FbUser> userFriends;
    FbUser userInfo = new FbUser();
    int scoreToSubmit;
    List<string> readPermisions = new List<string> { "email,public_profile,user_friends" };
    List<string> publishPermisions = new List<string> { "publish_actions" };
    bool fbIsInit;
    /// <summary>
    /// Lets LoginResult ask for publish permission at most once, since nothing here sets it back to
    /// true.
    /// </summary>
    bool requestPublish = true;
    int currentFriend;

    /// <summary>
    /// Each field holds only the latest caller's callback, so a second request of the same kind
    /// made before the first completes replaces the first one's callback.
    /// </summary>
    UnityEngine.Events.UnityAction CompleteMethodLogin;
    UnityEngine.Events.UnityAction CompleteMethodLoginFailed;
    UnityEngine.Events.UnityAction CompleteMethodShare;
    UnityEngine.Events.UnityAction<FbUser> CompleteMethodUserInfo;
    UnityEngine.Events.UnityAction<List<FbUser>> CompleteMethodUserFriendsInfo;
    UnityEngine.Events.UnityAction<bool, string> CompleteMethodSubmitScore;

    #region Errors

    /// <summary>
    /// Appends a fixed marker to logMessage, not the message itself, then forwards the message to
    /// FbEvents.errorMessage; callers that want the text logged append it themselves.
    /// </summary>
    private void ErrorOccured(string message)
    {
        FbFunctions.logMessage += ("\nLogin Error-> Remove events\n");
        FbEvents.errorMessage(message);
    }
    #endregion

    #region Facebook Init Functionality
    /// <summary>
    /// Ensures the Facebook SDK is loaded and calls the FB.ActivateApp method to record user activity. If the 
    /// Facebook SDK isn't loaded, it will use FB.Init to load it first.
    /// </summary>
    public void ActivateApp()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }
    }
    /// <summary>
    /// Only this init path ends in OnInitComplete, the one place fbIsInit becomes true;
    /// CallFBLogin's own FB.Init leaves it false, and it is used only in log text.
    /// </summary>
    public void CallFBInit()
    {
        FbFunctions.logMessage += "\nFB.Init started";
        FB.Init(this.OnInitComplete);
        print("AM APELAT FACEBOOK INIT");
    }

    private void OnInitComplete()
    {
        fbIsInit = true;
        FbFunctions.logMessage += ("\nFB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        print("INIT COMPLETTTTTTTTTTTTTT");
    }



    /// <summary>
    /// Passed to FB.Init by CallFBLogin as the handler for the game being hidden or shown; it only
    /// logs the flag.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);        
    }
    #endregion


    #region Facebook Login
    /// <summary>
    /// Stores both callbacks first, because the parameterless overload that FB.Init calls back
    /// reads them from the fields. If the SDK is not initialised, it runs FB.Init and re-enters
    /// through that overload. If logged out, it asks for read permissions with LoginResult as
    /// handler. If already logged in, it calls the success callback at once.
    /// </summary>
    public void CallFBLogin(UnityAction CompleteMethod, UnityAction CompleteMethodFailed)
    {
        print("ACUM VREAU SA MA LOGHEZ      " + fbIsInit);
        this.CompleteMethodLogin = CompleteMethod;
        this.CompleteMethodLoginFailed = CompleteMethodFailed;

        if (!FB.IsInitialized)
        {
            FbFunctions.logMessage += ("\nCall fb Init");
            FB.Init(CallFBLogin, this.OnHideUnity);

        }
        else
            if (!FB.IsLoggedIn)
        {
            print("LOGARE      ");
            FbFunctions.logMessage += "\ninit: " + fbIsInit + " login: " + FB.IsLoggedIn;
            FB.LogInWithReadPermissions(this.readPermisions, LoginResult);
        }
        else
        {
            FbFunctions.logMessage += ("\nAlready logged in");
            if(CompleteMethodLogin!=null)
                CompleteMethodLogin();
        }
    }

    /// <summary>
    /// Used as a no-argument callback, such as by FB.Init, to re-run the login with the stored
    /// callbacks.
    /// </summary>
    public void CallFBLogin()
    {
        CallFBLogin(this.CompleteMethodLogin, this.CompleteMethodLoginFailed);
    }

    private void LoginResult(IResult result)
    {
        // Order matters: a null result is tested before its Error or Cancelled fields are read.
        // This first test takes only a clean result with no raw data; one carrying data goes on
        // to the branch below that checks the permissions.
        if (result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && string.IsNullOrEmpty(result.RawResult))
        {
            if(CompleteMethodLogin!=null)
                CompleteMethodLogin();
        }
        else
            if (result == null)
        {
            ErrorOccured("Login Error: Null Result");
            if(CompleteMethodLoginFailed!=null)
            CompleteMethodLoginFailed();
        }
        else
            if (!string.IsNullOrEmpty(result.Error))
        {
            ErrorOccured("Login Error:" + result.Error);
            FbFunctions.logMessage += "\nLogin Error:" + result.Error;
            if(CompleteMethodLoginFailed!=null)
            CompleteMethodLoginFailed();
        }
        else
            if (result.Cancelled)
        {
            // Error is empty on this path, so the raw response is logged instead.
            ErrorOccured("Login Error:" + result.RawResult);
            FbFunctions.logMessage += "\nLogin Error:" + result.RawResult;
            if(CompleteMethodLoginFailed!=null)
            CompleteMethodLoginFailed();
        }
        else
            if (!string.IsNullOrEmpty(result.RawResult))
        {
            // Raw data means the login went through; the current token's permissions are scanned
            // for publish_actions before success is reported.
            bool hasPermission = false;
            foreach (string perm in AccessToken.CurrentAccessToken.Permissions)
            {
                if (perm == "publish_actions")
                {
                    hasPermission = true;
                }
            }

            // A missing permission triggers a second login for it, with this same method as
            // handler, so that call reports the outcome. On its return, raw data reaches the else
            // branch because requestPublish is now false, and success is reported whether or not
            // the permission was granted; a cancel reports failure.
            if (!hasPermission && requestPublish)
            {
                requestPublish = false;
                FB.LogInWithPublishPermissions(this.publishPermisions, LoginResult);
            }
            else
            {
                if(CompleteMethodLogin!=null)
                CompleteMethodLogin();
            }

            FbFunctions.logMessage += ("\nLoginComplete");
        }
        else
        {
            if(CompleteMethodLoginFailed!=null)
            CompleteMethodLoginFailed();
            ErrorOccured("Login Error: Empty Response");
            FbFunctions.logMessage += ("\nLogin Error: Empty Response");
        }
    }


    #endregion

    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }


    #region FBFeed
    /// <summary>
    /// Shares a fixed link, title, description and image when logged in. The on-demand login passes
    /// null as the failure callback, so a failed login ends with only LoginResult's own reporting.
    /// It also replaces any login callbacks stored by an earlier caller.
    /// </summary>
    public void ShareOnFacebook(UnityEngine.Events.UnityAction CompleteMethod)
    {
        this.CompleteMethodShare = CompleteMethod;
        if (FB.IsLoggedIn)
        {
            FB.ShareLink(new System.Uri("https://play.google.com/store/apps/details?id=com.selvonex.dragsim2018"),
                      "Drag Sim 2018",
                      "Drag Sim 2018 DESCRIPTION",
                      new System.Uri("http://images.example/mobile-games/game-200x200.png"),
                      this.CallbackFBFeed);
        }
        else
        {
            FbFunctions.logMessage += ("\nFb Feed-> not logged in");
            // Logs in first; the share is retried with the stored CompleteMethodShare once login
            // succeeds.
            CallFBLogin(() => ShareOnFacebook(this.CompleteMethodShare), null);
        }
    }

    protected void CallbackFBFeed(IResult result)
    {
        // result is dereferenced without a null check. A cancelled share counts as a failure. On
        // success, CompleteMethodShare is called without a null check, so ShareOnFacebook must
        // always be given a non-null callback.
        if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
        {
            // When the share was only cancelled and Error is empty, just the heading is appended.
            FbFunctions.logMessage += "\nFb Feed Error:\n" + result.Error;
        }
        else
        {
            FbFunctions.logMessage += ("\nFb Feed Success Response:\n");
            CompleteMethodShare();
        }
    }
    #endregion

    #region Personal Info
    /// <summary>
    /// Asks the Graph API for the user's name. When logged out, it logs in first with the
    /// parameterless GetUserInfo as the success callback, so the request reruns with the stored
    /// CompleteMethodUserInfo.
    /// </summary>
    public void GetUserInfo(UnityEngine.Events.UnityAction<FbUser> CompleteMethod)
    {
        this.CompleteMethodUserInfo = CompleteMethod;
        if (FB.IsLoggedIn)
        {

            FbFunctions.logMessage += ("\n Get User Info");
            string facebookEntryPoint = "me?fields=name";
            FB.API(facebookEntryPoint, HttpMethod.GET, this.UserInfoLoaded);
        }
        else
        {
            FbFunctions.logMessage += ("\nGet User Info-> not logged in");
            CallFBLogin(this.GetUserInfo, this.FailGetUserInfo);
        }
    }

    /// <summary>
    /// Login-failure callback for the user-info request; it does nothing, so the request ends apart
    /// from LoginResult's logging.
    /// </summary>
    void FailGetUserInfo()
    {

    }

    void GetUserInfo()
    {
        GetUserInfo(this.CompleteMethodUserInfo);
    }

    /// <summary>
    /// On error the result is only logged and forwarded; CompleteMethodUserInfo is not called.
    /// </summary>
    void UserInfoLoaded(IResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            FbFunctions.logMessage += "Error User Info Response:\n" + result.Error;
            ErrorOccured("Error User Info Response:\n" + result.Error);
        }
        else
        {
            FbFunctions.logMessage += "Success User Info Response:\n";
            FbFunctions.logMessage += "\n" + result.RawResult;
            // The as-cast gives null if the JSON is not an object, and the indexers below throw
            // KeyNotFoundException if name or id is absent.
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            // Fills the shared userInfo and hands it to the caller's CompleteMethodUserInfo.
            userInfo.name = dict["name"].ToString();
            userInfo.id = dict["id"].ToString();
            // userInfo is one shared instance, so every call hands back the same object with its
            // fields overwritten.
            if (CompleteMethodUserInfo != null)
                CompleteMethodUserInfo(userInfo);
        }
    }
    private delegate void LoadPictureCallback(Texture texture, string id);

    /// <summary>
    /// Stores the texture on userInfo and then requests scores; a null texture returns early and
    /// skips the score request. The as-cast leaves userInfo.texture null if the texture is not a
    /// Texture2D.
    /// </summary>
    private void MyPictureCallback(Texture texture, string id)
    {
        FbFunctions.logMessage += "\nMy Picture Callback ";
        if (texture == null)
        {
            FbFunctions.logMessage += "\nTexture was null";
            return;
        }
        userInfo.texture = texture as Texture2D;
        FbFunctions.logMessage += "TEXTURA: " + userInfo.texture;

        LoadUserScore();
    }

    private void LoadPicture(string id, string url, LoadPictureCallback callback)
    {
        FB.API(url, HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                return;
            }
        }, null);
    }

    /// <summary>
    /// Must be run with StartCoroutine: it yields until the WWW download at url finishes, then
    /// passes its texture and the given id to callback.
    /// </summary>
    IEnumerator LoadPictureEnumerator(string id, string url, LoadPictureCallback callback)
    {
        FbFunctions.logMessage += "\n LoadPictureEnumerator";

        WWW www = new WWW( url);
        yield return www;
        FbFunctions.logMessage += "\n texture loaded " + www.texture;
        callback(www.texture, id);
    }
    #endregion

    #region Facebook Scores
    /// <summary>
    /// Builds the scores path from the app id, e.g. AppId 123 gives /123/scores; when logged out it
    /// logs in first and reruns itself on success.
    /// </summary>
    public void LoadUserScore()
    {
        if (FB.IsLoggedIn)
        {
            FbFunctions.logMessage += "\nLoad Facebook Scores";
            string query = "/" + FB.AppId + "/scores";
            FB.API(query, HttpMethod.GET, this.UserScoreLoaded);
        }
        else
        {
            FbFunctions.logMessage += "\nLoad Facebook Scores -> not logged in";
            CallFBLogin(this.LoadUserScore, this.FailLoadUserScore);
        }
    }

    /// <summary>
    /// Empty login-failure callback for the score request, like FailGetUserInfo.
    /// </summary>
    void FailLoadUserScore()
    {

    }

    void UserScoreLoaded(IResult result)
    {
        Debug.Log("CALLBACK User SCORE" + result.Error);
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("EROARE");
            ErrorOccured("\nError Callback Score Response:\n" + result.Error);
        }
        else
        {

        }
    }


    #endregion



    #region Facebook Events

    /// <summary>
    /// Logs 5.0 as the value with fb_max_rating_value 5, so every call reports the top rating of a
    /// 5-point scale.
    /// </summary>
    public void LogRatedEvent()
    {
        Dictionary<string, object> dictionaryAppEvents = new Dictionary<string, object>();
        dictionaryAppEvents["fb_max_rating_value"] = 5;

        FB.LogAppEvent(AppEventName.Rated, 5.0f, dictionaryAppEvents);
    }

    /// <summary>
    /// levelNumber becomes the event's value to sum and levelName goes in the fb_level parameter.
    /// </summary>
    public void LogAchievedLevelEvent(float levelNumber, string levelName)
    {
        Dictionary<string, object> dictionaryAppEvents = new Dictionary<string, object>();
        dictionaryAppEvents["fb_level"] = levelName;

        FB.LogAppEvent(AppEventName.AchievedLevel, levelNumber, dictionaryAppEvents);
    }

    /// <summary>
    /// Logs priceAmount in priceCurrency, with the package name under the packagename key.
    /// </summary>
    public void LogPurchase(string packageName, float priceAmount, string priceCurrency)
    {
        Dictionary<string, object> dictionaryAppEvents = new Dictionary<string, object>();
        dictionaryAppEvents["packagename"] = packageName;
        FB.LogPurchase(priceAmount, priceCurrency,dictionaryAppEvents);
        
    }

    /// <summary>
    /// These Reward events are custom App Event names logged with no value or parameters.
    /// </summary>
    public void LogRewardLevelCompleteEvent()
    {

        FB.LogAppEvent("RewardLevelComplete");
    }

    public void LogRewardCreditsEvent()
    {

        FB.LogAppEvent("RewardCredits");
    }

    public void LogRewardCoinsEvent()
    {

        FB.LogAppEvent("RewardCoins");
    }

    public void LogRewardFuelEvent()
    {

        FB.LogAppEvent("RewardFuel");
    }

    public void LogRewardLevelFailedEvent()
    {

        FB.LogAppEvent("RewardLevelFailed");
    }

    /// <summary>
    /// Logs a value of 1 per call, so summing the event's value counts purchases.
    /// </summary>
    public void LogPurchaseSuccessEvent(string packName)
    {
        Dictionary<string, object> dictionaryAppEvents = new Dictionary<string, object>();
        dictionaryAppEvents["PackName"] = packName;

        FB.LogAppEvent("PurchaseSuccess", 1f, dictionaryAppEvents);
    }
    #endregion

    #region Read Friends
    /// <summary>
    /// Starts the friend list afresh so entries from an earlier call are not mixed into this one.
    /// </summary>
    public void ReadFriendsInfo(UnityEngine.Events.UnityAction<List<FbUser>> CompleteMethod)
    {
        CompleteMethodUserFriendsInfo = CompleteMethod;
        userFriends = new List<FbUser>();
        currentFriend = 0;
        GetFriendsInfo();
    }

    /// <summary>
    /// When logged out it logs in with this method as the success callback, so the retry keeps the
    /// list ReadFriendsInfo reset.
    /// </summary>
    void GetFriendsInfo()
    {
        if (FB.IsLoggedIn)
        {
            FbFunctions.logMessage += ("\nGet Friends Info");
            string query = "me/friends?fields=name,id";
            FB.API(query, HttpMethod.GET, this.FriendsInfoLoaded);
        }
        else
        {
            FbFunctions.logMessage += ("\nGet Friends Info-> not logged in");
            CallFBLogin(this.GetFriendsInfo, this.FailGetFriendsInfo);
        }
    }

    /// <summary>
    /// Empty login-failure callback for the friends request.
    /// </summary>
    void FailGetFriendsInfo()
    {

    }

    /// <summary>
    /// On error the result is only logged and forwarded; CompleteMethodUserFriendsInfo is not
    /// called.
    /// </summary>
    void FriendsInfoLoaded(IResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            FbFunctions.logMessage += "Error Callback Friends Info Response:\n" + result.Error;
            ErrorOccured("Error Callback Friends Info Response:\n" + result.Error);
        }
        else
        {
            FbFunctions.logMessage += "Success Callback Friends Info Response:\n" + result.RawResult;
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            // The data array holds one object per friend, each with id and name. For example, two
            // objects add two FbUser entries in that order. Only this one response is read, and no
            // further request is made.
            List<object> objFriendsList = (List<object>)dict["data"];
            FbFunctions.logMessage += ("\n nr friends " + objFriendsList.Count);



            // Both branches below check the callback for null before invoking it.
            if (objFriendsList.Count > 0)
            {
                for (int i = 0; i < objFriendsList.Count; i++)
                {
                    FbUser user = new FbUser();

                    var friendInfo = (Dictionary<string, object>)objFriendsList[i];

                    user.id = friendInfo["id"].ToString();
                    user.name = friendInfo["name"].ToString();
                    userFriends.Add(user);
                }
                if (CompleteMethodUserFriendsInfo != null)
                    CompleteMethodUserFriendsInfo(userFriends);
            }
            else
            {
                FbFunctions.logMessage += "no friends";
                if (CompleteMethodUserFriendsInfo != null)
                    CompleteMethodUserFriendsInfo(userFriends);
            }
        }
    }

    void LoginSuccess(ILoginResult result)
    {
        if (result == null)
        {
            ErrorOccured("Login Error: Null Result");
            return;
        }
        if (!string.IsNullOrEmpty(result.Error))
        {
            ErrorOccured("Login Error:" + result.Error);
            FbFunctions.logMessage += "\nLogin Error:" + result.Error;
        }
        else
            if (result.Cancelled)
        {
            ErrorOccured("Login Error:" + result.RawResult);
            FbFunctions.logMessage += "\nLogin Error:" + result.RawResult;
        }
        else
            if (!string.IsNullOrEmpty(result.RawResult))
        {
            FbFunctions.logMessage += ("\nLoginComplete");
        }
        else
        {
            ErrorOccured("Login Error: Empty Response");
            FbFunctions.logMessage += ("\nLogin Error: Empty Response");
        }
    }
    #endregion

}

/// <summary>
/// Data holder for one user: id and name come from parsed Graph JSON above, and texture from
/// MyPictureCallback.
/// </summary>
public class FbUser
{
    public string id;
    public string name;
    public Texture2D texture;
    public int score;
}
