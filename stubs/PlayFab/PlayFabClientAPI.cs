// Stand-in for the PlayFab client SDK's PlayFabClientAPI, PlayFabSettings and PlayFabError (the PlayFab
// backend is not available here): a small working replacement that keeps each user's data in a local
// JSON file, Application.persistentDataPath/playfab/<PlayFabId>.json. Signing in with Facebook gives an
// id derived from the access token, so the same token always finds the same data. A test may set
// TestUnreachable to make the sign-in fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId = string.Empty;
    }

    public class PlayFabError
    {
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        private static string loggedInId;

        /// <summary>
        /// Set by a test (false again at its end): the backend can't be reached, so signing in fails.
        /// </summary>
        public static bool TestUnreachable;

        /// <summary>
        /// Answers through a callback before returning, as every call here does, where the PlayFab
        /// SDK answers later from a web request. PlayFabSettings.TitleId is never read.
        /// </summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (TestUnreachable)
            {
                errorCallback(new PlayFabError { ErrorMessage = "Cannot reach the PlayFab server" });
                return;
            }
            if (string.IsNullOrEmpty(request.AccessToken))
            {
                errorCallback(new PlayFabError { ErrorMessage = "Invalid Facebook token" });
                return;
            }
            string id = IdFromToken(request.AccessToken);
            if (!File.Exists(UserFile(id)))
            {
                if (request.CreateAccount != true)
                {
                    errorCallback(new PlayFabError { ErrorMessage = "User not found" });
                    return;
                }
                WriteData(id, new Dictionary<string, string>());
            }
            loggedInId = id;
            resultCallback(new LoginResult { PlayFabId = id });
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (loggedInId == null)
            {
                errorCallback(NotLoggedIn());
                return;
            }
            // The token and ForceLink are not checked. PlayFab validates the token and refuses one
            // already linked to another account unless ForceLink is set.
            resultCallback(new LinkFacebookAccountResult());
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (loggedInId == null)
            {
                errorCallback(NotLoggedIn());
                return;
            }
            Dictionary<string, string> data = ReadData(loggedInId);
            foreach (KeyValuePair<string, string> entry in request.Data)
            {
                data[entry.Key] = entry.Value;
            }
            WriteData(loggedInId, data);
            resultCallback(new UpdateUserDataResult());
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (loggedInId == null)
            {
                errorCallback(NotLoggedIn());
                return;
            }
            string id = request.PlayFabId ?? loggedInId;
            if (!File.Exists(UserFile(id)))
            {
                errorCallback(new PlayFabError { ErrorMessage = "User not found" });
                return;
            }
            GetUserDataResult result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>() };
            foreach (KeyValuePair<string, string> entry in ReadData(id))
            {
                if (request.Keys == null || request.Keys.Contains(entry.Key))
                {
                    result.Data[entry.Key] = new UserDataRecord { Value = entry.Value };
                }
            }
            resultCallback(result);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // No server time is given, where PlayFab's result carries the current UTC time.
            resultCallback(new GetTimeResult());
        }

        private static PlayFabError NotLoggedIn()
        {
            return new PlayFabError { ErrorMessage = "Must be logged in to call this method" };
        }

        /// <summary>
        /// 16 upper-case hex digits, the form of a PlayFab id.
        /// </summary>
        private static string IdFromToken(string token)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(token));
            return Convert.ToHexString(hash, 0, 8);
        }

        private static string UserFile(string id)
        {
            return Path.Combine(Application.persistentDataPath, "playfab", id + ".json");
        }

        private static Dictionary<string, string> ReadData(string id)
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(UserFile(id)));
        }

        private static void WriteData(string id, Dictionary<string, string> data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(UserFile(id)));
            File.WriteAllText(UserFile(id), JsonSerializer.Serialize(data));
        }
    }
}
