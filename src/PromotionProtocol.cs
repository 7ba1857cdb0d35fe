/*
 * Talks to a cross-promotion server through form POSTs that carry the device's Android ID and this
 * app's key. It reports game start, fetches the promoted app list, collects pending rewards as
 * coins, and opens a promoted app's link on click. Replies are plain text split on '|' and '&',
 * and a first field of "1" marks success. Icon textures are cached per URL. An "ad" entry is
 * handled locally, with a cooldown stored in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PromotionProtocol : MonoBehaviour
{
    private const char separator = '|';
    private const char subSperator = '&';
    public const int rewardCoin = 100;
    public const int adViewRewardCoin = 10;
    /// <summary>
    /// Ad cooldown in seconds: 3 * 60 * 60 = 10800, three hours.
    /// </summary>
    public const int adCoolTime = 3 * 60 * 60;
    public const string titleIconName = "title_icon";

    public string promotionUserKey = string.Empty;
    public string promotionAppKey = "vajrpw5sps5";
    public Dictionary<string, Texture2D> iconTextureList = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Starts as an empty lambda, so invoking it without subscribers does nothing.
    /// </summary>
    public static System.Action<List<PromotionListData>> ActionGetListComplete = (a) => { };

    private static PromotionProtocol instance;

    public static PromotionProtocol Instance
    {
        get
        {
            // Reuses an instance found in the scene or creates a host object for one, then marks
            // it to survive scene loads.
            if (instance == null)
            {
                instance = FindObjectOfType<PromotionProtocol>();
                if (instance == null)
                {
                    instance = new GameObject("PromotionProtocol").AddComponent<PromotionProtocol>();
                    instance.name = "PromotionProtocol";
                }
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    void Awake()
    {
        GetAndroid_ID();
    }

    void GetAndroid_ID()
    {
        // Reads Settings.Secure android_id over the JNI bridge to use as the user key; this bridge
        // needs an Android player.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        promotionUserKey = secure.CallStatic<string>("getString", contentResolver, "android_id");
        GameManager.DebugLog("GetAndroid_ID = " + promotionUserKey);
    }

    public void GameStart()
    {
        WWWForm wform = new WWWForm();    //POST로 보낼 폼
        wform.AddField("UserKey", promotionUserKey);
        wform.AddField("AppKey", promotionAppKey);

        StartCoroutine(LoadWebText("http://www.promo-server.example:9696/Client/GameStart.aspx", wform));
    }

    /// <summary>
    /// The reply body is ignored and errors are only logged.
    /// </summary>
    IEnumerator LoadWebText(string url, WWWForm wform)
    {
        WWW www = new WWW(url, wform);
        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("PromotionProtocol.error = " + www.error);
            yield break;
        }
    }

    public void GetList()
    {
        WWWForm wform = new WWWForm();    //POST로 보낼 폼
        wform.AddField("UserKey", promotionUserKey);
        wform.AddField("AppKey", promotionAppKey);

        StartCoroutine(LoadGetList("http://www.promo-server.example:9696/Client/GetList.aspx", wform));
    }

    IEnumerator LoadGetList(string url, WWWForm wform)
    {
        WWW www = new WWW(url, wform);
        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("PromotionProtocol.error = " + www.error);
            yield break;
        }

        List<PromotionListData> datas = new List<PromotionListData>();

        // Expected shape is a status field followed by name&key&icon&description records. For
        // example, "1|A&k1&a.png&text|" gives one record. An empty field or a record with fewer
        // than four parts stops parsing, keeping the records read so far.
        string[] strs = www.text.Split(separator);
        if (strs[0] == "1")
        {
            for (int i = 1; i < strs.Length; i++)
            {
                if (string.IsNullOrEmpty(strs[i]))
                    break;

                string[] subStrs = strs[i].Split(subSperator);

                if (subStrs.Length < 4)
                    break;

                PromotionListData data = new PromotionListData();

                data.name = subStrs[0];
                data.key = subStrs[1];
                data.icon = subStrs[2];
                data.description = subStrs[3];

                datas.Add(data);
            }
        }
        // Fires even when the status is not "1", then with an empty list; after a network error it
        // is not fired.
        ActionGetListComplete.Invoke(datas);
    }

    public void CheckReward()
    {
        CheckReward(false);
    }

    /// <summary>
    /// RewardClear is 1 only for the follow-up sent after a positive reward was found; the reply to
    /// that follow-up is not parsed.
    /// </summary>
    void CheckReward(bool isClear)
    {
        WWWForm wform = new WWWForm();    //POST로 보낼 폼
        wform.AddField("UserKey", promotionUserKey);
        wform.AddField("AppKey", promotionAppKey);
        wform.AddField("RewardClear", isClear == true ? 1 : 0);

        StartCoroutine(LoadCheckReward("http://www.promo-server.example:9696/Client/RewardCheck.aspx", wform, isClear));
    }

    public Texture2D GetIconTexture(PromotionListItem item, string url)
    {
        // Returns a cached texture, loads the bundled title icon from Resources, or starts a
        // download and returns null. The download later hands the texture to item.SetTexture, and
        // repeated calls before it finishes start more downloads for the same URL.
        if (iconTextureList.ContainsKey(url) && iconTextureList[url] != null)
            return iconTextureList[url];
        else if (url == titleIconName)
        {
            Texture2D icon = Resources.Load("Graphic/" + titleIconName) as Texture2D;
            iconTextureList.Add(titleIconName, icon);

            return icon;
        }
        StartCoroutine(LoadIconTexture(item, url));

        return null;
    }

    IEnumerator LoadIconTexture(PromotionListItem item, string url)
    {
        Debug.Log("LoadIconTexture   url = " + "http://www.promo-icons.example/Icon/" + url);

        WWW www = new WWW("http://www.promo-icons.example/Icon/" + url);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("LoadIconTexture   fail  url = " + url);
            yield break;
        }

        // Cached before delivery, so later GetIconTexture calls for this URL return it directly.
        iconTextureList[url] = www.texture;

        item.SetTexture(iconTextureList[url], url);
    }

    IEnumerator LoadCheckReward(string url, WWWForm wform, bool isClear)
    {
        GameManager.DebugLog("LoadCheckReward   isClear = " + isClear);

        WWW www = new WWW(url, wform);
        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("PromotionProtocol.error = " + www.error);
            yield break;
        }

        if (isClear == true)
        {
            yield break;
        }

        string[] strs = www.text.Split(separator);

        if (strs[0] == "1")
        {
            // strs[1] holds the pending reward; int.Parse throws on non-numeric text.
            int reward = int.Parse(strs[1]);

            // Before the player data has loaded (the check at start), the reward stays on the server for the next check.
            if (GameManager.Instance.playerData == null)
                yield break;

            // A positive reward is reported back with RewardClear = 1 before the coins are
            // granted.
            if (reward > 0)
                CheckReward(true);

            // Integer division rounds down to a multiple of rewardCoin: 250 grants 200, and 99
            // grants 0.
            GameManager.Instance.ChargeCoin(reward / rewardCoin * rewardCoin);
        }
    }

    public int GetAdViewReaminTime()
    {
        Debug.Log("GetAdViewReaminTime  " + PlayerPrefs.HasKey("ViewAdvertiseTime"));

        if (PlayerPrefs.HasKey("ViewAdvertiseTime") == false)
            return 0;

        Debug.Log("PlayerPrefs.GetString(PrefsKey.ViewAdvertiseTime) = " + PlayerPrefs.GetString("ViewAdvertiseTime"));

        long recordTime = long.Parse(PlayerPrefs.GetString("ViewAdvertiseTime"));

        Debug.Log(GameManager.Instance.GetCurrentTime() + "//" + recordTime);
        // Seconds left on the cooldown, counted from the stored view time. A view 1000 s ago gives
        // 10800 - 1000 = 9800; once the cooldown has passed the result is zero or negative.
        return adCoolTime - (int)(GameManager.Instance.GetCurrentTime() - recordTime);
    }

    public bool CheckViewAdvertise()
    {
        int remainTime = GetAdViewReaminTime();
        // A view is blocked only while the remainder lies strictly between 0 and adCoolTime, so
        // 9800 blocks, and 0 or a negative value allows.
        return !(remainTime > 0 && remainTime < adCoolTime);
    }

    public void Click(string appKey)
    {
        // Records the view time, shows the rewarded video with no result callback, and grants
        // adViewRewardCoin immediately without waiting for the ad to finish.
        if (appKey == "ad")
        {
            if (CheckViewAdvertise() == false)
            {
                UIManager.Instance.OpenSmallMessage(string.Format(GameManager.Instance.GetTextKey("promotion_ad_remain"), GameManager.Instance.GetHourSecString(GetAdViewReaminTime())));
                return;
            }

            PlayerPrefs.SetString("ViewAdvertiseTime", GameManager.Instance.GetCurrentTime().ToString());

            UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", null);
            GameManager.Instance.ChargeCoin(adViewRewardCoin);
            return;
        }

        WWWForm wform = new WWWForm();    //POST로 보낼 폼
        wform.AddField("UserKey", promotionUserKey);
        wform.AddField("AppKey", promotionAppKey);
        wform.AddField("DestAppKey", appKey);

        StartCoroutine(LoadClick("http://www.promo-server.example:9696/Client/Click.aspx", wform));
    }

    IEnumerator LoadClick(string url, WWWForm wform)
    {
        WWW www = new WWW(url, wform);
        yield return www;

        if (www.error != null)
        {
            GameManager.DebugLog("PromotionProtocol.error = " + www.error);
            yield break;
        }

        string[] strs = www.text.Split(separator);
        // On success, strs[1] is the link opened for the promoted app.
        if (strs[0] == "1")
            Application.OpenURL(strs[1]);
    }
}
