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
		PlayFabClientAPI.GetTime(request, onServerTimeSuccess, onServerTimeFailed);
	}

	private void LinkFacebookAccount(string token)
	{
		var request =
			new LinkFacebookAccountRequest() {AccessToken = token, ForceLink = false};

		PlayFabClientAPI.LinkFacebookAccount(request,
			result => { }, 
			obj => { });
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
				obj =>
				{
					LoginFacebookSucces(obj);
					print("LOGAT CU SUCCES PE PLAYFAB");
				}, obj =>
				{
					print("FAIL LA LOGIN PE PLAYFAB");
					LoginFacebookFail(obj);
				});
		}
		else
		{
			facebookManager.CallFBLogin(LoginOnPlayFabWithFacebook, FailLoginOnPlayFabWithFacebook);
		}
	}

	private void FailLoginOnPlayFabWithFacebook()
	{
		TriggerCloudOperation(Operation.Login, ResultOperation.Fail);
	}

	private void LoginFacebookFail(PlayFabError obj)
	{
		print(obj.ErrorMessage);
		TriggerCloudOperation(Operation.Login, ResultOperation.Fail);
	}

	private void LoginFacebookSucces(LoginResult obj)
	{
		playFabID = obj.PlayFabId;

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
			var playFabPlayerStatisticsList =
				MultiplayerSerialization.SerializeBinary<SavedProperties>(
					GameManager.Instance.GameStatus.GetUserSavedProperties());

			print(Encoding.ASCII.GetByteCount(playFabPlayerStatisticsList));
			var request = new UpdateUserDataRequest()
			              {
				              Data = new Dictionary<string, string>()
				                     {
					                     {saveCloudFileName, playFabPlayerStatisticsList}
				                     }
			              };
			PlayFabClientAPI.UpdateUserData(request, SaveOnCloudSuccess, SaveOnCloudError);
		}
		else
		{
			LoginOnPlayFabWithFacebook();
		}
	}

	private void SaveOnCloudError(PlayFabError obj)
	{
		TriggerCloudOperation(Operation.Save, ResultOperation.Fail);
		print("SAVE ON CLOUD FAILLLLLLLLLLLL");
		print(obj.ErrorMessage);
	}

	private void SaveOnCloudSuccess(UpdateUserDataResult obj)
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
			var request = new GetUserDataRequest()
			              {
				              PlayFabId = playFabID,
				              Keys = null
			              };
			PlayFabClientAPI.GetUserData(request, result =>
			{
				if (result.Data == null || result.Data.Count == 0)
				{
					Debug.Log("No user data available"+result.Data+"   "+(result.Data == null ? 0 : result.Data.Count));
				}
				else
				{
					var properties =
						MultiplayerSerialization.DeserializeBinary<SavedProperties>(
							result.Data[saveCloudFileName].Value);
					GameManager.Instance.GameStatus.SetUserSavedProperties(properties);
				}

				LoadFromCloudSuccess(result);
			}, obj => { LoadFromCloudFail(obj); });
		}
		else
		{
			LoginOnPlayFabWithFacebook();
		}
	}

	private void LoadFromCloudFail(PlayFabError obj)
	{
		TriggerCloudOperation(Operation.Load, ResultOperation.Fail);
		print("LOAD FROM CLOUD FAILLLLLLLLLLLLLL");
		print(obj.ErrorMessage);
	}

	private void LoadFromCloudSuccess(GetUserDataResult result)
	{
		TriggerCloudOperation(Operation.Load, ResultOperation.Success);

		print("LOAD FROM CLOUD SUCCESSSSSSSS");
	}
}
