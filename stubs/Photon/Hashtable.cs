// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (the Photon client library is not available here):
// the property table of players and rooms; a missing key reads as null.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
