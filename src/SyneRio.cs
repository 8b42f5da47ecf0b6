/*
 * Static facade over the sign-in, wallet, game and item purchase, and usage-log requests. It
 * forwards each request to SyneRioService and reacts to the answers by opening UI panels. The
 * sign-in state is cached in PlayerPrefs under the SyneRio_SignIn_* keys, and a cached token
 * counts as alive for 7 days. A purchase is a check request whose one-shot handler opens either a
 * purchase panel or an order panel. Sign-out runs as a chain: USER_OFFLINE log, then service
 * sign-out, then the sign-in panel. Log events that wait for location are queued and flushed from
 * Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SyneRio : MonoBehaviour
{
    #region Public Getter/Setter
    public static string AppAuthKey
    {
        get { return SyneRioService.Instance.AppAuthKey; }
        set { SyneRioService.Instance.AppAuthKey = value; }
    }

    public static string VendorID
    {
        get { return SyneRioService.Instance.VendorID; }
        set { SyneRioService.Instance.VendorID = value; }
    }

    public static string SecurityKey
    {
        get { return SyneRioService.Instance.SecurityKey; }
        set { SyneRioService.Instance.SecurityKey = value; }
    }

    public static string URLScheme
    {
        get { return SyneRioAliPay.Instance.URLScheme; }
        set { SyneRioAliPay.Instance.URLScheme = value; }
    }
    #endregion

    #region Public
    /// <summary>
    /// Assigned in Awake. The object is kept across scene loads, so Update keeps flushing queued
    /// log events after a scene change.
    /// </summary>
    public static SyneRio Instance = null;

    //for debug
    public static Action<string> OnDebugMessage;
    
    //Error
    public static Action<SyneRioResponse> OnErrorResponse;
    //Auth
    public static Action<SyneRioSignInResponse> OnSignInResponse;
    public static Action<SyneRioSignOutResponse> OnSignOutResponse;
    public static Action<SyneRioSignUpResponse> OnSignUpResponse;
    //Wallet
    public static Action<SyneRioUserProfileResponse> OnUserProfileResponse;
    public static Action<SyneRioUserWalletResponse> OnUserWalletResponse;
    //Game
    public static Action<SyneRioGameListResponse> OnGameListResponse;
    public static Action<SyneRioPurchaseGameResponse> OnPurchaseGameResponse;
    public static Action<SyneRioOrderGameResponse> OnOrderGameResponse;
    //Item
    public static Action<SyneRioPurchaseItemResponse> OnPurchaseItemResponse;
    public static Action<SyneRioOrderItemResponse> OnOrderItemResponse;
    //UI
    public static Action OnDismissUI;

    /// <summary>
    /// If several SyneRio components wake, the last one becomes Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.transform.gameObject);
    }

    private void Start()
    {
        // Hooks the UI error handler once per component, so network failures and invalid tokens
        // produce panels without any game code subscribing.
        SyneRio.OnErrorResponse += OnUIErrorResponse;
    }

    private void Update()
    {
        // Flushes the queue once location is available or once more than _waitLBSPeriod seconds
        // have passed since the last queueing. For example, an event queued at t=10.0 with no
        // location goes out on the first frame after t=12.5.
        if (_isWaitLBS)
        {
            if (SyneRioUtility.Instance.OKDeviceLBS() || Time.time - _lastLBSTime > _waitLBSPeriod)
            {
                for (int i = 0; i < _logType.Count; i++)
                {
                    // Queued events are sent in the order they were added, with no callback, so
                    // their results are not observed.
                    SyneRioService.Instance.SendLogEvent(_logType[i], null);
                }

                // Clearing the list here means each queued event is sent only once.
                _logType.Clear();
                _isWaitLBS = false;
                _lastLBSTime = Time.time;
            }
        }
    }

    //Auth
    public static void SignIn()
    {
        // If any panel is already showing, this returns without action, so repeated taps don't
        // stack sign-in flows.
        if (SyneRioUIManager.Instance.IsShow())
        {
            return;
        }

        // Removing before adding keeps at most one subscription of the handler, however often
        // SignIn is called.
        SyneRio.OnSignInResponse -= OnUISignInResponse;
        SyneRio.OnSignInResponse += OnUISignInResponse;
        //local token is alive
        if (LocalTokenAlive())
        {
            // When a cached token is younger than 7 days, a success response is built from
            // PlayerPrefs without a network call. Raising it runs OnUISignInResponse, which
            // re-stores the token, extends it and logs USER_ONLINE.
            SyneRioSignInResponse response = new SyneRioSignInResponse();
            response.requestStatus = SyneRioRequestStatus.SUCCESSFUL;
            response.code = SyneRioStatusCode.SUCCESS;
            response.userName = PlayerPrefs.GetString("SyneRio_SignIn_UserName");
            response.token = PlayerPrefs.GetString("SyneRio_SignIn_Token");
            long eventTime;
            // TryParse leaves eventTime at 0 when the stored string is missing or not numeric.
            long.TryParse(PlayerPrefs.GetString("SyneRio_SignIn_EventTime"), out eventTime);
            response.time = eventTime;
            // Sets the service's token so that later requests carry the cached token.
            SyneRioService.Instance.Token = PlayerPrefs.GetString("SyneRio_SignIn_Token");

            SyneRio.OnSignInResponse(response);
        }
        else
        {
            // Without a live token, the sign-in panel is shown, and the handler subscribed above
            // processes its result.
            SyneRioUIPanelSignIn.Instance.Show();
        }
    }

    public static void SignOut()
    {
        // This is the first step of the sign-out chain. OnUISendOfflineLogEventResponse performs
        // the actual sign-out, and only if this USER_OFFLINE log succeeds.
        SyneRioUIManager.OnSendLogEventResponse += OnUISendOfflineLogEventResponse;
        SyneRioService.Instance.SendLogEvent(SyneRioLogEventType.USER_OFFLINE, SyneRioUIManager.OnSendLogEventResponse);
    }

    //Wallet
    public static bool GetUserProfile()
    {
        // The bool comes straight from the service. The profile itself arrives later through
        // OnUserProfileResponse.
        return SyneRioService.Instance.GetUserProfile(OnUserProfileResponse);
    }

    public static bool QueryUserWallet()
    {
        return SyneRioService.Instance.QueryUserWallet(OnUserWalletResponse);
    }

    //Game
    public static bool GetGameList()
    {
        return SyneRioService.Instance.GetGameList(OnGameListResponse);
    }

    public static void PurchaseGame(SyneRioGameInfo info)
    {
        // The info is kept in a static field for the check handler. If a second purchase starts
        // before the first answer arrives, it replaces the first one's info.
        _curGameInfo = info;
        SyneRioUIManager.OnCheckPurchaseGameResponse += OnUICheckPurchaseGameResponse;
        SyneRioService.Instance.CheckPurchaseGame(info.id, SyneRioUIManager.OnCheckPurchaseGameResponse);
    }

    //Item
    public static void PurchaseItem(SyneRioItemInfo info)
    {
        _curItemInfo = info;
        // The handler removes itself when it runs, so each purchase attempt gets exactly one
        // response.
        SyneRioUIManager.OnCheckPurchaseItemResponse += OnUICheckPurchaseItemResponse;
        SyneRioService.Instance.CheckPurchaseItem(info.subject, info.body, info.price, SyneRioUIManager.OnCheckPurchaseItemResponse);
    }

    //LBS and Send log event
    public static void SendLogEvent(SyneRioLogEventType type)
    {
        // If the utility object hasn't been created yet, the event is dropped silently rather than
        // queued.
        if (SyneRioUtility.Instance == null)
        {
            return;
        }

        bool sendLogInmediately = true;
        // Online and offline events need a cached token younger than 7 days that isn't the failure
        // sentinel. Otherwise they are logged and dropped.
        if (type == SyneRioLogEventType.USER_ONLINE || type == SyneRioLogEventType.USER_OFFLINE)
        {
            if (!CheckToken())
            {
                Debug.Log("SyneRio SendLogEvent: token present = " + PlayerPrefs.HasKey("SyneRio_SignIn_Token"));
                Debug.Log("SyneRio SendLogEvent: Token is invalid can't send USER_ONLINE or USER_OFFLINE");
                return;
            }
        }
        
        // These four types skip the location wait and are sent at once, even when the device
        // location isn't ready.
        switch (type)
        {
            case SyneRioLogEventType.GAME_QUIT:
            case SyneRioLogEventType.GAME_DISCONNECT:
            case SyneRioLogEventType.USER_SIGNOUT:
            case SyneRioLogEventType.USER_OFFLINE:
            {
                sendLogInmediately = false;
            }
            break;

            default:
            break;
        }


        // An event is queued only if location isn't ready and its type is allowed to wait. For
        // example, USER_ONLINE without location is queued, while GAME_QUIT goes out immediately.
        if (!SyneRioUtility.Instance.OKDeviceLBS() && sendLogInmediately)
        {
            _logType.Add(type);
            _isWaitLBS = true;
            _lastLBSTime = Time.time;
        }
        else
        {
            // An immediate send leaves the wait flag set when older events are still queued.
            // Resetting the timer gives those events a fresh 2.5 s window.
            _isWaitLBS = _logType.Count > 0;
            _lastLBSTime = Time.time;
            SyneRioService.Instance.SendLogEvent(type, null);
        }
    }
    #endregion


    #region Private
    /// <summary>
    /// Log types waiting for location, shared between SendLogEvent, which adds to it, and Update,
    /// which drains it.
    /// </summary>
    static List<SyneRioLogEventType> _logType = new List<SyneRioLogEventType>();
    static bool _isWaitLBS = false;
    static float _lastLBSTime = 0.0f;
    /// <summary>
    /// Measured in seconds against Time.time.
    /// </summary>
    static float _waitLBSPeriod = 2.5f;

    /// <summary>
    /// Written by PurchaseGame and PurchaseItem and read by the check handlers. If it is null when
    /// the answer arrives, no panel opens.
    /// </summary>
    static SyneRioGameInfo _curGameInfo = null;
    static SyneRioItemInfo _curItemInfo = null;

    /// <summary>
    /// A token is usable only if all three hold: the 7-day window is open, the token key exists,
    /// and the stored value is not the literal FAILED_TOKEN.
    /// </summary>
    public static bool CheckToken()
    {
        //local token is alive
        if (LocalTokenAlive() && 
            PlayerPrefs.HasKey("SyneRio_SignIn_Token") && 
            PlayerPrefs.GetString("SyneRio_SignIn_Token") != "FAILED_TOKEN")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the stored DateTime tick count with now. Duration makes the gap absolute, so a
    /// clock set backwards also counts. For example, a gap of 6 days 23 hours gives Days = 6, which
    /// is alive, while exactly 7 days is expired. Convert.ToInt64 throws if the stored value is not
    /// numeric.
    /// </summary>
    static bool LocalTokenAlive()
    {
        if (PlayerPrefs.HasKey("SyneRio_SignIn_SysTime"))
        {
            System.TimeSpan storeSysTime    = new System.TimeSpan(Convert.ToInt64(PlayerPrefs.GetString("SyneRio_SignIn_SysTime")));
            System.TimeSpan curSysTime      = new System.TimeSpan(System.DateTime.Now.Ticks);
            System.TimeSpan diffTime        = storeSysTime.Subtract(curSysTime).Duration();
            if (diffTime.Days < 7)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The four keys are written together. sysTime is the tick string that starts the 7-day window.
    /// </summary>
    static void StoreLocalToken(string token, string userName, string eventTime, string sysTime)
    {
        PlayerPrefs.SetString("SyneRio_SignIn_Token", token);
        PlayerPrefs.SetString("SyneRio_SignIn_UserName", userName);
        PlayerPrefs.SetString("SyneRio_SignIn_EventTime", eventTime);
        PlayerPrefs.SetString("SyneRio_SignIn_SysTime", sysTime);
    }

    /// <summary>
    /// Deleting SysTime is enough to make LocalTokenAlive, and so CheckToken, return false.
    /// </summary>
    static void ClearLocalToken()
    {
        PlayerPrefs.DeleteKey("SyneRio_SignIn_UserName");
        PlayerPrefs.DeleteKey("SyneRio_SignIn_EventTime");
        PlayerPrefs.DeleteKey("SyneRio_SignIn_Token");
        PlayerPrefs.DeleteKey("SyneRio_SignIn_SysTime");
    }

    //UI
    static void OnUIErrorResponse(SyneRioResponse response)
    {
        // BAD_REQUEST with BASE_COMMON is also the default of every SyneRioResponse, so a response
        // whose code was never filled in shows this connection-error panel. Setting showPanel to
        // null leaves no follow-up panel.
        if(response.code == SyneRioStatusCode.BAD_REQUEST && 
            response.errCode == SyneRioErrCode.BASE_COMMON )
        {
            SyneRioUIPanelErrorReport.Instance.init();
            SyneRioUIPanelErrorReport.Instance.textTitle.text = "发生错误";
            SyneRioUIPanelErrorReport.Instance.textContent.text = "无法连线至网路";
            SyneRioUIPanelErrorReport.Instance.showPanel = null;
            SyneRioUIPanelErrorReport.Instance.Show();
        }
        else if (response.code == SyneRioStatusCode.UNAUTHENTICATED &&
            response.errCode == SyneRioErrCode.INVALID_TOKEN)
        {
            // An invalid token clears the cache so SignIn won't reuse it. The error panel is then
            // pointed at the sign-in panel, and the sign-in handler is re-subscribed exactly once
            // for the retry.
            ClearLocalToken();
            SyneRioUIPanelErrorReport.Instance.init();
            SyneRioUIPanelErrorReport.Instance.textTitle.text = "发生错误";
            SyneRioUIPanelErrorReport.Instance.textContent.text = "用户登入权限失效，请重新登入";
            SyneRioUIPanelErrorReport.Instance.showPanel = SyneRioUIManager.Instance.panelSignIn;
            SyneRio.OnSignInResponse -= OnUISignInResponse;
            SyneRio.OnSignInResponse += OnUISignInResponse;
            SyneRioUIPanelErrorReport.Instance.Show();
        }
    }

    static void OnUISignInResponse(SyneRioSignInResponse response)
    {
        // On a failed sign-in the handler stays subscribed, so the next attempt from the panel is
        // still handled.
        if (response.OKRequest())
        {
            SyneRio.OnSignInResponse -= OnUISignInResponse;
            // Storing the current tick count here starts a new 7-day window.
            StoreLocalToken(response.token, response.userName, response.time.ToString(), System.DateTime.Now.Ticks.ToString());
            SyneRioService.Instance.ExtendToken();
            // USER_ONLINE goes directly to the service, bypassing SendLogEvent's token check and
            // location queue.
            SyneRioService.Instance.SendLogEvent(SyneRioLogEventType.USER_ONLINE, null);

        }
    }

    static void OnUISignOutResponse(SyneRioSignOutResponse response)
    {
        // Unsubscribes first, because SignOut adds this handler with += on every successful
        // offline log.
        SyneRio.OnSignOutResponse -= OnUISignOutResponse;
        if (response.OKRequest())
        {
            // The cache is cleared only on success, but the sign-in panel below is shown either
            // way.
            ClearLocalToken();
        }

        SyneRio.OnSignInResponse -= OnUISignInResponse;
        SyneRio.OnSignInResponse += OnUISignInResponse;
        SyneRioUIPanelSignIn.Instance.init();
        SyneRioUIPanelSignIn.Instance.Show();
    }
    
    static void OnUICheckPurchaseGameResponse(SyneRioCheckPurchaseGameResponse response)
    {
        // One-shot: the handler detaches before inspecting the result.
        SyneRioUIManager.OnCheckPurchaseGameResponse -= OnUICheckPurchaseGameResponse;
        if (response.OKRequest())
        {
            if(_curGameInfo != null)
            {
                // isEnough chooses the panel. With enough coins, the purchase panel shows the
                // balance. Otherwise, the order panel also shows the coins still required and the
                // fee to buy them.
                if (response.isEnough)
                {
                    SyneRioUIPanelPurchaseGame.Instance.init();
                    SyneRioUIPanelPurchaseGame.Instance.UpdatePanel(_curGameInfo, response.userCoins);
                    SyneRioUIPanelPurchaseGame.Instance.Show();
                }
                else if (!response.isEnough)
                {
                    SyneRioUIPanelOrderGame.Instance.init();
                    SyneRioUIPanelOrderGame.Instance.UpdatePanel(_curGameInfo, response.userCoins, response.requireCoins, response.totalFee);
                    SyneRioUIPanelOrderGame.Instance.Show();
                }
            }
        }
        else
        {
            // GAME_ALREADY_HAS is the only error code with a panel here. Any other failure shows
            // nothing from this handler.
            if (response.errCode == SyneRioErrCode.GAME_ALREADY_HAS)
            {
                SyneRioUIPanelPurchaseStatus.Instance.init();
                SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "购买失败";
                SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "您已购买过此游戏";
                SyneRioUIPanelPurchaseStatus.Instance.Show();
            }
        }
    }

    static void OnUICheckPurchaseItemResponse(SyneRioCheckPurchaseItemResponse response)
    {
        SyneRioUIManager.OnCheckPurchaseItemResponse -= OnUICheckPurchaseItemResponse;
        if (response.OKRequest())
        {
            if(_curItemInfo != null)
            {
                if (response.isEnough)
                {
                    SyneRioUIPanelPurchaseItem.Instance.init();
                    SyneRioUIPanelPurchaseItem.Instance.UpdatePanel(_curItemInfo, response.userCoins);
                    SyneRioUIPanelPurchaseItem.Instance.Show();
                }
                else if (!response.isEnough)
                {
                    SyneRioUIPanelOrderItem.Instance.init();
                    SyneRioUIPanelOrderItem.Instance.UpdatePanel(_curItemInfo, response.userCoins, response.requireCoins, response.totalFee);
                    SyneRioUIPanelOrderItem.Instance.Show();
                }
            }
        }
        else
        {
            // The item path checks the same GAME_ALREADY_HAS code, with item wording in the
            // message.
            if (response.errCode == SyneRioErrCode.GAME_ALREADY_HAS)
            {
                SyneRioUIPanelPurchaseStatus.Instance.init();
                SyneRioUIPanelPurchaseStatus.Instance.textTitle.text = "购买失败";
                SyneRioUIPanelPurchaseStatus.Instance.textContent.text = "您已购买过此商品";
                SyneRioUIPanelPurchaseStatus.Instance.Show();
            }
        }
    }
        
    static void OnUISendOfflineLogEventResponse(SyneRioResponse response)
    {
        // If the offline log fails, the chain stops here: no sign-out request is made and the
        // cached token stays.
        SyneRioUIManager.OnSendLogEventResponse -= OnUISendOfflineLogEventResponse;
        if (response.OKRequest())
        {
            SyneRio.OnSignOutResponse += OnUISignOutResponse;
            // Passes the public OnSignOutResponse action, so both the UI handler added just above
            // and any game subscribers receive the result.
            SyneRioService.Instance.SignOut(OnSignOutResponse);
        }
    }
    #endregion
}
