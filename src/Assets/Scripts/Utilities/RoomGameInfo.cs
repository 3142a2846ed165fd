/*
 * Holds the summary of one game room: identity, player counts, chosen map and options, password,
 * whose turn it is, phase and round progress. The constructor sets defaults, and one of the two
 * Setup methods then fills the fields from either a Photon RoomInfo with its custom properties or
 * one entry of a web response dictionary, each overwriting only fields whose key is present.
 * HasLocalPlayerAllRequiredInApps checks the room's map and expansion against purchases, and
 * ToStringFull formats the fields into one line of text.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class RoomGameInfo
{
    public int MyPlayerId;
    public int PlayersCount;
    public int MaxPlayers;
    public string RoomName;
    public string DisplayRoomName;

    public int MapNumber;

    public bool GoodTokens;
    public bool ThreeGamesSet;
    public bool MountainsExpansion;

    public string Password;

    public int CurrentPlayerId;
    public string CurrentPlayerNick;

    public GamePhase GamePhase;
    public bool GameIsEnded;

    public int NextActorNumber;

    public bool RoomIsOnline;

    public bool SynchronousGame;
    public int CurrentRoundNumber;
    public int AmountOfRounds;
    public long LastMoveTimestamp;

    /// <summary>
    /// Fields keep these defaults when a Setup method finds no key for them; for example
    /// CurrentPlayerId stays -1 after SetupFromPhotonRoomInfo, which never reads a turn key.
    /// </summary>
    public RoomGameInfo()
    {
        MyPlayerId = 0;
        PlayersCount = 0;
        MaxPlayers = -1;

        RoomName = string.Empty;
        DisplayRoomName = "No Name";

        MapNumber = 1;

        GoodTokens = false;
        ThreeGamesSet = false;
        MountainsExpansion = false;

        Password = string.Empty;

        CurrentPlayerId = -1;
        CurrentPlayerNick = string.Empty;

        GamePhase = GamePhase.NoPhase;
        GameIsEnded = false;

        NextActorNumber = 0;

        RoomIsOnline = false;

        SynchronousGame = false;
        CurrentRoundNumber = -1;
        AmountOfRounds = 0;
        LastMoveTimestamp = 0;
    }

    public bool HasLocalPlayerAllRequiredInApps()
    {
        bool hasRequiredInApps = false;

        //Map
        if( GlobalConsts.IsMapBought(this.MapNumber) )
        {
            // With the map bought, the result is true unless the expansion is on, in which case it
            // depends on the expansion purchase alone; map bought and expansion off gives true,
            // map not bought gives false whatever the expansion flag.
            hasRequiredInApps = !this.MountainsExpansion;

            if( this.MountainsExpansion )
            {
                hasRequiredInApps = GlobalConsts.IsBought( GlobalConsts.GetMountainsExpansionInAppID() );
            }
        }

        return hasRequiredInApps;
    }

    public void SetupFromPhotonRoomInfo(RoomInfo roomInfo, bool isOnline)
    {
        RoomName = roomInfo.Name;

        //RoomInfo doesn't have this info
        MyPlayerId = 0;

        PlayersCount = roomInfo.PlayerCount;
        MaxPlayers = roomInfo.MaxPlayers;

        RoomIsOnline = isOnline;

        // Each key below is copied only when present, so a reused instance keeps earlier values
        // for absent keys; every cast is an unboxing conversion and throws InvalidCastException if
        // the stored value has another type.
        Hashtable customProperties = roomInfo.CustomProperties;

        if( customProperties.ContainsKey( "n" ) )
        {
            DisplayRoomName = (string)customProperties[ "n" ];
        }

        if( customProperties.ContainsKey( "m" ) )
        {
            this.MapNumber = (int)customProperties[ "m" ];
        }

        if( customProperties.ContainsKey( "vgt" ) )
        {
            GoodTokens = (bool)customProperties[ "vgt" ];
        }

        if( customProperties.ContainsKey( "vtgs" ) )
        {
            ThreeGamesSet = (bool)customProperties[ "vtgs" ];
        }

        if( customProperties.ContainsKey( "vme" ) )
        {
            MountainsExpansion = (bool)customProperties[ "vme" ];
        }

        if( customProperties.ContainsKey( "p" ) )
        {
            Password = (string)customProperties[ "p" ];
        }

        if( customProperties.ContainsKey( "stt" ) )
        {
            // Only whether the stored float is above zero is kept, which marks the game as
            // synchronous.
            SynchronousGame = (float)customProperties[ "stt" ] > 0f;
        }
    }


    public void SetupFromKeyValuePairWebResponse(KeyValuePair<string, object> pair )
    {
        // pair.Value must be a Dictionary<string, object>; the room name comes from the pair's key
        // rather than from the properties.
        Dictionary<string, object> properties = pair.Value as Dictionary<string, object>;

        this.RoomName = pair.Key;
        // Reset to 0 so the count comes only from the "ac" key further down.
        this.PlayersCount = 0;

        // The player who sent the request is automatically joined and creates a room (must always be there)
        if( properties.ContainsKey( "ActorNr" ) )
        {
            this.MyPlayerId = (int)properties[ "ActorNr" ];
        }

        if( properties.ContainsKey( "n" ) )
        {
            this.DisplayRoomName = (string)properties[ "n" ];
        }

        if( properties.ContainsKey( "m" ) )
        {
            this.MapNumber = (int)properties[ "m" ];
        }

        if( properties.ContainsKey( "vgt" ) )
        {
            this.GoodTokens = (bool)properties[ "vgt" ];
        }

        if( properties.ContainsKey( "vtgs" ) )
        {
            this.ThreeGamesSet = (bool)properties[ "vtgs" ];
        }

        if( properties.ContainsKey( "vme" ) )
        {
            this.MountainsExpansion = (bool)properties[ "vme" ];
        }

        if( properties.ContainsKey( "p" ) )
        {
            this.Password = (string)properties[ "p" ];
        }

        if( properties.ContainsKey( "stt" ) )
        {
            object synchronousGame = properties[ "stt" ];
            // Accepts the value boxed as float or int: a boxed int 30 fails the float? test,
            // yields 30 and sets SynchronousGame true, while any other boxed type, such as double,
            // falls back to 0 and gives false.
            float synchronousTurnTime = synchronousGame as float? ?? ( synchronousGame as int? ?? 0 );

            this.SynchronousGame = synchronousTurnTime > 0;
        }
        if( properties.ContainsKey( "t" ) )
        {
            this.CurrentPlayerId = (int)properties[ "t" ];
        }

        if( properties.ContainsKey( "tn" ) )
        {
            this.CurrentPlayerNick = (string)properties[ "tn" ];
        }

        if( properties.ContainsKey( "gp" ) )
        {
            this.GamePhase = (GamePhase)properties[ "gp" ];
        }

        if( properties.ContainsKey( "ge" ) )
        {
            this.GameIsEnded = (bool)properties[ "ge" ];
        }

        if( properties.ContainsKey( "ac" ) )
        {
            this.PlayersCount = (int)properties[ "ac" ];
        }

        if( properties.ContainsKey( "MaxPlayers" ) )
        {
            this.MaxPlayers = (int)properties[ "MaxPlayers" ];
        }

        if( properties.ContainsKey( "gar" ) )
        {
            this.AmountOfRounds = (int)properties[ "gar" ];
        }

        if( properties.ContainsKey( "grn" ) )
        {
            this.CurrentRoundNumber = (int)properties[ "grn" ];
        }

        if( properties.ContainsKey( "glm" ) )
        {
            // The value must be boxed as long; a boxed int would fail this unboxing.
            this.LastMoveTimestamp = (long)properties[ "glm" ];
        }

    }

    public string ToStringFull()
    {
        // Round prints as current,total, so round 3 of 10 gives "Round: 3,10" and untouched
        // defaults give "Round: -1,0".
        return string.Format(
            "Room Name: {0}, Actor Number: {1}, Players inside room: {2}, Room ID: {3}, Map Number: {4}, GoodTokens: {5}, ThreeGamesSet: {6}, MountainsExpansion: {7}, Current Player Nick: {8}, Round: {9},{10}, Last Move: {11}",
            DisplayRoomName, MyPlayerId, PlayersCount, RoomName, MapNumber.ToString(), GoodTokens.ToString(), ThreeGamesSet.ToString(), MountainsExpansion.ToString(), CurrentPlayerNick, CurrentRoundNumber, AmountOfRounds, LastMoveTimestamp);
    }

}
