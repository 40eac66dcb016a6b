/*
 * Facebook contract for app activation, initialization, login with success and failure callbacks,
 * sharing, and fetching user info.
 */
using UnityEngine.Events;

public interface ICustomFacebook
{
	void ActivateApp();

	void CallFBInit();

	void CallFBLogin(UnityAction CompleteMethod, UnityAction CompleteMethodFail);

	void ShareOnFacebook(UnityAction CompleteMethod);

	void GetUserInfo(UnityAction<FbUser> CompleteMethod);
}
