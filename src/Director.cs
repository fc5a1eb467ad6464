/*
 * Starts the app. Awake initializes the platform layer and the Facebook SDK, fixes frame rate,
 * scene transition and input settings, applies the A/B test and pre-fills the tile pool. Start
 * then hooks message, wallet and scene events, runs or turns off ads depending on purchase status,
 * starts the daily reward on later runs and switches to MainScene. The newest ControlCenter
 * message is kept in a static field for other code to read, and quitting removes the message and
 * wallet handlers.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Store;

using Data;
using Facebook.Unity;

public class Director : MonoBehaviour
{
    static bool sendTokenToAppsFlyer = false;
    /// <summary>
    /// Only the newest message is kept, because each arrival overwrites it.
    /// </summary>
    public static ControlCenter.Msg msgReceive = null;
    [SerializeField]
    BannerAnchor[] bannerAnchors;
    [SerializeField]
    DailyRewardPush dailyRewardPush;
    [SerializeField]
    LevelValidation levelValidaion;
    void Awake()
    {
        PriveLio.Platform.Init();
        // FB.Init completes later, so when the SDK is not ready yet, activation runs from its
        // callback.
        if (FB.IsInitialized)
            FB.ActivateApp();
        else
            FB.Init(delegate(){ FB.ActivateApp(); });
        Application.targetFrameRate = 60;
        Scene.EnableAndroidEscapeEvent = true;
        Scene.TransitionName = "Spotlight";
        Scene.SceneChangeTime = 1f;

        Input.multiTouchEnabled = false;
        Handheld.StopActivityIndicator();

        ABTest.Instance.EnableABTest = true;
        ABTest.Instance.BPercent = 30;
        // Apply comes after the flag and percentage are set so that it sees both.
        ABTest.Instance.Apply();
        BMPool.WarmUpItem("tile", 169);
        levelValidaion.SortIndex();

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            if (!BMTerms.IsTermsAgree())
            {
                BMTerms.ShowTerms();
            }
        }
    }

    void Start()
    {        
        ControlCenter.OnMessageArrived += OnMessageArrived;

        Wallet.itemChangedCallback += OnMsgItemChange;
        // Every banner anchor is repositioned on each scene entry.
        Scene.onSceneEntered += () =>
        {
            for (int i = 0; i < bannerAnchors.Length; i++)
            {
                bannerAnchors[i].UpdatePosition();
            }
        };

        if (Player.EnableNoti)
            dailyRewardPush.Register();
        else
            dailyRewardPush.UnRegisterAll();


        // Ads run only while IsRich is false; otherwise the banner flag is turned off.
        if (!UncleBill.IsRich)
        {
            Context.AdManager.Run(AdManagerMode.Banner | AdManagerMode.Interstitial | AdManagerMode.Video);
        }
        else if (BannerAnchor.BannerActive)
        {
            BannerAnchor.BannerActive = false;
        }

        if (Context.BMPlatform.isFirstRun)
        {
            Context.AdManager.SkipInterstitial(180f);
        }

        if(!Context.BMPlatform.isFirstRun)
            DailyReward.KickOff();

        Scene.ChangeTo("MainScene", null);    
        
        if (!Context.BMPlatform.isFirstRun)
        {
            // The popup needs a reward available today and TutoDone stored as 1. A missing key
            // reads as 0, so the popup stays hidden.
            if (DailyReward.IsAvailableReceiveToday() && PlayerPrefs.GetInt ("TutoDone", 0) == 1 && !Context.BMPlatform.isFirstRun)
            {
                BMSoundHelper.Play ("popup");
                Scene.ShowPopup("DailyRewardPopup", null);
            }
        }
    }

    void OnMsgItemChange(InventoryItem item, int count)
    {
        // Any inventory change that makes IsRich true stops ads without waiting for a restart.
        if (UncleBill.IsRich)
        {
            Context.AdManager.Stop();
        }
    }

    void OnMessageArrived(ControlCenter.Msg msg)
    {
        Director.msgReceive = msg;
    }

    void OnApplicationQuit()
    {
        ControlCenter.OnMessageArrived -= OnMessageArrived;
        Wallet.itemChangedCallback -= OnMsgItemChange;
    }
}
