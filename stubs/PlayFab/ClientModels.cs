// Stand-in for the PlayFab client SDK's request and result classes, PlayFab.ClientModels (the PlayFab
// backend is not available here): the fields the game sets and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithFacebookRequest
    {
        public string TitleId;
        public bool? CreateAccount;
        public string AccessToken;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken;
        public bool? ForceLink;
    }

    public class LinkFacebookAccountResult
    {
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserDataRequest
    {
        public string PlayFabId;
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class GetTimeRequest
    {
    }

    public class GetTimeResult
    {
    }
}
