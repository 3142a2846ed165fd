/*
 * Saves and loads game state as .NET binary-serialized data, either as a raw file under Unity's
 * persistent data folder or as a Base64 string. The autosave helpers build a file name from flags,
 * then call the file loaders or SaveGameToFile, so reading and writing with the same flags meet at
 * the same path. Each loader returns null instead of throwing for absent input or undecodable
 * data. The string variants decode Base64 and then reuse the same binary path, and GameState
 * supplies what gets written.
 */
using UnityEngine;

using System.IO;
using System.Runtime;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class GameDataManager
{
    public static string GetAppDataPath()
    {
        return Application.persistentDataPath;
    }

    #region LOAD
    /// <summary>
    /// Always reads the main autosave, never the backlog copy; formatedStringFile must match how
    /// the file was written, since it picks Base64 text decoding over raw binary reading.
    /// </summary>
    public static ComplexGameInfo GetAutosaveGameData(bool formatedStringFile = false, bool multiplayerGame = false)
    {
        string path = GetPathForAutoSaveFile(false,formatedStringFile,multiplayerGame);

        ComplexGameInfo savedGame = null;
        if (formatedStringFile)
            savedGame = LoadGameFromFileWithFormatedString(path);
        else
            savedGame = LoadGameFromFile(path);

        return savedGame;
    }

    /// <summary>
    /// Uses the default flags, so only the single-player binary autosave is consulted; a
    /// multiplayer autosave is not seen here.
    /// </summary>
    public static bool IsAnyGameToContinue()
    {
        bool ret = false;
        ComplexGameInfo autosaveInfo = GetAutosaveGameData();
        if (autosaveInfo != null)
            ret = autosaveInfo.IsGameUnfinished();

        return ret;
    }
    #endregion

    #region SAVE
    /// <summary>
    /// Does nothing when no GameState instance exists, and the online flag in GlobalPrefs changes
    /// only after the file write returns.
    /// </summary>
    public static void MakeAutoSave(bool backLogSave = false)
    {
        if (GameState.GameStateInstance != null)
        {
            ComplexGameInfo gInfo = new ComplexGameInfo(GameState.GameStateInstance);
            // The formatted-string flag is always false here, so autosaves written by this method
            // are raw binary and never carry the _FS suffix.
            SaveGameToFile(gInfo, GetPathForAutoSaveFile(backLogSave,false,GameState.GameStateInstance.MultiplayerGame));

            GlobalPrefs.LastSavedGameWasOnline = GameState.GameStateInstance.MultiplayerGame;
        }
    }

    /// <summary>
    /// Suffixes are appended before the prefix: backLogSave true, formatedStringLog false,
    /// multiplayerGame true gives BACKLOG_AUTOSAVE_MULTI.gam.
    /// </summary>
    public static string GetPathForAutoSaveFile(bool backLogSave = false, bool formatedStringLog = false, bool multiplayerGame = false)
    {
        string fileName = string.Empty;

        fileName = "AUTOSAVE";
        if (formatedStringLog)
            fileName += "_FS";
        if (multiplayerGame)
            fileName += "_MULTI";
        fileName += ".gam";

        if (backLogSave)
            fileName = "BACKLOG_" + fileName;

        return GetPathForFile(fileName);
    }

    public static string GetPathForFile(string fileName)
    {
        // Joins with a forward slash rather than Path.Combine, under
        // Application.persistentDataPath.
        return GetAppDataPath() + "/" + fileName;
    }

    #endregion

    /// <summary>
    /// Returns null for an empty path, a missing file, or any exception during deserialization,
    /// including a cast failure when the stored object is not a ComplexGameInfo.
    /// </summary>
    public static ComplexGameInfo LoadGameFromFile(string path)
    {
        ComplexGameInfo savedInfo = null;

        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            using (var stream = new FileStream(path, FileMode.Open))
            {
                // Type resolution on read goes through SavedGameBinder; the save methods below
                // create formatters without it.
                IFormatter formatter = new BinaryFormatter { Binder = new SavedGameBinder() };
                try
                {
                    savedInfo = (ComplexGameInfo)formatter.Deserialize(stream);
                }
                catch
                {
                    savedInfo = null;
                }
                finally
                {                    
                    stream.Dispose();
                }
            }            
        }

        return savedInfo;
    }

    /// <summary>
    /// Inverse of SaveGameToFormatedString: Base64 text is turned back into bytes and deserialized,
    /// so an empty string, including that method's result for null input, yields null.
    /// </summary>
    public static ComplexGameInfo LoadGameFromFormatedString(string savedGame)
    {
        ComplexGameInfo savedInfo = null;

        if (!string.IsNullOrEmpty(savedGame))
        {
            byte[] b;
            try
            {
                b = System.Convert.FromBase64String(savedGame);
            }
            catch (System.FormatException)
            {
                // Malformed Base64 ends the method early with null, before any stream is created.
                return null;
            }
            using (MemoryStream stream = new MemoryStream(b))
            {
                IFormatter formatter = new BinaryFormatter { Binder = new SavedGameBinder() };
                try
                {
                    savedInfo = (ComplexGameInfo)formatter.Deserialize(stream);
                }
                catch
                {
                    savedInfo = null;
                }
                finally
                {
                    stream.Dispose();
                }
            }
        }

        return savedInfo;
    }

    /// <summary>
    /// Reads the whole file as text and hands it to LoadGameFromFormatedString. Opening the
    /// FileStream happens before the try block, so only failures during reading and decoding are
    /// turned into null here.
    /// </summary>
    public static ComplexGameInfo LoadGameFromFileWithFormatedString(string path)
    {
        ComplexGameInfo savedInfo = null;

        if(!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            using( var stream = new FileStream(path, FileMode.Open))
            {                
                try
                {
                    using (var reader = new StreamReader(stream))
                    {
                        string sInfo = reader.ReadToEnd();
                        reader.Dispose();
                        savedInfo = LoadGameFromFormatedString(sInfo);
                    }
                }
                catch
                {
                    savedInfo = null;
                }
                finally
                {
                    stream.Dispose();
                }
            }
        }

        return savedInfo;
    }

    /// <summary>
    /// Same decoding steps as LoadGameFromFormatedString, but casts to ComplexPlayerTurnInfo, so a
    /// string that holds a full game fails the cast and yields null.
    /// </summary>
    public static ComplexPlayerTurnInfo GetPlayerTurnInfoFromFormatedString(string savedTurnInfo)
    {
        ComplexPlayerTurnInfo savedInfo = null;

        if (!string.IsNullOrEmpty(savedTurnInfo))
        {
            byte[] b;
            try
            {
                b = System.Convert.FromBase64String(savedTurnInfo);
            }
            catch (System.FormatException)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(b))
            {
                IFormatter formatter = new BinaryFormatter { Binder = new SavedGameBinder() };
                try
                {
                    savedInfo = (ComplexPlayerTurnInfo)formatter.Deserialize(stream);
                }
                catch
                {
                    savedInfo = null;
                }
                finally
                {
                    stream.Dispose();
                }
            }
        }

        return savedInfo;
    }    

    /// <summary>
    /// FileMode.Create replaces any existing file at the path; null info or an empty path writes
    /// nothing and raises nothing.
    /// </summary>
    public static void SaveGameToFile(ComplexGameInfo gameInfo, string pathToFile)
    {
        if (gameInfo != null && !string.IsNullOrEmpty(pathToFile))
        {
            using (Stream stream = File.Open(pathToFile, FileMode.Create))
            {
                IFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, gameInfo);
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns an empty string for null input; the result is the Base64 of the whole serialized
    /// object graph.
    /// </summary>
    public static string SaveGameToFormatedString(ComplexGameInfo gameInfo)
    {
        string retVal = string.Empty;
        if (gameInfo != null)
        {
            using (Stream stream = new MemoryStream())
            {
                IFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, gameInfo);
                retVal = System.Convert.ToBase64String(((MemoryStream)stream).ToArray());
                stream.Dispose();
            }
        }

        return retVal;
    }

    /// <summary>
    /// Produces the text that GetPlayerTurnInfoFromFormatedString reads back; null input gives an
    /// empty string.
    /// </summary>
    public static string ConvertPlayerTurnInfoToFormatedString(ComplexPlayerTurnInfo playerTurnInfo)
    {
        string retVal = string.Empty;
        if (playerTurnInfo != null)
        {
            using (Stream stream = new MemoryStream())
            {
                IFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, playerTurnInfo);
                retVal = System.Convert.ToBase64String(((MemoryStream)stream).ToArray());
                stream.Dispose();
            }
        }

        return retVal;
    }
}
