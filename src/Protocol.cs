/*
 * Handles the player's save data on three paths: PlayerPrefs JSON, Google Play saved games through
 * GPGSManager, and an HTTPS game server. Server requests are JSON or pipe-joined text that is
 * Triple DES encrypted, Base64 encoded and URL-escaped into a single "param" form field. Replies
 * are a result/data envelope whose data is decrypted the same way. ServerLoad logs in first and
 * stores playerId and playerToken, which later saves send back. The loading paths advance
 * GameManager.loadingProgress, and GetServerTime sets the game clock from a public time service or
 * from device UTC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Mirrors the time service's JSON reply; GetServerTime reads status, gmtOffset and timestamp.
/// </summary>
public class TimeZoneProtocol
{
    public string status;
    public string message;
    public string countryCode;
    public string zoneName;
    public string abbreviation;
    public int gmtOffset;
    public string dst;
    public long timestamp;
}
/// <summary>
/// Envelope of each game-server reply: result is compared with "success", and data holds the
/// encrypted payload.
/// </summary>
public class ServerProtocol
{
    public string result;
    public string data;
}

/// <summary>
/// Request body for the load endpoint, which sends the player ID as a one-element list.
/// </summary>
public class ServerUserLoadData
{
    public string platform;
    public List<int> platformIds;
}

public class ServerUserLoginData
{
    public string platform;
    public string platformId;
}

/// <summary>
/// Login reply; userData is saved-player JSON stored as a string and deserialized separately.
/// </summary>
public class ServerUserData
{
    public int userId;
    public string platform;
    public string platformId;
    public bool completeTutorial;
    public string token;
    public string userData;
}

public class ServerUserDataList
{
    public List<ServerUserData> users;
}

/// <summary>
/// Summary appended after "|base|" in save requests; ServerSave leaves saveTime, completeTutorial,
/// keyRemainTime and currentPickCar at their defaults.
/// </summary>
public class SaveDataBase
{
    public int userId;
    public long saveTime;
    public bool completeTutorial;
        public string name;
        public int type;
        public int key;
        public long keyRemainTime;
        public long coin;
        public int currentPickCar;
    public string locale;
}

/// <summary>
/// Plain lazily created singleton, not a MonoBehaviour, so callers must run its IEnumerator methods
/// with their own StartCoroutine.
/// </summary>
public class Protocol
{
    private static Protocol _instance;
    /// <summary>
    /// Encrypt and Decrypt both use its UTF-8 bytes as the Triple DES key, so it must encode to a
    /// valid key length of 16 or 24 bytes.
    /// </summary>
    private string encryptionKey = "YOUR_24_BYTE_KEY_HERE___";
    public string playerToken;
    /// <summary>
    /// Becomes true after a login reply, which switches later ServerLoad calls to the load
    /// endpoint.
    /// </summary>
    public bool isServerLogin;
    public int playerId;

    public static Protocol Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Protocol();
            }
            return _instance;
        }
    }

    private string ServerUrl
    {
        get
        {
            return "https://game-server.example:18081/";
        }
    }

    #region LocalServer
    /// <summary>
    /// Loads the local save and advances loading only from LOAD_PLAYERDATA. With Google Play
    /// connected and a network, it moves on to achievements; otherwise loading completes.
    /// </summary>
    public void LoadLocalPlayerData()
    {
        GameManager.Instance.playerData = LoadLocalData();
        GameManager.Instance.UpdatePlayerData();

        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            if (GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    GameManager.Instance.loadingProgress = LoadingProgress.COMPLETED;
                }
                else
                {
                    GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
                    GPGSManager.Instance.LoadAchievements();
                }
            }
        }
        else
        {
            if (GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA)
            {
                GameManager.Instance.loadingProgress = LoadingProgress.COMPLETED;
            }
        }
    }

    #endregion

    /// <summary>
    /// Offline, the local save is loaded only after the message callback fires. Online, a connected
    /// Google Play session loads through saved games, and otherwise the local save is used.
    /// </summary>
    public void LoadServerPlayerData()
    {
        Debug.Log("Protocol.LoadPlayerData! GooglePlayConnection.state = " + GooglePlayConnection.state);
        
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("network_fail"), () =>
            {
                LoadLocalPlayerData();
            });
            return;
        }
        
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            GPGSManager.Instance.LoadSavedGames();
        }
        else
        {
            LoadLocalPlayerData();
        }
    }

    /// <summary>
    /// Returns the stored JSON as UserData, or a default instance that is also written back when no
    /// key exists. A stored value that deserializes to null yields the default without being
    /// overwritten.
    /// </summary>
    public UserData LoadLocalData()
    {
        UserData data = new UserData();
        Debug.Log("LoadLocalData   " + PlayerPrefs.HasKey("PlayerData") + "//" + PlayerPrefs.GetString("PlayerData"));


        if (PlayerPrefs.HasKey("PlayerData") && PlayerPrefs.GetString("PlayerData") != null)
        {
            UserData result = JsonReader.Deserialize<UserData>(PlayerPrefs.GetString("PlayerData"));

            if (result != null)
                data = result;
        }
        else
        {
            PlayerPrefs.SetString("PlayerData", JsonWriter.Serialize(data));
        }
        return data;
    }

    /// <summary>
    /// The cloud save runs outside test mode and the splash level while Google Play is connected,
    /// first syncing platformId with the signed-in player. The PlayerPrefs copy is written whenever
    /// playerData is set.
    /// </summary>
    public void SaveUserData()
    {
        if (GameManager.Instance.playerData == null)
        {
            return;
        }

        string saveString = string.Empty;

        if (!GameManager.Instance.isTestMode && GameManager.Instance.currentLevel != CustomLevel.SPLASH)
        {
            if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            {
                if (GooglePlayManager.instance != null && GooglePlayManager.instance.player != null && !GooglePlayManager.instance.player.playerId.Equals(GameManager.Instance.playerData.platformId))
                    GameManager.Instance.playerData.platformId = GooglePlayManager.instance.player.playerId;

                saveString = JsonWriter.Serialize(GameManager.Instance.playerData);

                GPGSManager.Instance.SaveUserData(saveString);
            }
        }

        saveString = JsonWriter.Serialize(GameManager.Instance.playerData);
        GameManager.DebugLog("SaveData!!!   " + saveString);
        PlayerPrefs.SetString("PlayerData", saveString);
    }
    /// <summary>
    /// Writes PlayerPrefs alone, skipping the cloud branch and the test-mode and level checks.
    /// </summary>
    public void SaveLocalUserData()
    {
        if (GameManager.Instance.playerData == null)
        {
            return;
        }

        string saveString = JsonWriter.Serialize(GameManager.Instance.playerData);
        PlayerPrefs.SetString("PlayerData", saveString);
    }

    #region PublicServer

    /// <summary>
    /// Falls back to device UTC, as a string, when offline, after a request error, or on a non-OK
    /// status. On success it subtracts the zone offset from the returned timestamp: 1000032400 with
    /// offset 32400 gives 1000000000.
    /// </summary>
    public IEnumerator GetServerTime()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.Instance.SetCurrentTime(System.DateTime.UtcNow.ToString());
        }
        else
        {
            WWW www = new WWW("http://api.timezonedb.com/?zone=Asia/Seoul&format=json&key=YOUR_TIMEZONEDB_API_KEY");

            yield return www;
            
            if (www.error != null)
            {
                Debug.Log("GetServerTime  error " + www.error);
                GameManager.Instance.SetCurrentTime(System.DateTime.UtcNow.ToString());
            }
            else
            {
                Debug.Log("GetServerTime    " + www.text);

                TimeZoneProtocol time = JsonReader.Deserialize<TimeZoneProtocol>(www.text);

                if (time.status != "OK")
                {
                    GameManager.Instance.SetCurrentTime(System.DateTime.UtcNow.ToString());
                    yield break;
                }

                GameManager.Instance.isSuccessGetServerTime = true;
                GameManager.Instance.SetCurrentTime(time.timestamp - time.gmtOffset);
            }
        }
    }

    #endregion

    #region ServerCommunication
    /// <summary>
    /// data must be UserData JSON whose userId parses as an int, because the summary fields are
    /// read back from it.
    /// </summary>
    public IEnumerator ServerSave(string data, NetResponseCallback callback)
    {
        string real_url = ServerUrl + "userdata_save.action";

        UserData saveData = JsonReader.Deserialize<UserData>(data);
        
        string extraParam = string.Empty;
        SaveDataBase extra = new SaveDataBase();
        extra.userId = int.Parse(saveData.userId);
        extra.name = saveData.name;
        extra.type = saveData.type;
        extra.key = saveData.key;
        extra.coin = saveData.coin;
        extra.locale = saveData.flag.ToString();
        extraParam = "|base|" + JsonWriter.Serialize(extra);
        
        // Yields "playerId|data|playerToken|base|{summary}", for example "7|{...}|tok|base|{...}",
        // before it is encrypted and escaped.
        string paramStr = playerId + "|" + data + "|" + playerToken + extraParam;

        paramStr = Encrypt(paramStr);
        
        paramStr = WWW.EscapeURL(paramStr);
        GameManager.DebugLog("ecrypted paramStr = " + paramStr);
        
        WWWForm form = new WWWForm();
        form.AddField("param", paramStr);

        WWW www = new WWW(real_url, form);

        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("ServerSave Error : " + www.error);
        }
        else
        {
            GameManager.DebugLog("www.text = " + www.text);
            try
            {
                ServerProtocol response = JsonReader.Deserialize<ServerProtocol>(www.text);

                // The callback runs only when the reply carries data, with true for a "success"
                // result and the decrypted payload; network errors are only logged.
                if (response.data != null && callback != null)
                {
                    callback(response.result == "success", Decrypt(response.data));
                }
            }
            catch (JsonDeserializationException e)
            {
                GameManager.DebugLog("DeserializeException!!   " + e);
            }
        }
    }

    /// <summary>
    /// Before login, it posts the Google Play player ID to the login endpoint; after login, it
    /// posts playerId to the load endpoint.
    /// </summary>
    public IEnumerator ServerLoad()
    {
        string real_url = "";

        if (isServerLogin)
            real_url = ServerUrl + "userdata_load.action";
        else
            real_url = ServerUrl + "userdata_login.action";

        string paramStr = string.Empty;

        if (isServerLogin)
        {
            ServerUserLoadData paramData = new ServerUserLoadData();
            paramData.platform = "facebook";
            paramData.platformIds = new List<int>() { playerId };

            paramStr = JsonWriter.Serialize(paramData);
        }
        else
        {
            ServerUserLoginData loginData = new ServerUserLoginData();
            loginData.platform = "facebook";
            // Needs a signed-in Google Play player; otherwise this dereference throws before any
            // request is sent.
            loginData.platformId = GooglePlayManager.instance.player.playerId;

            paramStr = JsonWriter.Serialize(loginData);
        }

        paramStr = Encrypt(paramStr);
        paramStr = WWW.EscapeURL(paramStr);

        
        WWWForm form = new WWWForm();
        form.AddField("param", paramStr);

        GameManager.DebugLog(real_url + "//" + paramStr);
        WWW www = new WWW(real_url, form);

        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("ServerLoad Error : " + www.error);
        }
        else
        {
            GameManager.DebugLog("ServerLoad!!   " + www.text);
            try
            {
                ServerProtocol protocol = JsonReader.Deserialize<ServerProtocol>(www.text);

                if (protocol.data != null)
                {
                    if (isServerLogin == true)
                    {
                        string resultData = Decrypt(protocol.data);
                        GameManager.DebugLog("resultData = " + resultData);

                        ServerUserDataList callbackData = JsonReader.Deserialize<ServerUserDataList>(resultData);
                        List<UserData> userDatas = new List<UserData>();

                        foreach (ServerUserData userData in callbackData.users)
                        {
                            UserData ud = JsonReader.Deserialize<UserData>(userData.userData);
                            userDatas.Add(ud);
                        }

                        if (userDatas.Count > 0)
                        {
                            // Only the first returned user is taken. With none, the current
                            // playerData stays and is still refreshed.
                            GameManager.Instance.playerData = userDatas[0];
                        }
						
                        GameManager.Instance.UpdatePlayerData();
                    }
                    else
                    {
                        string resultData = Decrypt(protocol.data);
                        GameManager.DebugLog("resultData = " + resultData);

                        ServerUserData sud = JsonReader.Deserialize<ServerUserData>(resultData);

                        // The ID and token are stored before isServerLogin is set, so the next
                        // call goes to the load endpoint with them.
                        GameManager.Instance.SetPlayerData(sud);
                        playerId = sud.userId;
                        playerToken = sud.token;
                        
                        isServerLogin = true;

                        GameManager.Instance.UpdatePlayerData();
						
                        // Login moves loading on to achievements whatever the earlier loading
                        // state was.
                        GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
                        GPGSManager.Instance.LoadAchievements();

                        if (GameManager.Instance.currentLevel == CustomLevel.MAIN && MainManager.Instance != null)
                        {
                            MainManager.Instance.UpdatePlayerInfo();
                        }
                    }
                }
                else
                {
                    // A reply without data falls back to the local save and completes loading.
                    GameManager.Instance.playerData = LoadLocalData();
                    GameManager.Instance.UpdatePlayerData();

                    GameManager.Instance.loadingProgress = LoadingProgress.COMPLETED;
                }
            }
            catch (Exception e)
            {
                // Any failure in parsing or decrypting is logged here, and loadingProgress is left
                // as it was.
                GameManager.DebugLog("Exception  " + e);
            }
        }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Sends an encrypted request to any path under ServerUrl and handles the reply as ServerSave
    /// does, without adding the save-specific fields.
    /// </summary>
    public IEnumerator CallData(string url, string param, NetResponseCallback _callback)
    {
        string real_url = ServerUrl + url;
        string paramStr = param;

        paramStr = Encrypt(paramStr);
        paramStr = WWW.EscapeURL(paramStr);

        WWWForm form = new WWWForm();
        form.AddField("param", paramStr);

        GameManager.DebugLog(real_url + "//" + paramStr);
        WWW www = new WWW(real_url, form);

        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("ServerLoad Error : " + www.error);
        }
        else
        {
            try
            {
                ServerProtocol protocol = JsonReader.Deserialize<ServerProtocol>(www.text);

                if (protocol.data != null)
                {
                    string resultData = Decrypt(protocol.data);
                    GameManager.DebugLog("resultData = " + resultData);

                    if (_callback != null)
                    {
                        _callback(protocol.result == "success", resultData);
                    }
                }
            }
            catch (Exception e)
            {
                GameManager.DebugLog("Exception  " + e);
            }
        }
    }
    /// <summary>
    /// Triple DES in ECB mode with PKCS7 padding, returned as Base64. Five bytes of text pad to one
    /// 8-byte block, which encodes to 12 Base64 characters.
    /// </summary>
    public string Encrypt(string textToEncrypt)
    {

        byte[] MyEncryptionKey = Encoding.UTF8.GetBytes(encryptionKey);

        using TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
        TDESAlgorithm.Mode = CipherMode.ECB;
        TDESAlgorithm.Padding = PaddingMode.PKCS7;
        
        byte[] DataToEncrypt = Encoding.UTF8.GetBytes(textToEncrypt);
        
        using ICryptoTransform encryptor = TDESAlgorithm.CreateEncryptor(MyEncryptionKey, MyEncryptionKey);
        using MemoryStream ms = new MemoryStream();
        using CryptoStream cs = new CryptoStream(ms,
            encryptor,
            CryptoStreamMode.Write);

        cs.Write(DataToEncrypt, 0, DataToEncrypt.Length);
        // Writes the padded last block; without it, ms would lack the final bytes.
        cs.FlushFinalBlock();

        return System.Convert.ToBase64String(ms.ToArray());
    }

    public string Decrypt(string input)
    {
        // Undoes URL escaping before the Base64 decode. Input that is not Base64, or that is not a
        // whole number of 8-byte blocks, throws.
        input = WWW.UnEscapeURL(input, System.Text.Encoding.UTF8);
        
        byte[] MyEncryptionKey = Encoding.UTF8.GetBytes(encryptionKey);
        
        using TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
        TDESAlgorithm.Mode = CipherMode.ECB;
        TDESAlgorithm.Padding = PaddingMode.PKCS7;
        
        byte[] DataToDecrypt = Convert.FromBase64String(input);
        
        using ICryptoTransform decryptor = TDESAlgorithm.CreateDecryptor(MyEncryptionKey, MyEncryptionKey);
        using MemoryStream ms = new MemoryStream();
        using CryptoStream cs = new CryptoStream(ms,
            decryptor,
            CryptoStreamMode.Write);
        
        cs.Write(DataToDecrypt, 0, DataToDecrypt.Length);
        // Checks and strips the PKCS7 padding, throwing if it is malformed, which includes data
        // encrypted under a different key.
        cs.FlushFinalBlock();
        
        return Encoding.UTF8.GetString(ms.ToArray());
    }
    #endregion
}
