// Stand-in for the Photon client SDK (ExitGames.Client.Photon, .LoadBalancing, PUN's namespace Photon), whose game
// server is not rebuilt here. The in-process stand-in server and the client calls the game's MultiplayerHelper makes
// are in the other files of this folder.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's hashtable: a dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RoomInfo
    {
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public byte MaxPlayers { get; internal set; }
        public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();
    }
}

namespace Photon
{
    /// <summary>PUN's namespace: SceneLoader imports it and uses nothing from it.</summary>
    public static class PhotonNetworkInfo { }
}
