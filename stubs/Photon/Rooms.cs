// Stand-in for Photon PUN classic's room types (RoomInfo, Room, RoomOptions, TypedLobby, PhotonPlayer);
// the Photon server is not available here, so they only hold what this one player sets.
using ExitGames.Client.Photon;

public class RoomInfo
{
    protected bool isOpen = true;
    protected bool isVisible = true;

    public RoomInfo(string name, Hashtable properties)
    {
        Name = name;
        CustomProperties = properties ?? new Hashtable();
    }

    public string Name { get; private set; }

    public Hashtable CustomProperties { get; private set; }

    public bool IsOpen
    {
        get { return isOpen; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
    }
}

public class Room : RoomInfo
{
    public Room(string name, RoomOptions options) : base(name, new Hashtable())
    {
        MaxPlayers = options.MaxPlayers;
        isVisible = options.IsVisible;
        if (options.CustomRoomProperties != null)
        {
            SetCustomProperties(options.CustomRoomProperties);
        }
    }

    public int MaxPlayers { get; set; }

    /// <summary>
    /// Only the local player is ever in the room.
    /// </summary>
    public int PlayerCount
    {
        get { return 1; }
    }

    public new bool IsOpen
    {
        get { return isOpen; }
        set { isOpen = value; }
    }

    public new bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (var entry in propertiesToSet)
        {
            // A null value stays under its key, where PUN removes a room property that is set to
            // null.
            CustomProperties[entry.Key] = entry.Value;
        }
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    /// <summary>
    /// Room never reads this, while PUN uses it to list these custom property keys in the lobby's
    /// room list.
    /// </summary>
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonPlayer
{
    public PhotonPlayer(string nickName)
    {
        NickName = nickName;
        CustomProperties = new Hashtable();
    }

    public string NickName { get; set; }

    public Hashtable CustomProperties { get; private set; }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (var entry in propertiesToSet)
        {
            // Null values are kept here too, unlike PUN, which deletes them.
            CustomProperties[entry.Key] = entry.Value;
        }
    }
}
