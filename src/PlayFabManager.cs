/*
 * Saves the player's SavedProperties to PlayFab user data and loads them back, logging in through
 * Facebook when needed. SaveDataOnCloud and LoadDataFromCloud each announce Waiting and record
 * themselves in currentOperation. While no PlayFab ID is known, they start the Facebook-based
 * login instead, and a successful login stores the ID and resumes whichever operation was
 * recorded. Every outcome is broadcast through the static onCloudOperation event. Init must run
 * first so the Facebook helper is available.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayFabManager : MonoBehaviour
{
	public static event CloudOperation onCloudOperation;

	/// <summary>
	/// The single user-data key under which the whole serialized save is stored and read back.
	/// </summary>
	private string saveCloudFileName = "GameSave";

	public static void TriggerCloudOperation(Operation operation, ResultOperation result)
	{
		if (onCloudOperation != null)
		{
			onCloudOperation(operation, result);
		}
	}

	private string playFabID;
	private FbFunctions facebookManager;
	private Operation currentOperation;

	public void Init()
	{
		facebookManager = GameManager.Instance.FbFunctions;
	}

	public void GetServerTime(Action<PlayFabError> onServerTimeFailed, Action<GetTimeResult> onServerTimeSuccess)
	{
		GetTimeRequest request = new GetTimeRequest();
		// The callback order differs: this method takes the failure handler first, while PlayFab's
		// GetTime takes the success handler first.
		PlayFabClientAPI.GetTime(request, onServerTimeSuccess, onServerTimeFailed);
	}

	private void LinkFacebookAccount(string token)
	{
		// ForceLink is false, and both the result and the error are discarded.
		var request =
			new LinkFacebookAccountRequest() {AccessToken = token, ForceLink = false};

		PlayFabClientAPI.LinkFacebookAccount(request,
			result => { }, 
			error => { });
	}

	private void LoginOnPlayFabWithFacebook()
	{
		print("APELEZ FUNCTIA SA MA LOGHEZ CU FACEBOOK");
		if (facebookManager.IsLoggedIn())
		{
			print("INTRU SA MA LOGHEZ CU FACEBOOK");
			var request = new LoginWithFacebookRequest()
			              {TitleId = PlayFabSettings.TitleId, CreateAccount = true, AccessToken = AccessToken.CurrentAccessToken.TokenString};
			PlayFabClientAPI.LoginWithFacebook(request,
				result =>
				{
					LoginFacebookSucces(result);
					print("LOGAT CU SUCCES PE PLAYFAB");
				}, error =>
				{
					print("FAIL LA LOGIN PE PLAYFAB");
					LoginFacebookFail(error);
				});
		}
		else
		{
			// If Facebook is not logged in yet, this method itself is passed as the login success
			// callback, so it runs again after login; a failed Facebook login reports a Login
			// failure.
			facebookManager.CallFBLogin(LoginOnPlayFabWithFacebook, FailLoginOnPlayFabWithFacebook);
		}
	}

	private void FailLoginOnPlayFabWithFacebook()
	{
		TriggerCloudOperation(Operation.Login, ResultOperation.Fail);
	}

	private void LoginFacebookFail(PlayFabError error)
	{
		print(error.ErrorMessage);
		TriggerCloudOperation(Operation.Login, ResultOperation.Fail);
	}

	private void LoginFacebookSucces(LoginResult result)
	{
		playFabID = result.PlayFabId;

		// Any recorded operation other than Save resumes as a load.
		if (currentOperation == Operation.Save)
		{
			SaveDataOnCloud();
		}
		else
		{
			LoadDataFromCloud();
		}
	}

	public void SaveDataOnCloud()
	{
		TriggerCloudOperation(Operation.Save, ResultOperation.Waiting);
		currentOperation = Operation.Save;
		if (playFabID != null)
		{
			// The save is serialized to a string and stored under saveCloudFileName; the printed
			// number is its ASCII byte count.
			var serializedSave =
				MultiplayerSerialization.SerializeBinary<SavedProperties>(
					GameManager.Instance.GameStatus.GetUserSavedProperties());

			print(Encoding.ASCII.GetByteCount(serializedSave));
			var request = new UpdateUserDataRequest()
			              {
				              Data = new Dictionary<string, string>()
				                     {
					                     {saveCloudFileName, serializedSave}
				                     }
			              };
			PlayFabClientAPI.UpdateUserData(request, SaveOnCloudSuccess, SaveOnCloudError);
		}
		else
		{
			LoginOnPlayFabWithFacebook();
		}
	}

	private void SaveOnCloudError(PlayFabError error)
	{
		TriggerCloudOperation(Operation.Save, ResultOperation.Fail);
		print("SAVE ON CLOUD FAILLLLLLLLLLLL");
		print(error.ErrorMessage);
	}

	private void SaveOnCloudSuccess(UpdateUserDataResult result)
	{
		TriggerCloudOperation(Operation.Save, ResultOperation.Success);
		print("SAVE ON CLOUD SUCCESSSSSSSS");
	}


	public void LoadDataFromCloud()
	{
		TriggerCloudOperation(Operation.Load, ResultOperation.Waiting);
		currentOperation = Operation.Load;
		if (playFabID != null)
		{
			// With Keys set to null, the request asks for all of the user's data entries.
			var request = new GetUserDataRequest()
			              {
				              PlayFabId = playFabID,
				              Keys = null
			              };
			PlayFabClientAPI.GetUserData(request, result =>
			{
				// When there is no data at all, nothing is applied, yet the flow still reaches
				// LoadFromCloudSuccess, so an empty cloud save reports Success.
				if (result.Data == null || result.Data.Count == 0)
				{
					Debug.Log("No user data available"+result.Data+"   "+(result.Data == null ? 0 : result.Data.Count));
				}
				else
				{
					var properties =
						MultiplayerSerialization.DeserializeBinary<SavedProperties>(
							result.Data[saveCloudFileName].Value);
					// The deserialized properties replace the local ones in GameStatus before
					// success is announced.
					GameManager.Instance.GameStatus.SetUserSavedProperties(properties);
				}

				LoadFromCloudSuccess(result);
			}, error => { LoadFromCloudFail(error); });
		}
		else
		{
			LoginOnPlayFabWithFacebook();
		}
	}

	private void LoadFromCloudFail(PlayFabError error)
	{
		TriggerCloudOperation(Operation.Load, ResultOperation.Fail);
		print("LOAD FROM CLOUD FAILLLLLLLLLLLLLL");
		print(error.ErrorMessage);
	}

	private void LoadFromCloudSuccess(GetUserDataResult result)
	{
		TriggerCloudOperation(Operation.Load, ResultOperation.Success);

		print("LOAD FROM CLOUD SUCCESSSSSSSS");
	}
}
