// Stand-in for Photon PUN classic's serialization types (PhotonStream, PhotonMessageInfo, DisconnectCause)
// (the Photon cloud is not available here). With no other player nothing is ever sent or received, so
// OnPhotonSerializeView is never called; the types exist for the code's signatures.
public class PhotonStream
{
    public bool isWriting { get; }

    public void SendNext(object obj)
    {
    }

    public object ReceiveNext()
    {
        return null;
    }
}

public struct PhotonMessageInfo
{
}

/// <summary>
/// Why a connection failed or dropped; connecting here never fails, so no cause arises.
/// </summary>
public enum DisconnectCause
{
}
