using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent singleton that keeps login data so it can log in again after a disconnect and
/// optionally rejoin the last room.
/// </summary>
public class SessionManager : MonoBehaviour
{
    private static SessionManager singletionInstance = null;


    //
    //Properties
    //
    public static SessionManager Instance
    {
        get
        {
            // Reading Instance creates a "Session Manager" object when none exists. Use
            // IsInstanceActive to check without creating one.
            return CreateSessionManagerIfNotExist();
        }
    }

    public static bool IsInstanceActive
    {
        get
        {
            return singletionInstance != null;
        }
    }


    //
    //singleton
    //
    public static SessionManager CreateSessionManagerIfNotExist()
    {
        // Unity's == also treats a destroyed component as null, so a destroyed instance is
        // replaced.
        if( singletionInstance == null )
        {
            GameObject sessionManagerObject = new GameObject( "Session Manager" );
            singletionInstance = sessionManagerObject.AddComponent<SessionManager>();
        }

        return singletionInstance;
    }

    //
    //Events
    //
    public delegate void OnRenewSessionnResultHandler(object sender, bool success, string errorMessage);
    public event OnRenewSessionnResultHandler OnRenewSessionnResult;


    //
    //current session to store
    //
    //in MultiplayerHelper will be more than two params,so will store them
    string sessionUsername;
    string sessionPassword;
    bool sessionFacebookLogin;
    //if we get disconnected in game or dialog (no matter) we would like to go back to this room
    bool rejoinToRoom;
    string roomId;


    //
    //Mono
    //
    void Awake()
    {
        IsSessionRenewing = false;
    }

    // Use this for initialization
    void Start()
    {
        //singleton
        if( ( singletionInstance == null ) || ( singletionInstance == this ) )
        {
            // An instance made by CreateSessionManagerIfNotExist is already registered by Start,
            // which is why "== this" is accepted here.
            DontDestroyOnLoad( this.gameObject );
            singletionInstance = this;

            //bind handlers
            MultiplayerHelper.Instance.OnUserLoginOperationResultRecived += OnUserLoginOperationResultRecived;
            MultiplayerHelper.Instance.OnJoined += OnJoinedToRoom;
            MultiplayerHelper.Instance.OnCreateOrJoinToRoomFailed += OnJoinedError;
        }
        else
        {
            // Duplicates destroy themselves before binding any handlers, so they never need to
            // unbind.
            GameObject.Destroy( this.gameObject );
        }
    }

    void OnDestroy()
    {
        // Only the registered instance bound handlers, so only it unbinds.
        if( this == singletionInstance )
        {
            singletionInstance = null;

            //unbind handlers
            if( MultiplayerHelper.IsMultiplayerHelperInstanceActive )
            {
                MultiplayerHelper.Instance.OnUserLoginOperationResultRecived -= OnUserLoginOperationResultRecived;
                MultiplayerHelper.Instance.OnJoined -= OnJoinedToRoom;
                MultiplayerHelper.Instance.OnCreateOrJoinToRoomFailed -= OnJoinedError;
            }
        }
    }

    //
    //Public interface
    //
    //session to renew means that we are not connected and there is some data to relogin
    public bool IsSessionToRenew
    {
        get
        {
            // Username login needs both fields non-empty, while Facebook needs only the flag. In
            // either case it applies only while disconnected.
            return ( (
                    //username
                    ( ( !string.IsNullOrEmpty( sessionUsername ) && ( !string.IsNullOrEmpty( sessionPassword ) ) )
                    //facebook
                    || ( sessionFacebookLogin ) ) )
                    //and not connected
                    && ( !MultiplayerHelper.Instance.IsConnected ) );
        }
    }

    public bool IsSessionRenewing
    {
        get;
        private set;
    }

    public bool RenewSession(bool rejoinToRoom = false)
    {
        bool loginSuccess = false;
        if( IsSessionToRenew )
        {
            //if there is a room where we should come back...
            if( !string.IsNullOrEmpty( roomId ) || !rejoinToRoom )
            {
                // Asking to rejoin with no remembered room does nothing and returns false. Without
                // a rejoin request, login goes ahead.
                this.rejoinToRoom = rejoinToRoom;

                //facebook login
                if( sessionFacebookLogin )
                {
                    loginSuccess = MultiplayerHelper.Instance.LoginViaFacebook();
                }
                else
                {
                    //username login
                    loginSuccess = MultiplayerHelper.Instance.LoginToMultiplayer( sessionUsername, sessionPassword );
                }
            }
        }

        // True only while a login request was actually started.
        IsSessionRenewing = loginSuccess;

        return loginSuccess;
    }

    public void ResetSessionData()
    {
        // Clearing the credentials makes IsSessionToRenew false. rejoinToRoom is left as it is.
        sessionUsername = null;
        sessionPassword = null;
        sessionFacebookLogin = false;
        roomId = null;
    }

    //call to store session data
    public bool StartSession(string username, string password, bool facebookLogin)
    {
        // If already connected, nothing is stored and false is returned.
        bool loginSuccess = false;

        //if is not already connected
        if( !MultiplayerHelper.Instance.IsConnected )
        {
            //store session data (for relogin)
            sessionUsername = username;
            sessionPassword = password;
            sessionFacebookLogin = facebookLogin;
            // A fresh session never rejoins a room.
            rejoinToRoom = false;

            //login
            if( facebookLogin )
            {
                loginSuccess = MultiplayerHelper.Instance.LoginViaFacebook();
            }
            else
            {
                loginSuccess = MultiplayerHelper.Instance.LoginToMultiplayer( username, password );
            }
        }

        return loginSuccess;
    }

    IEnumerator rejoinToLastRoom()
    {
        //wait until multiplayer helper sets local client to be able to join to room
        if(  this.rejoinToRoom  )
        {
            // Waits with no timeout until the helper allows joining.
            yield return new WaitUntil( () => MultiplayerHelper.Instance.IsLocalClientAbleToJoinRoom );

            // Success is reported later by OnJoinedToRoom. A failed join request is reported here
            // at once.
            IsSessionRenewing = MultiplayerHelper.Instance.JoinToRoom( roomId );

            if( !IsSessionRenewing )
            {
                this.OnRenewSessionnResult?.Invoke( this, false, string.Empty );
            }
        }
    }

    //
    //Multiplayer Helper binding
    //
    void OnUserLoginOperationResultRecived(object sender, bool success, string errorMessage)
    {
        bool ended = true;

        //renewing session - we have sucessfully connected
        if( success )
        {
            //remember to go back to the room
            if( this.rejoinToRoom )
            {
                //acutally command game lobby or room to rejoin (when it is ready)
                this.StartCoroutine( rejoinToLastRoom() );
                // Renewal is not finished yet, so the result event waits for the rejoin.
                ended = false;
            }
        }
        else
        {
            //if we are logged with wrong crendentails reset data
            ResetSessionData();
        }

        // On a failed login, the credentials are already cleared, so no further renewal is
        // possible.
        IsSessionRenewing = !ended;

        //invoke "end" only when there isnt any other request to do when logged
        if( ended )
        {
            this.OnRenewSessionnResult?.Invoke( this, success, errorMessage );
        }
    }

    /// <summary>
    /// Every join records roomId, which a later RenewSession(true) rejoins.
    /// </summary>
    void OnJoinedToRoom(object sender, string roomName, int playerInRoomCount)
    {
        //sucesfully rejoined - renew has finished
        IsSessionRenewing = false;

        //no need to reconnect next time
        if( this.rejoinToRoom && ( string.Equals( roomName, this.roomId ) ) )
        {
            // The renew result is raised only when the joined room matches the remembered one.
            // Other joins just update roomId.
            this.rejoinToRoom = false;
            this.OnRenewSessionnResult?.Invoke( this, true, string.Empty );
        }

        //remember in which room we are
        this.roomId = roomName;
    }

    void OnJoinedError(object sender, string message)
    {
        IsSessionRenewing = false;

        //if in the room were we joined, than fail renewing session
        if( this.rejoinToRoom && this.OnRenewSessionnResult != null )
        {
            // A failure is reported only while a rejoin is pending and someone listens. Clearing
            // the flag stops a second report.
            this.rejoinToRoom = false;
            this.OnRenewSessionnResult.Invoke( this, false, message );
        }
    }
}
