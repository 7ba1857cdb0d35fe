/*
 * Persistent singleton component that wraps the Google Play plugin singletons for sign-in,
 * leaderboards, achievements, cloud saves, AdMob interstitials and local notifications. Start
 * subscribes the listeners, sets up ads and then calls ConnectService. A successful connection
 * hands off to Protocol.LoadServerPlayerData, while a failed connection or the Windows editor
 * falls back to local player data. Loading advances through GameManager.loadingProgress: the
 * save-game handlers move LOAD_PLAYERDATA to LOAD_ACHIEVEMENT and call LoadAchievements, whose
 * result marks COMPLETED. Plugin requests are asynchronous, so several calls add a one-shot
 * listener that removes itself when the answer arrives, and shared fields such as
 * currentLeaderboardId carry the request context to that handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnionAssets.FLE;

public class GPGSManager : MonoBehaviour {

    private const string ALL_TIME_GLOBAL = "ALL_TIME_GLOBAL";
    /// <summary>
    /// Ad unit IDs passed to the AdMob controller in Start: the first for banners through Init, the
    /// second for interstitials through its own setter.
    /// </summary>
    private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// Cached by the Instance getter and filled on first access.
    /// </summary>
    private static GPGSManager _instance;

    private bool isShowInterstitial;

    /// <summary>
    /// Lazy lookup: returns the cached component, else the first GPGSManager found in the loaded
    /// scenes, else creates a new GameObject named after the type and adds one, so a caller gets a
    /// component even when none is placed in a scene.
    /// </summary>
    public static GPGSManager Instance {
        get {
            if( _instance == null ) {
                _instance = FindObjectOfType( typeof( GPGSManager ) ) as GPGSManager;
                
                if( _instance == null ) {

                    _instance = new GameObject().AddComponent<GPGSManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }
            }

            return _instance;
        }
    }
    /// <summary>
    /// Has no body; a call such as Instance.Init() only has the effect of running the Instance
    /// getter.
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// Keeps this object alive across scene loads, so the plugin listeners registered in Start stay
    /// attached.
    /// </summary>
    void Awake(){
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Every plugin listener and both save-game handlers are attached before ConnectService runs at
    /// the end, so the connection result and any callbacks it leads to find a handler in place.
    /// </summary>
    void Start () {

        //Listen to all connection events
        SA_Singleton<GooglePlayConnection>.instance.addEventListener (GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener (GooglePlayConnection.PLAYER_DISCONNECTED, OnPlayerDisconnected);
        // Static event: the connection result, success or failure, arrives here and decides
        // between the server and local data paths.
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

        SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.ACHIEVEMENT_UPDATED, OnAchivmentUpdated);
        SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_SUBMITED, OnScoreSubmited);
        // OnScoreUpdated stays attached to SCORE_REQUEST_RECEIVED for the object's life; the
        // leaderboard loaders add their own one-shot handlers to the same event.
        SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED, OnScoreUpdated);

        GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;

        SA_Singleton<GooglePlayManager>.instance.addEventListener (GooglePlayManager.ACHIEVEMENTS_LOADED, OnAchievmnetsLoadedInfoListner);

        // Both unit IDs are set before LoadInsterstitial below requests the first ad.
        SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
        SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
        
        SA_Singleton<AndroidAdMobController>.instance.AddKeyword("game");
        
        // Only the closed event is subscribed; OnInterstitialClosed uses it to request the next
        // interstitial.
        SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_closed", OnInterstitialClosed);

        GameManager.Instance.LoadHafBanner();

        LoadInsterstitial();

        // These two stay subscribed until OnDestroy; the per-request save handlers subscribe later
        // and unsubscribe themselves.
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
        
        ConnectService();
    }

    /// <summary>
    /// In the Windows editor the plugin is skipped entirely: local data is loaded and loading is
    /// marked COMPLETED at once. On a device an already-connected session goes straight to
    /// OnPlayerConnected; otherwise connect() is called and the outcome comes back through
    /// ActionConnectionResultReceived.
    /// </summary>
    public void ConnectService()
    {
        GameManager.DebugLog("ConnectService!!  "+GooglePlayConnection.state.ToString());

        if(Application.platform == RuntimePlatform.WindowsEditor ) {
            
            Protocol.Instance.LoadLocalPlayerData();
            GameManager.Instance.loadingProgress = LoadingProgress.COMPLETED;
            return;
        }
        
        if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
            OnPlayerConnected();
        } else {
            //If player alrady connected then OnPlayerConnected event will be rized
            //this command just skip it
            SA_Singleton<GooglePlayConnection>.instance.connect();
        }
    }
    
    /// <summary>
    /// Detaches the listeners added in Start; each group is touched only while its plugin singleton
    /// does not report IsDestroyed.
    /// </summary>
    void OnDestroy() {
        //Remove all event handlers
        
        if(!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener (GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener (GooglePlayConnection.PLAYER_DISCONNECTED, OnPlayerDisconnected);
            
            GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        }

        if(!SA_Singleton<GooglePlayManager>.IsDestroyed) {
            SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.ACHIEVEMENT_UPDATED, OnAchivmentUpdated);
            SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SCORE_SUBMITED, OnScoreSubmited);
            
            //Remove all plugins event listeners
            GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
            GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;

            SA_Singleton<GooglePlayManager>.instance.removeEventListener (GooglePlayManager.ACHIEVEMENTS_LOADED, OnAchievmnetsLoadedInfoListner);
        }

        if(!SA_Singleton<GooglePlaySavedGamesManager>.IsDestroyed) {
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
        }
    }

    /// <summary>
    /// Opens the plugin's achievements screen; no connection or network check is made here.
    /// </summary>
    public void OpenAchieve()
    {
        
        
        SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI ();
    
    }


    /// <summary>
    /// Receives the decoded top-score rows built by UpdateBoardInfo.
    /// </summary>
    public delegate void LoadedLeaderboardCallback(List<RankingData> rankingDatas);
    /// <summary>
    /// Set by LoadTopScoreList and cleared right after its single invocation in UpdateBoardInfo.
    /// </summary>
    LoadedLeaderboardCallback leaderboardCallback;

    /// <summary>
    /// Board of the request in flight, set just before each load and read by the handler when
    /// SCORE_REQUEST_RECEIVED fires; the top-score and my-rank chains both use it, so they rely on
    /// one request at a time.
    /// </summary>
    string currentLeaderboardId;
    int leaderboardCount;
    /// <summary>
    /// Index into mainLoadLeaderboardCityId of the next board in the my-rank chain; runs from 0 up
    /// to that list's Count.
    /// </summary>
    int currentLoadLeaderboardCount;

    /// <summary>
    /// Keys into GameManager.Instance.cityRankingDatas; their order is the order in which the
    /// my-rank chain loads boards.
    /// </summary>
    List<int> mainLoadLeaderboardCityId = new List<int>(){3,4,5,6};
    /// <summary>
    /// Rank changes keyed by leaderboard id, rebuilt by LoadMyRank and handed to MainManager when
    /// the chain ends.
    /// </summary>
    Dictionary<string, RankingChangeData> rankingChangeDatas = new Dictionary<string, RankingChangeData>();

    /// <summary>
    /// Guards run in order: without a connection the loading UI is closed silently, without network
    /// a message is shown, and in test mode it returns without closing the loading UI. On any of
    /// these returns the callback is not called.
    /// </summary>
    public void LoadTopScoreList(string leaderboardId, LoadedLeaderboardCallback _callback)
    {
        if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
            UIManager.Instance.CloseLoading();
            return;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.CloseLoading();
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("need_connect_network"));
            return;
        }

        if (GameManager.Instance.isTestMode){
            return;
        }

        // Stored so the asynchronous UpdateBoardInfo can deliver the rows later.
        leaderboardCallback = _callback;
        loadLeaderBoards (leaderboardId);
    }

    void loadLeaderBoards(string leaderboard_id) {
        // Clears the plugin's stored copy of this board before it is loaded again.
        SA_Singleton<GooglePlayManager>.instance.RemoveLeaderboard(leaderboard_id);
        currentLeaderboardId = leaderboard_id;
        // One-shot listener; OnLeaderBoardsLoaded removes it before reading the board.
        SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED, OnLeaderBoardsLoaded);
        // Requests up to 25 all-time global top scores; UpdateBoardInfo reads the same time span
        // and collection back.
        SA_Singleton<GooglePlayManager>.instance.LoadTopScores(leaderboard_id, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 25);

        
    }

    /// <summary>
    /// Records each main board's stored rank as preRank, or 0 when the player has none yet, then
    /// starts a sequential chain that loads one player-centred board per step. Dictionary.Add
    /// throws on a repeated key, so the cities' leaderboard ids must be distinct.
    /// </summary>
    public void LoadMyRank()
    {
        rankingChangeDatas.Clear();
        for(int i=0; i<mainLoadLeaderboardCityId.Count; i++)
        {
            string id = GameManager.Instance.cityRankingDatas[mainLoadLeaderboardCityId[i]].leaderboardId;
            int beforeRank = GameManager.Instance.playerData.ranking.ContainsKey(id) ? GameManager.Instance.playerData.ranking[id] : 0;
            RankingChangeData rankingChangeData = new RankingChangeData();
            rankingChangeData.id = mainLoadLeaderboardCityId[i];
            rankingChangeData.preRank = beforeRank;
            rankingChangeData.cityName = GameManager.Instance.cityRankingDatas[mainLoadLeaderboardCityId[i]].name;
            rankingChangeDatas.Add(id,rankingChangeData);
        }

        // Resets the chain index so the first step loads the board of
        // mainLoadLeaderboardCityId[0].
        currentLoadLeaderboardCount = 0;
        LoadMyRankLeaderboard();
    }
    /// <summary>
    /// One step of the chain: records which board is loading, adds a one-shot handler and asks for
    /// the scores centred on the player, limited to one result.
    /// </summary>
    void LoadMyRankLeaderboard()
    {
        currentLeaderboardId = GameManager.Instance.cityRankingDatas[mainLoadLeaderboardCityId[currentLoadLeaderboardCount]].leaderboardId;
        SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED, LoadedMyRankLeaderboard);
        SA_Singleton<GooglePlayManager>.instance.LoadPlayerCenteredScores(currentLeaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
    }

    /// <summary>
    /// Removes its own listener, counts the step and reads the board named by currentLeaderboardId.
    /// The row whose playerId matches the signed-in player updates both the saved ranking and
    /// currentRank; an empty list sets currentRank to 0, and a list without the player leaves
    /// currentRank as constructed. With four city ids the count goes 1, 2, 3, 4, and on the last
    /// step the check 4 &lt; 4 fails, so the results go to MainManager.
    /// </summary>
    void LoadedMyRankLeaderboard(CEvent e)
    {
        SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED, LoadedMyRankLeaderboard);
        
        // Incremented first; the board read below is still the one named by currentLeaderboardId,
        // not the next one.
        currentLoadLeaderboardCount ++;
        
        GPLeaderBoard board = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard (currentLeaderboardId);
        List<GPScore> scores = board.GetScoresList (GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

        if(scores != null && scores.Count > 0) {
            for(int i=0; i<scores.Count; i++)
            {
                if(scores[i].playerId == SA_Singleton<GooglePlayManager>.instance.player.playerId)
                {
                    if(GameManager.Instance.playerData.ranking.ContainsKey(currentLeaderboardId)) {
                        GameManager.Instance.playerData.ranking[currentLeaderboardId] = scores[i].rank;    
                    } else {
                        GameManager.Instance.playerData.ranking.Add(currentLeaderboardId,scores[i].rank);
                    }

                    rankingChangeDatas[currentLeaderboardId].currentRank = scores[i].rank;
                }
            }
        } else {
            rankingChangeDatas[currentLeaderboardId].currentRank = 0;
        }

        if(currentLoadLeaderboardCount < mainLoadLeaderboardCityId.Count) {
            LoadMyRankLeaderboard();
        } else {
            MainManager.Instance.LoadedMyRank(rankingChangeDatas);
        }
    }

    public void SubmitScore(string leaderboardId, int score) {
        if (GameManager.Instance.isTestMode){
            return;
        }
        
        if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
            UIManager.Instance.CloseLoading();
            return;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.CloseLoading();
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("need_connect_network"));
            return;
        }

        // Packs score, flag and type into one long: the score's digits followed by flag and type
        // as two digits each. Example: score 1234, flag 5, type 3 gives "1234"+"05"+"03", so
        // 12340503 is submitted. UpdateBoardInfo splits fixed two-digit fields off the end, so
        // flag and type must stay within 0 to 99.
        string scoreStr = score.ToString() + string.Format("{0:00}",GameManager.Instance.playerData.flag) + string.Format("{0:00}",GameManager.Instance.playerData.type);

        
        SA_Singleton<GooglePlayManager>.instance.SubmitScoreById (leaderboardId, long.Parse(scoreStr));
    }


    /// <summary>
    /// Guards match LoadTopScoreList, and when one returns, loadingProgress is left unchanged.
    /// Otherwise the answer arrives in OnAchivmentsLoaded, which ends the loading phase.
    /// </summary>
    public void LoadAchievements()
    {
        if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
            UIManager.Instance.CloseLoading();
            return;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.CloseLoading();
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("need_connect_network"));
            return;
        }

        SA_Singleton<GooglePlayManager>.instance.addEventListener (GooglePlayManager.ACHIEVEMENTS_LOADED, OnAchivmentsLoaded);

        SA_Singleton<GooglePlayManager>.instance.LoadAchievements ();
    }

    //구글플레이에서 업적 달성시 리포트
    //achievementId = 구글지급키
    public void ReportAchievement(string achievementId)
    {
        GameManager.DebugLog("ReportAchievement achievementId = "+achievementId);

        if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
            return;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.CloseLoading();
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("need_connect_network"));
            return;
        }

        // When the plugin holds no entry for the id, nothing is sent.
        GPAchievement achievement = SA_Singleton<GooglePlayManager>.instance.GetAchievement(achievementId);

        if(achievement != null) {
            GameManager.DebugLog("achievement " + achievement.state + "//" +achievement.name);

            // Already-unlocked achievements are skipped, so repeated reports make no further
            // request once the plugin shows STATE_UNLOCKED.
            if(achievement.state != GPAchievementState.STATE_UNLOCKED) {
                SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(achievementId);
            }
        }

    }


    //구글플레이에서 업적 달성시 수치 상승
    //achievementId = 구글지급키
    public void IncrementAchievement(string achievementId, int increment)
    {
        // Unlike ReportAchievement, returns in test mode before any other check.
        if (GameManager.Instance.isTestMode){
            return;
        }
        
        if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
            return;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.CloseLoading();
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("need_connect_network"));
            return;
        }

        GPAchievement achievement = SA_Singleton<GooglePlayManager>.instance.GetAchievement(achievementId);
        
        if(achievement != null) {
            GameManager.DebugLog("achievement  " + achievement.state + "//" +achievement.name);
            
            // Increments stop once the achievement reports STATE_UNLOCKED.
            if(achievement.state != GPAchievementState.STATE_UNLOCKED) {
                SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(achievementId, increment);
            }
        }
    }

    void OnAchievmnetsLoadedInfoListner() {
    }
    
    /// <summary>
    /// One-shot handler for LoadAchievements: it unsubscribes, marks loading COMPLETED and closes
    /// the loading UI whether or not result.isSuccess is true; the result itself is only logged.
    /// </summary>
    void OnAchivmentsLoaded(CEvent e) {
        SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.ACHIEVEMENTS_LOADED, OnAchivmentsLoaded);

        GooglePlayResult result = e.data as GooglePlayResult;

        GameManager.Instance.loadingProgress = LoadingProgress.COMPLETED;

        UIManager.Instance.CloseLoading();

        GameManager.DebugLog("  OnAchivmentsLoaded   "+result.isSuccess);
    }

    void OnAchivmentUpdated(CEvent e) {
    }

    void OnLeaderBoardsLoaded(CEvent e) {
        SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED, OnLeaderBoardsLoaded);
        UpdateBoardInfo();
    }
    /// <summary>
    /// Converts the loaded board into RankingData rows in the plugin's order. Names come from the
    /// plugin's players cache and fall back to the raw player id when the id is not cached.
    /// </summary>
    private void UpdateBoardInfo() {
        GPLeaderBoard board = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard (currentLeaderboardId);
        List<GPScore> scores = board.GetScoresList (GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

        List<RankingData> rankingDatas = new List<RankingData>();

        for(int i=0;i<scores.Count;i++) {
            RankingData rankingData = new RankingData();
            rankingData.rank = scores[i].rank;
            rankingData.id = scores[i].playerId;
            rankingData.name = SA_Singleton<GooglePlayManager>.instance.players.ContainsKey(scores[i].playerId) ? SA_Singleton<GooglePlayManager>.instance.players[scores[i].playerId].name : scores[i].playerId;
            // Padded to five digits: a score of 0 loses its leading zeros in the long ("0"+"00"+"01" is 1).
            string scoreStr = scores[i].score.ToString("00000");
            // Unpacks what SubmitScore packed: the last two digits give the type, the two before
            // them the flag, and the rest the score, so 12340503 yields type 3, flag 5 and score
            // 1234. The flag is cast to LocaleKey, whose ToString gives the member name, or the
            // number when no member matches.
            rankingData.type = int.Parse(scoreStr.Substring(scoreStr.Length-2,2));
            rankingData.flag = ((LocaleKey)int.Parse(scoreStr.Substring(scoreStr.Length-4,2))).ToString();
            rankingData.score = int.Parse(scoreStr.Substring(0,scoreStr.Length-4));
            rankingDatas.Add(rankingData);

           GameManager.DebugLog(rankingData.score.ToString());
        }

        // Invoked once and then cleared, so each top-score request needs a fresh callback.
        if(leaderboardCallback != null) {
            leaderboardCallback(rankingDatas);
            leaderboardCallback = null;
        }
    }
    void OnScoreSubmited(CEvent e) {

    }
    void OnScoreUpdated() {
    }

    void OnPlayerConnectionResult(GooglePlayConnectionResult result) {
    
        GameManager.DebugLog("OnPlayerConnectionResult  "+result.IsSuccess);
    }
    void OnPlayerDisconnected() {
        GameManager.DebugLog("OnPlayerDisconnected  ");
    }
    /// <summary>
    /// Hands off to Protocol.LoadServerPlayerData; reached from ConnectService when already
    /// connected and from a successful connection result.
    /// </summary>
    void OnPlayerConnected() {

        Protocol.Instance.LoadServerPlayerData();
    }

    /// <summary>
    /// On success the server data path starts; on failure local data is loaded and loading is
    /// marked COMPLETED at once. The loading UI is closed only when a MainManager instance exists.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        GameManager.DebugLog("ActionConnectionResultReceived "+result.IsSuccess+" | "+result.code+" | "+GooglePlayConnection.state);

        if(result.IsSuccess) {
            GameManager.DebugLog("Connected!");
            OnPlayerConnected();
        } else {
            GameManager.DebugLog("Cnnection failed with code: " + result.code.ToString());
            Protocol.Instance.LoadLocalPlayerData();
            GameManager.Instance.loadingProgress = LoadingProgress.COMPLETED;
        }

        if(MainManager.Instance != null)
        {
            UIManager.Instance.CloseLoading();
        }
    }

    void ActionConnectionStateChanged(GPConnectionState result) {
    }

    /// <summary>
    /// Builds the text from the plugin's deviceGoogleAccountList rather than from the accounts
    /// argument.
    /// </summary>
    void ActionAvailableDeviceAccountsLoaded(List<string> accounts) {
        string accountsText = "Device contains following google accounts:\n";
        foreach(string acc in SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList) {
            accountsText += acc + "\n";
        }
    }

    void ActionOAuthTokenLoaded(string token) {
    }

    //Ad Mob
    public void LoadInsterstitial()
    {
        // Requests an interstitial; called from Start and again after each close.
        SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
    }

    void OnInterstitialLoaded()
    {
    }
    
    void OnInterstitialOpened()
    {
    }
    /// <summary>
    /// Requests the next interstitial as soon as one is closed, so an ad can be ready for the next
    /// showing.
    /// </summary>
    void OnInterstitialClosed()
    {
        SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
    }

    /// <summary>
    /// Argument order differs from the plugin call: time comes first here but is passed last, after
    /// title and message.
    /// </summary>
    public void SetNotification(int time, string title, string message) {
        SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(title,message,time);
    }

    public void CancelAllLocalNotification() {

        SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
    }

    
    /// <summary>
    /// Test mode skips saving; otherwise CreateNewSnapshot runs as a coroutine on this object.
    /// </summary>
    public void SaveUserData(string saveData) {

        if (GameManager.Instance.isTestMode){
            return;
        }

        StartCoroutine( CreateNewSnapshot(saveData) );
    }

    /// <summary>
    /// Captures the screen as the cover image, then creates a snapshot named DeadlyHighway that
    /// holds saveData. ActionGameSaveResult is subscribed on each call and removes itself when a
    /// result arrives.
    /// </summary>
    public IEnumerator CreateNewSnapshot(string saveData) {
        //wait end of frame so we can screanshot the screen
        yield return new WaitForEndOfFrame();
        
        //Prepare screenshot for snapshot
        int width = Screen.width;
        int height = Screen.height;
        // Full-screen RGB24 texture without mipmaps; ReadPixels copies the finished frame into it
        // and Apply uploads the pixels.
        Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        Screenshot.Apply();
        
        //Register new event handler
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        GameManager.DebugLog("CreateNewSnapshot  "+GameManager.Instance.GetTextKey("title") +"\n"+saveData+"\n"+Screenshot);

        // The description is a timestamp: GetCurrentTime() is multiplied by 10,000,000 ticks per
        // second and offset by 621355968000000000, the DateTime tick count of the Unix epoch, so
        // the value is treated as Unix seconds.
        SA_Singleton<GooglePlaySavedGamesManager>.instance.CreateNewSnapshot("DeadlyHighway", System.DateTime.FromBinary(GameManager.Instance.GetCurrentTime() * 10000000 + 621355968000000000).ToString("MM/dd/yyyy H:mm:ss"), Screenshot, saveData, 20000);

        // Frees the screenshot texture once the snapshot request has been made.
        Destroy(Screenshot);
    }

    /// <summary>
    /// Shows the plugin's saved-games picker, limited to five entries.
    /// </summary>
    void ShowSavedGamesUI() {
        //max number of displayed snapshots
        int maxNumberOfSavedGamesToShow = 5;
        SA_Singleton<GooglePlaySavedGamesManager>.instance.ShowSavedGamesUI("See My Saves", maxNumberOfSavedGamesToShow, true, true);
    }

    /// <summary>
    /// Starts the cloud-load chain: the available saves come back in
    /// ActionAvailableGameSavesLoaded, which loads the first save by title, and
    /// ActionGameSaveLoaded handles that result.
    /// </summary>
    public void LoadSavedGames() {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
        
        SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadAvailableSavedGames();
    }

    /// <summary>
    /// One-shot handler that unsubscribes first. With at least one save it loads
    /// AvailableGameSaves[0] and leaves progress to ActionGameSaveLoaded. With no saves, or when
    /// the request failed, it loads local data and, only while still in LOAD_PLAYERDATA, moves to
    /// LOAD_ACHIEVEMENT and requests achievements.
    /// </summary>
    void ActionAvailableGameSavesLoaded (GooglePlayResult res) {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
        GameManager.DebugLog ("ActionAvailableGameSavesLoaded " + res.message);
        if(res.isSuccess) {
            //load complete!

            //now we can loop trough all available save games with this code:
            foreach(GP_SnapshotMeta meta in SA_Singleton<GooglePlaySavedGamesManager>.instance.AvailableGameSaves) {
                GameManager.DebugLog("Meta.Title: " + meta.Title);
                GameManager.DebugLog("Meta.Description: " + meta.Description);
                GameManager.DebugLog("Meta.CoverImageUrl): " + meta.CoverImageUrl);
                GameManager.DebugLog("Meta.LastModifiedTimestamp: " + meta.LastModifiedTimestamp);
            }
            
            if(SA_Singleton<GooglePlaySavedGamesManager>.instance.AvailableGameSaves.Count > 0) {
                SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName(SA_Singleton<GooglePlaySavedGamesManager>.instance.AvailableGameSaves[0].Title);
            } else {
                Protocol.Instance.LoadLocalPlayerData();
                if(GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA) {
                    GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
                    LoadAchievements();
                }
            }
        } else {
            GameManager.DebugLog("Complete LoadPlayerData GameManager.Instance.loadingProgress= "+GameManager.Instance.loadingProgress);
            Protocol.Instance.LoadLocalPlayerData();
            if(GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA) {
                GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
                LoadAchievements();
            }
        }
    }
    /// <summary>
    /// On YES loads the first available save by title, so AvailableGameSaves must hold at least one
    /// entry; any other answer does nothing.
    /// </summary>
    void OnSpanshotLoadDialogComplete(AndroidDialogResult res) {
        if(res == AndroidDialogResult.YES) {
            //load last available game save, 
            
            GP_SnapshotMeta meta = SA_Singleton<GooglePlaySavedGamesManager>.instance.AvailableGameSaves[0];
            SA_Singleton<GooglePlaySavedGamesManager>.instance.LoadSpanshotByName(meta.Title);
        }
        
    }
    void ActionNewGameSaveRequest() {
        GameManager.DebugLog("New  Game Save Requested, Creating new save..");
    }
    
    /// <summary>
    /// Chooses the player data after a snapshot load, then advances loading. Local PlayerPrefs data
    /// wins when it has records and belongs to the signed-in player; cloud data wins when the local
    /// copy is absent or has no records. An empty cloud string, a parse failure or a failed load
    /// falls back to LoadLocalPlayerData.
    /// </summary>
    void ActionGameSaveLoaded (GP_SpanshotLoadResult result) {
        GameManager.DebugLog("ActionGameSaveLoaded: " + result.message);
        if(result.isSuccess) {
            GameManager.DebugLog("Snapshot.Title: " + result.Snapshot.meta.Title);
            GameManager.DebugLog("Snapshot.Description: " + result.Snapshot.meta.Description);
            GameManager.DebugLog("Snapshot.CoverImageUrl): " + result.Snapshot.meta.CoverImageUrl);
            GameManager.DebugLog("Snapshot.LastModifiedTimestamp: " + result.Snapshot.meta.LastModifiedTimestamp);
            
            GameManager.DebugLog("Snapshot.stringData: " + result.Snapshot.stringData);
            GameManager.DebugLog("Snapshot.bytes.Length: " + result.Snapshot.bytes.Length);
            GameManager.DebugLog("Snapshot.stringData: " + result.Snapshot.stringData);

            bool isLoaded = false;

            try {
                if(!string.IsNullOrEmpty(result.Snapshot.stringData)) {
                    GameManager.DebugLog("1");
                    UserData cloud = JsonFx.Json.JsonReader.Deserialize<UserData>(result.Snapshot.stringData);
                    GameManager.DebugLog("2");

                    if (PlayerPrefs.HasKey("PlayerData"))
                    {
                        GameManager.DebugLog("3");
                        UserData local = JsonFx.Json.JsonReader.Deserialize<UserData>(PlayerPrefs.GetString("PlayerData"));

                        GameManager.DebugLog("4");
                        if(local.record.Count > 0) {
                            if(local != null ) {
                                // A local save with records but a missing or different platformId
                                // makes the player choose: the first callback applies the local
                                // data, the second the cloud data, and each advances
                                // LOAD_PLAYERDATA to LOAD_ACHIEVEMENT itself.
                                if(local.platformId == null || !local.platformId.Equals(SA_Singleton<GooglePlayManager>.instance.player.playerId)) {
                                    GameManager.DebugLog("5");
                                    UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("select_save"),PopupType.MESSAGE_CONFIRM,() => {
                                        GameManager.Instance.playerData = local;
                                        GameManager.Instance.UpdatePlayerData();
                                        
                                        if(GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA) {
                                            GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
                                            LoadAchievements();
                                        }

                                    },() =>{
                                        GameManager.Instance.playerData = cloud;
                                        GameManager.Instance.UpdatePlayerData();
                                        
                                        if(GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA) {
                                            GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
                                            LoadAchievements();
                                        }
                                    });
                                    GameManager.DebugLog("6");
                                    // Returns early so the progress step at the end runs only from
                                    // the chosen callback, after the player answers.
                                    return;
                                }
                            } 
                            GameManager.DebugLog("7");
                            // Same player: the local data is kept over the cloud copy.
                            isLoaded = true;
                            GameManager.Instance.playerData = local;
                            GameManager.Instance.UpdatePlayerData();
                            GameManager.DebugLog("8");
                        } else {
                            // The local save has no records, so the cloud copy is used.
                            GameManager.Instance.playerData = cloud;
                            GameManager.Instance.UpdatePlayerData();
                            isLoaded = true;
                        }
                    }
                    else
                    {
                        GameManager.DebugLog("9");
                        GameManager.Instance.playerData = cloud;
                        GameManager.Instance.UpdatePlayerData();
                        isLoaded = true;
                    }
                }
            } catch(System.Exception e) {
                // A parse failure leaves isLoaded false, so local data is loaded below.
                GameManager.DebugLog("LoadedGameException e=" + e);    
            }

            if(!isLoaded) {
                Protocol.Instance.LoadLocalPlayerData();
            }
        } else {
            // The snapshot could not be loaded: the local data is used.
            Protocol.Instance.LoadLocalPlayerData();
        }
        GameManager.DebugLog("Complete LoadPlayerData GameManager.Instance.loadingProgress= "+GameManager.Instance.loadingProgress);
        // Runs on every path except the early return; the state check keeps LoadAchievements from
        // running again outside the initial load.
        if(GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA) {
            GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
            LoadAchievements();
        }
    }
    
    /// <summary>
    /// One-shot handler subscribed on each save in CreateNewSnapshot; it removes itself and only
    /// logs.
    /// </summary>
    void ActionGameSaveResult (GP_SpanshotLoadResult result) {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        
        GameManager.DebugLog("ActionGameSaveResult: " + result.message);
    }
    /// <summary>
    /// Resolves a save conflict by timestamp: the snapshot with the larger LastModifiedTimestamp
    /// wins, and a tie keeps result.Snapshot, so 1000 against 2000 picks the conflicting one. Its
    /// data is applied when non-empty and parseable, loading advances, and Resolve receives the
    /// chosen snapshot even if parsing failed.
    /// </summary>
    void ActionConflict (GP_SnapshotConflict result) {
        GameManager.DebugLog("Conflict Detected: ");
        
        GP_Snapshot local = result.Snapshot;
        GP_Snapshot server = result.ConflictingSnapshot;
        
        GP_Snapshot chosen = local;
        if(local.meta.LastModifiedTimestamp < server.meta.LastModifiedTimestamp) {
            chosen = server;
        }
        
        try {
            if(!string.IsNullOrEmpty(chosen.stringData)) {
                GameManager.Instance.playerData = JsonFx.Json.JsonReader.Deserialize<UserData>(chosen.stringData);
                GameManager.Instance.UpdatePlayerData();
            }
        } catch(System.Exception e) {
            GameManager.DebugLog("LoadedGameException e=" + e);    
        }
        if(GameManager.Instance.loadingProgress == LoadingProgress.LOAD_PLAYERDATA) {
            GameManager.Instance.loadingProgress = LoadingProgress.LOAD_ACHIEVEMENT;
            LoadAchievements();
        }
        result.Resolve(chosen);
        
    }

}
