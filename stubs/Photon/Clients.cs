// Stand-in for the Photon client SDK's LoadBalancingClient (game server: authenticate, create and join rooms, room and
// player properties, web RPCs) and ChatClient (Photon Chat: channels with their history, publish, receive). Requests
// go to the in-process PhotonServer; answers and arriving messages are handed out when the game calls Service().
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum CustomAuthenticationType : byte { Custom = 0, Facebook = 2 }

    public class AuthenticationValues
    {
        public CustomAuthenticationType AuthType { get; set; }
        public string UserId { get; set; }
        /// <summary>The password, or the Facebook access token.</summary>
        public string Secret { get; set; }
    }

    public class RoomOptions
    {
        public byte MaxPlayers { get; set; }
        public Hashtable CustomRoomProperties { get; set; }
    }

    public enum OperationCode : byte { Authenticate, CreateGame, JoinGame, WebRpc }

    public enum ClientState { Disconnected, Authenticating, ConnectedToMaster, Joining, Joined }

    public class OperationResponse
    {
        public OperationCode OperationCode { get; internal set; }
        /// <summary>0 on success.</summary>
        public short ReturnCode { get; internal set; }
        public string DebugMessage { get; internal set; }
    }

    public class LoadBalancingClient
    {
        private readonly Queue<Action> incoming = new Queue<Action>();

        public ClientState State { get; private set; }
        public string UserId { get; internal set; }
        public string NickName { get; set; }
        public Room CurrentRoom { get; internal set; }
        public Player LocalPlayer { get; internal set; }

        public event Action<OperationResponse> OpResponseReceived;

        /// <summary>Starts the authentication; false when already connected or connecting.</summary>
        public bool Connect(AuthenticationValues auth)
        {
            if (State != ClientState.Disconnected)
            {
                return false;
            }
            State = ClientState.Authenticating;
            return send(OperationCode.Authenticate, () => PhotonServer.Authenticate(this, auth), ClientState.ConnectedToMaster, ClientState.Disconnected);
        }

        public void Disconnect()
        {
            PhotonServer.SignOut(this);
            incoming.Clear();
            State = ClientState.Disconnected;
        }

        /// <summary>Creates a room (a null name: the server gives one) and joins it.</summary>
        public bool OpCreateRoom(string roomName, RoomOptions options)
        {
            return joining(OperationCode.CreateGame, () => PhotonServer.CreateRoom(this, roomName, options));
        }

        public bool OpJoinRoom(string roomName)
        {
            return joining(OperationCode.JoinGame, () => PhotonServer.JoinRoom(this, roomName));
        }

        /// <summary>Calls the game's web service, which keeps the parameters for the user.</summary>
        public bool OpWebRpc(string uriPath, object parameters)
        {
            return State >= ClientState.ConnectedToMaster && send(OperationCode.WebRpc, () => PhotonServer.WebRpc(this, uriPath, parameters));
        }

        /// <summary>Hands out the server's answers that arrived since the last call.</summary>
        public void Service()
        {
            while (incoming.Count > 0)
            {
                incoming.Dequeue()();
            }
        }

        private bool joining(OperationCode operation, Func<string> work)
        {
            if (State != ClientState.ConnectedToMaster && State != ClientState.Joined)
            {
                return false;
            }
            ClientState before = State;
            State = ClientState.Joining;
            return send(operation, work, ClientState.Joined, before);
        }

        /// <summary>Queues the request; the server does its work and answers in Service().</summary>
        private bool send(OperationCode operation, Func<string> work, ClientState? success = null, ClientState? failure = null)
        {
            incoming.Enqueue(() =>
            {
                string error = work();
                State = (error == null ? success : failure) ?? State;
                OpResponseReceived?.Invoke(new OperationResponse { OperationCode = operation, ReturnCode = (short)(error == null ? 0 : 1), DebugMessage = error });
            });
            return true;
        }
    }
}

namespace ExitGames.Client.Photon.Chat
{
    using ExitGames.Client.Photon.LoadBalancing;

    public class ChatMessage
    {
        public string Sender { get; internal set; }
        public string Text { get; internal set; }
        /// <summary>The server's stamp, in milliseconds since the Unix epoch.</summary>
        public long Time { get; internal set; }
    }

    public class ChatClient
    {
        private readonly Queue<Action> incoming = new Queue<Action>();
        private readonly HashSet<string> channels = new HashSet<string>();
        private readonly Dictionary<string, List<ChatMessage>> arrived = new Dictionary<string, List<ChatMessage>>();

        public string UserId { get; private set; }

        /// <summary>A channel's subscription answered, with the channel's history (oldest first).</summary>
        public event Action<string, ChatMessage[]> Subscribed;

        /// <summary>New messages of a subscribed channel (oldest first), the client's own included.</summary>
        public event Action<string, ChatMessage[]> MessagesArrived;

        public bool Connect(string userId)
        {
            Disconnect();
            UserId = userId;
            PhotonServer.chatClients.Add(this);
            return true;
        }

        public void Disconnect()
        {
            PhotonServer.chatClients.Remove(this);
            UserId = null;
            channels.Clear();
            arrived.Clear();
            incoming.Clear();
        }

        public bool Subscribe(string channel)
        {
            if (UserId == null)
            {
                return false;
            }
            incoming.Enqueue(() =>
            {
                channels.Add(channel);
                Subscribed?.Invoke(channel, PhotonServer.History(channel));
            });
            return true;
        }

        internal bool IsSubscribed(string channel)
        {
            return UserId != null && channels.Contains(channel);
        }

        public bool PublishMessage(string channel, string message)
        {
            if (!IsSubscribed(channel))
            {
                return false;
            }
            PhotonServer.Publish(UserId, channel, message);
            return true;
        }

        internal void Deliver(string channel, ChatMessage message)
        {
            if (!arrived.ContainsKey(channel))
            {
                arrived[channel] = new List<ChatMessage>();
            }
            arrived[channel].Add(message);
        }

        public void Service()
        {
            while (incoming.Count > 0)
            {
                incoming.Dequeue()();
            }
            foreach (KeyValuePair<string, List<ChatMessage>> batch in arrived.ToList())
            {
                arrived.Remove(batch.Key);
                MessagesArrived?.Invoke(batch.Key, batch.Value.ToArray());
            }
        }
    }
}
