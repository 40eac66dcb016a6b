// Stand-in for Photon PUN classic's serialization types (PhotonStream, PhotonMessageInfo, DisconnectCause)
// (the Photon cloud is not available here). With no other player nothing is ever sent or received, so
// OnPhotonSerializeView is never called; the types exist for the code's signatures.
using System.Collections.Generic;

public class PhotonStream
{
    private readonly List<object> data = new List<object>();
    private int readIndex;

    public PhotonStream(bool write)
    {
        isWriting = write;
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        return data[readIndex++];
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
