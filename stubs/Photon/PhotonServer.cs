// Stand-in for Photon's servers (the game server and Photon Chat), which are not rebuilt here: one in-process server
// that keeps users' sessions (user name and password), rooms (name, custom properties, players, max players) and
// chat channels (each room's, a global one) in memory, and does the work of the clients' operations.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Player
    {
        public int ActorNumber { get; internal set; }
        public string UserId { get; internal set; }
        public string NickName { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();

        public void SetCustomProperties(Hashtable properties)
        {
            PhotonServer.Merge(CustomProperties, properties);
        }
    }

    public class Room : RoomInfo
    {
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        internal int lastActorNumber;

        public void SetCustomProperties(Hashtable properties)
        {
            PhotonServer.Merge(CustomProperties, properties);
        }
    }

    /// <summary>The server: accounts, connected clients, rooms and chat channels.</summary>
    public static class PhotonServer
    {
        private static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private static readonly Dictionary<string, List<ChatMessage>> channels = new Dictionary<string, List<ChatMessage>>();
        private static readonly List<LoadBalancingClient> clients = new List<LoadBalancingClient>();
        internal static readonly List<ChatClient> chatClients = new List<ChatClient>();
        private static long lastMessageTime;

        /// <summary>What the game's web service keeps for each user (the web RPCs' last parameters).</summary>
        public static readonly Dictionary<string, Dictionary<string, object>> UserData = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>Ends the user's connections (game and chat), as a network failure or a time-out does.</summary>
        public static void Disconnect(string userId)
        {
            foreach (LoadBalancingClient client in clients.Where(c => c.UserId == userId).ToList())
            {
                client.Disconnect();
            }
            foreach (ChatClient client in chatClients.Where(c => c.UserId == userId).ToList())
            {
                client.Disconnect();
            }
        }

        internal static void Merge(Hashtable target, Hashtable properties)
        {
            foreach (KeyValuePair<object, object> pair in properties)
            {
                target[pair.Key] = pair.Value;
            }
        }

        /// <summary>Signs the user in (a new user name makes an account); gives an error message, or null.</summary>
        internal static string Authenticate(LoadBalancingClient client, AuthenticationValues auth)
        {
            string userId = auth.AuthType == CustomAuthenticationType.Facebook ? auth.Secret : auth.UserId;
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(auth.Secret))
            {
                return "Authentication failed: the user name and the password must not be empty.";
            }
            if (auth.AuthType == CustomAuthenticationType.Custom)
            {
                if (passwords.TryGetValue(userId, out string password) && password != auth.Secret)
                {
                    return "Authentication failed: wrong password for " + userId + ".";
                }
                passwords[userId] = auth.Secret;
            }
            client.UserId = userId;
            clients.Add(client);
            return null;
        }

        internal static void SignOut(LoadBalancingClient client)
        {
            Leave(client);
            clients.Remove(client);
        }

        internal static string CreateRoom(LoadBalancingClient client, string roomName, RoomOptions options)
        {
            roomName = roomName ?? Guid.NewGuid().ToString("N");
            var room = new Room { Name = roomName, MaxPlayers = options.MaxPlayers };
            Merge(room.CustomProperties, options.CustomRoomProperties ?? new Hashtable());
            rooms[roomName] = room;
            return JoinRoom(client, roomName);
        }

        internal static string JoinRoom(LoadBalancingClient client, string roomName)
        {
            if (roomName == null || !rooms.TryGetValue(roomName, out Room room))
            {
                return "Game does not exist.";
            }
            Leave(client);
            // A user who comes back gets his place again: the player he was, with the same actor number.
            Player player = room.Players.Values.FirstOrDefault(p => p.UserId == client.UserId) ?? new Player { ActorNumber = ++room.lastActorNumber, UserId = client.UserId };
            player.NickName = client.NickName;
            room.Players[player.ActorNumber] = player;
            room.PlayerCount = room.Players.Count;
            client.CurrentRoom = room;
            client.LocalPlayer = player;
            return null;
        }

        // A player who leaves stays in the room, inactive, as the real service keeps him for his return.
        private static void Leave(LoadBalancingClient client)
        {
            client.CurrentRoom = null;
            client.LocalPlayer = null;
        }

        internal static string WebRpc(LoadBalancingClient client, string uriPath, object parameters)
        {
            if (!UserData.ContainsKey(client.UserId))
            {
                UserData[client.UserId] = new Dictionary<string, object>();
            }
            UserData[client.UserId][uriPath] = parameters;
            return null;
        }

        internal static ChatMessage[] History(string channel)
        {
            return channels.TryGetValue(channel, out List<ChatMessage> messages) ? messages.ToArray() : new ChatMessage[0];
        }

        /// <summary>Keeps the message in the channel's history (stamped, in order) and hands it to the channel's subscribers.</summary>
        internal static void Publish(string sender, string channel, string text)
        {
            lastMessageTime = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastMessageTime + 1);
            var message = new ChatMessage { Sender = sender, Text = text, Time = lastMessageTime };
            if (!channels.ContainsKey(channel))
            {
                channels[channel] = new List<ChatMessage>();
            }
            channels[channel].Add(message);
            foreach (ChatClient client in chatClients.Where(c => c.IsSubscribed(channel)))
            {
                client.Deliver(channel, message);
            }
        }
    }
}
