/// <summary>
/// A contract with a single method that takes a PhotonStream and its PhotonMessageInfo.
/// </summary>
public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
