/*
 * Reads platform-specific settings from Firebase Remote Config, uses them to choose a
 * force-download, maintenance or update dialog, and passes the server URL and ad unit IDs to
 * MultiPlayerManager and AdmobManager. Awake picks the Remote Config key names for the platform.
 * Start checks Firebase dependencies, and InitializeFirebase then registers defaults and
 * push-message handlers. Later, FetchData fetches fresh values, and FetchComplete activates them
 * and calls DisplayData. Push messages carrying a game join request go to UserManager's queue when
 * the socket is open and are kept in userNotificationDataList otherwise. Other code reaches the
 * object through the static instance field, and it survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.RemoteConfig;
using Firebase.Messaging;
using Firebase.Extensions;
using System;
using System.Threading.Tasks;

/// <summary>
/// Holds one join request from a push message that arrived while the multiplayer socket was not
/// open; the strings are kept as received, while user_dp_id and gamePlayMode are parsed before
/// construction by OnMessageReceived.
/// </summary>
public class UserNotificationData
{
    public string sender_id;
    public string sender_name;
    public string room_code;
    public string bet_amount;
    public int user_dp_id;
    public string receiverLoginType;
    public int gamePlayMode;

    public UserNotificationData(string _sender_id, string _sender_name, string _room_code, string _bet_amount, int _user_dp_id,
        string _receiverLoginType, int _gamePlayMode)
    {
        this.sender_id = _sender_id;
        this.sender_name = _sender_name;
        this.room_code = _room_code;
        this.bet_amount = _bet_amount;
        this.user_dp_id = _user_dp_id;
        this.receiverLoginType = _receiverLoginType;
        this.gamePlayMode = _gamePlayMode;
    }
}

public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and used as the static access point to this object.
    /// </summary>
    public static FirebaseManager instance;

    /// <summary>
    /// Dialog opened by SetUpdateOrMaintenanceDialoguePanelData; which of the four buttons below is
    /// visible depends on the case chosen there.
    /// </summary>
    public GameObject panelUpdateOrMaintenanceDialog;
    public Text panelDialogueTitleTextRef;
    public Text panelDialogueTextMessageRef;
    public Button updateButton;
    public Button letterButton;
    public Button downloadButton;
    public Button okButton;

    /// <summary>
    /// Store pages opened by UpdateApp; DownloadApp uses downloadAppUrl instead.
    /// </summary>
    public static string playLink = "https://play.google.com/store/apps/details?id=com.example.game";
    public static string appLink = "https://itunes.apple.com/app/idYOUR_APP_ID";

    /// <summary>
    /// Join requests received while MultiPlayerManager's socket was not open; OnMessageReceived
    /// only appends to it.
    /// </summary>
    public List<UserNotificationData> userNotificationDataList = new List<UserNotificationData>();

    //Notification Data
    string senderID;
    string senderName;
    string roomCode;
    string betAmount;
    string userDpIndex;
    string receiverLoginType;
    string gamePlayMode;

    /// <summary>
    /// Registered as the default for the server URL key, so with no fetched value the URL given to
    /// MultiPlayerManager is an empty string.
    /// </summary>
    string SERVER_URL_LOCAL = string.Empty;
    /// <summary>
    /// Holds the Remote Config key name for the server URL, not the URL itself; like the other
    /// *_SERVER and *_KEY fields, it is chosen in Awake.
    /// </summary>
    string SERVER_URL_REMOTE;

    double APP_VERSION_VALUE_LOCAL;
    string APP_VERSION_VALUE_SERVER;
    string APP_VERSION_NOTE_SERVER;
    string APP_VERSION_NOTE_LOCAL = "Updated version with bug fix";

    string ISUNDER_MAINTENANCE_KEY = "isunder_maintenance";

    string APP_DOWNLOAD_URL = string.Empty;
    string APP_ISFORCE_UPDATE = string.Empty;
    string APP_ISFORCE_DOWNLOAD = string.Empty;

    public string downloadAppUrl;

    string AD_PRIORITY_KEY = "ads_priority";
    string ADMOB_BANNER_AD_ID_KEY;
    string ADMOB_FULLSCREEN_AD_ID_KEY;
    string ADMOB_REWARD_AD_ID_KEY;
    string FB_FULLSCREEN_AD_ID_KEY;
    string ADMOB_NATIVE_AD_ID_KEY;
    string ADMOB_FLAG_KEY;

    /// <summary>
    /// Defaults registered for the ad keys: empty IDs unless Remote Config supplies them.
    /// </summary>
    string ADMOB_BANNER_AD_ID_VALUE = string.Empty;
    string ADMOB_FULLSCREEN_AD_ID_VALUE = string.Empty;
    string ADMOB_REWARD_AD_ID_VALUE = string.Empty;
    string FB_FULLSCREEN_AD_ID_VALUE = string.Empty;
    string ADMOB_NATIVE_AD_ID_VALUE = string.Empty;
    /// <summary>
    /// With the flag default "0", ads stay off until Remote Config returns "1" for the flag key.
    /// </summary>
    string AD_PRIORITY_VALUE = "0";
    string ADMOB_FLAG_VALUE = "0";
    string isAdMobActive;

    /// <summary>
    /// Replaced by the result of FirebaseApp.CheckDependencies in FirebaseDepedencyCheck.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;


    void Awake()
    {        

        instance = this;
        // Keeps this object across scene loads, so the message handlers and
        // userNotificationDataList persist.
        DontDestroyOnLoad(gameObject);

        // The version is read with a dot as the decimal separator, whatever the device's culture.
        APP_VERSION_VALUE_LOCAL = Convert.ToDouble(Application.version, System.Globalization.CultureInfo.InvariantCulture);

        // Any platform other than Android and iOS, such as the editor, uses the Android key names.
        if (Application.platform == RuntimePlatform.Android)
        {
            APP_VERSION_VALUE_SERVER = "android_version";
            APP_VERSION_NOTE_SERVER = "android_note";
            APP_ISFORCE_UPDATE = "android_isforce_update";
            APP_ISFORCE_DOWNLOAD = "android_isforce_download";
            APP_DOWNLOAD_URL = "android_app_download_url";
            SERVER_URL_REMOTE = "server_live_url";
            ADMOB_BANNER_AD_ID_KEY = "android_admob_banner_ad_id";
            ADMOB_FULLSCREEN_AD_ID_KEY = "android_admob_fullscreen_ad_id";
            ADMOB_REWARD_AD_ID_KEY = "android_admob_reward_ad_id";
            FB_FULLSCREEN_AD_ID_KEY = "android_fb_fullscreen_ad_id";
            ADMOB_NATIVE_AD_ID_KEY = "android_admob_native_ad_id";
            ADMOB_FLAG_KEY = "android_admob_flag";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            APP_VERSION_VALUE_SERVER = "ios_version";
            APP_VERSION_NOTE_SERVER = "ios_note";
            APP_ISFORCE_UPDATE = "ios_isforce_update";
            APP_ISFORCE_DOWNLOAD = "ios_isforce_download";
            APP_DOWNLOAD_URL = "ios_app_download_url";
            SERVER_URL_REMOTE = "ios_server_live_url";
            ADMOB_BANNER_AD_ID_KEY = "ios_admob_banner_ad_id";
            ADMOB_FULLSCREEN_AD_ID_KEY = "ios_admob_fullscreen_ad_id";
            ADMOB_REWARD_AD_ID_KEY = "ios_admob_reward_ad_id";
            FB_FULLSCREEN_AD_ID_KEY = "ios_fb_fullscreen_ad_id";
            ADMOB_NATIVE_AD_ID_KEY = "ios_admob_native_ad_id";
            ADMOB_FLAG_KEY = "ios_admob_flag";
        }
        else
        {
            APP_VERSION_VALUE_SERVER = "android_version";
            APP_VERSION_NOTE_SERVER = "android_note";
            APP_ISFORCE_UPDATE = "android_isforce_update";
            APP_ISFORCE_DOWNLOAD = "android_isforce_download";
            APP_DOWNLOAD_URL = "android_app_download_url";
            SERVER_URL_REMOTE = "server_live_url";
            ADMOB_BANNER_AD_ID_KEY = "android_admob_banner_ad_id";
            ADMOB_FULLSCREEN_AD_ID_KEY = "android_admob_fullscreen_ad_id";
            ADMOB_REWARD_AD_ID_KEY = "android_admob_reward_ad_id";
            FB_FULLSCREEN_AD_ID_KEY = "android_fb_fullscreen_ad_id";
            ADMOB_NATIVE_AD_ID_KEY = "android_admob_native_ad_id";
            ADMOB_FLAG_KEY = "android_admob_flag";
        }

        // Debug builds read the test server key instead; the other keys keep their platform
        // choice.
        if (Debug.isDebugBuild)
        {
            SERVER_URL_REMOTE = "test_server_url";
        }

    }

    void Start()
    {
        // Start runs after this object's Awake, so the key names are set before InitializeFirebase
        // uses them.
        FirebaseDepedencyCheck();

    }

    void FirebaseDepedencyCheck()
    {
        // When dependencies are already available, Firebase is initialized at once. Otherwise
        // FixDependenciesAsync runs first and the status is checked again in its continuation; a
        // second failure only logs an error, leaving defaults and message handlers unregistered.
        dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }    

    //Initialize Remote Config defaults and Messaging handlers:
    void InitializeFirebase()
    {
        Firebase.FirebaseApp.LogLevel = Firebase.LogLevel.Debug;
        //Set default Remote Config Values
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        // Each key name comes from Awake and must be distinct, since Dictionary.Add throws on a
        // duplicate key; GetValue in DisplayData returns these values for any key with nothing
        // fetched and activated.
        defaults.Add(APP_VERSION_VALUE_SERVER, APP_VERSION_VALUE_LOCAL);
        defaults.Add(APP_VERSION_NOTE_SERVER, APP_VERSION_NOTE_LOCAL);
        defaults.Add(SERVER_URL_REMOTE, SERVER_URL_LOCAL);
        defaults.Add(ISUNDER_MAINTENANCE_KEY, false);
        defaults.Add(APP_ISFORCE_UPDATE, false);
        defaults.Add(APP_ISFORCE_DOWNLOAD, false);
        defaults.Add(APP_DOWNLOAD_URL, string.Empty);
        defaults.Add(ADMOB_FULLSCREEN_AD_ID_KEY, ADMOB_FULLSCREEN_AD_ID_VALUE);
        defaults.Add(ADMOB_REWARD_AD_ID_KEY, ADMOB_REWARD_AD_ID_VALUE);
        defaults.Add(ADMOB_FLAG_KEY, ADMOB_FLAG_VALUE);
        defaults.Add(FB_FULLSCREEN_AD_ID_KEY, FB_FULLSCREEN_AD_ID_VALUE);
        defaults.Add(AD_PRIORITY_KEY, AD_PRIORITY_VALUE);

        //Set the RemoteConfig values.
        FirebaseRemoteConfig.SetDefaults(defaults);

        Debug.Log("RemoteConfig configured and ready!");

        // Attached to static events here and detached in OnDestroy.
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }    

    public void OnDestroy()
    {
        // Detaching stops the static Firebase events from calling into a destroyed object.
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    /// <summary>
    /// Builds a join request from the message's data payload; a message with an empty payload is
    /// only logged.
    /// </summary>
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message");
        var notification = e.Message.Notification;
        if (notification != null)
        {
            Debug.Log("title: " + notification.Title);
            Debug.Log("body: " + notification.Body);
        }
        if (e.Message.From.Length > 0)
            Debug.Log("from: " + e.Message.From);
        if (e.Message.Data.Count > 0)
        {
            Debug.Log("data:");
            //Logging Purpose
            foreach (System.Collections.Generic.KeyValuePair<string,
                     string> iter in e.Message.Data)
                Debug.Log("  " + iter.Key + ": " + iter.Value);

            // Values are kept in fields, cleared first, so a key missing from this message does
            // not keep the value from an earlier message.
            senderID = senderName = roomCode = betAmount = userDpIndex = receiverLoginType = gamePlayMode = string.Empty;
            // Only the seven known keys are read; any other key in the payload is ignored.
            foreach (var iter in e.Message.Data)
            {
                switch (iter.Key)
                {
                    case "sender_userid":
                        senderID = iter.Value;
                        break;
                    case "sender_username":
                        senderName = iter.Value;
                        break;
                    case "room_code":
                        roomCode = iter.Value;
                        break;
                    case "room_coin":
                        betAmount = iter.Value;
                        break;
                    case "user_dp_id":
                        userDpIndex = iter.Value;
                        break;
                    case "receiver_logintype":
                        receiverLoginType = iter.Value;
                        break;
                    case "game_mode":
                        gamePlayMode = iter.Value;
                        break;
                }
            }

            Debug.Log("PREFS_LOGINWITH = " + PlayerPrefs.GetInt ( MultiPlayerManager.PREFS_LOGINWITH ) ) ;
            Debug.Log("IsSocketAvailableAndOpen = " + MultiPlayerManager.instance.IsSocketAvailableAndOpen ( ) ) ;

            // With an open socket the request goes straight to UserManager's queue; otherwise it
            // is stored in userNotificationDataList. The queue call takes the sender name before
            // the ID, while the UserNotificationData constructor takes the ID first.
            if ( MultiPlayerManager.instance.IsSocketAvailableAndOpen ( ) )
            {
                Debug.Log("show request notification directly");
                // The index defaults to 1: an empty value skips parsing, and a value like "abc"
                // makes int.Parse throw, which is caught, so 1 remains.
                int userDPIndex = 1;

                if (!string.IsNullOrEmpty(userDpIndex))
                {
                    try
                    {
                        userDPIndex = int.Parse(userDpIndex);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Like the user_dp_id value, a missing or non-numeric game_mode falls back, to 0
                // (classic).
                UserManager.instance.CreateGameJoinRequestNotificationAndPushIntoQueue(senderName, senderID, roomCode, betAmount, 
                    userDPIndex, int.TryParse ( gamePlayMode, out int gameMode ) ? gameMode : 0 );

            }
            else
            {
                // Same fallback to 1 as in the branch above.
                int userDPIndex = 1;

                if (!string.IsNullOrEmpty(userDpIndex))
                {
                    try
                    {
                        userDPIndex = int.Parse(userDpIndex);
                    }
                    catch (Exception)
                    {
                    }
                }

                // receiverLoginType is stored only on this path; the direct queue call does not
                // receive it.
                userNotificationDataList.Add(new UserNotificationData(senderID, senderName, roomCode, betAmount, 
                    userDPIndex, receiverLoginType, int.TryParse ( gamePlayMode, out int gameMode ) ? gameMode : 0 ) );
            }

        }
    }


    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        // Stores the messaging token under the PlayerPrefs key fcm_token, replacing any earlier
        // one.
        PlayerPrefs.SetString("fcm_token", token.Token);
        Debug.Log("Received Registration Token");
    }


    /// <summary>
    /// Reads the activated Remote Config values, or the InitializeFirebase defaults, and picks one
    /// case in priority order: force download, then maintenance, then a newer server version. The
    /// socket is opened only when no blocking dialog is shown. For example, local 1.5 and server
    /// 1.6 with force update false shows the optional update dialog and still connects; with force
    /// update true, only the dialog appears.
    /// </summary>
    public void DisplayData()
    {
        double APP_VERSION_VALUE_SERVER_DATA = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(APP_VERSION_VALUE_SERVER).DoubleValue;
        string APP_VERSION_NOTE_SERVER_DATA = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(APP_VERSION_NOTE_SERVER).StringValue;

        string serverURL;

        serverURL = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(SERVER_URL_REMOTE).StringValue;
        bool isForceDownload = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(APP_ISFORCE_DOWNLOAD).BooleanValue;
        bool isUnderMaintenance = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(ISUNDER_MAINTENANCE_KEY).BooleanValue;
        bool isForceUpdate = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(APP_ISFORCE_UPDATE).BooleanValue;

        // Kept in a field because DownloadApp opens it later.
        downloadAppUrl = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(APP_DOWNLOAD_URL).StringValue;

        if (isForceDownload)
        {
            SetUpdateOrMaintenanceDialoguePanelData(APP_VERSION_NOTE_SERVER_DATA, false, true, false, false);
        }
        else if (isUnderMaintenance)
        {
            SetUpdateOrMaintenanceDialoguePanelData(APP_VERSION_NOTE_SERVER_DATA, false, false, true, false);
        }
        else if (APP_VERSION_VALUE_SERVER_DATA > APP_VERSION_VALUE_LOCAL)
        {
            if (isForceUpdate)
            {
                SetUpdateOrMaintenanceDialoguePanelData(APP_VERSION_NOTE_SERVER_DATA, true, false, false, false);
            }
            else
            {
                SetUpdateOrMaintenanceDialoguePanelData(APP_VERSION_NOTE_SERVER_DATA, false, false, false, true);

                MultiPlayerManager.SERVER_URL = serverURL;

                Debug.Log("URL SERVER " + serverURL);

                MultiPlayerManager.instance.CreateSocketConnection();
            }

        }
        else
        {
            MultiPlayerManager.SERVER_URL = serverURL;

            Debug.Log("URL SERVER " + serverURL);

            MultiPlayerManager.instance.CreateSocketConnection();
        }
        
        //GetData from Remote Config
        isAdMobActive = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(ADMOB_FLAG_KEY).StringValue;


        // The flag is compared as the string "1"; any other value, including the default "0",
        // skips the interstitial setup, and debug builds use test IDs instead of fetched ones. The
        // reward ad ID below is set whatever the flag.
        if (isAdMobActive == "1")
        {
            if (Debug.isDebugBuild)
            {
                AdmobManager.instance.SetTestAdID();               
            }
            else
            {

                AdmobManager.adPriority = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(AD_PRIORITY_KEY).StringValue;

                AdmobManager.instance.SetInterstitialAdID(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(ADMOB_FULLSCREEN_AD_ID_KEY).StringValue);
                AdmobManager.instance.SetANInterstitialAdID(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FB_FULLSCREEN_AD_ID_KEY).StringValue);

            }
        }

        //Only for Reward Ad
        AdmobManager.instance.SetVideoRewardAdID(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(ADMOB_REWARD_AD_ID_KEY).StringValue);
    }


    //Load the RemoteConfig values.
    public void FetchData()
    {
        Debug.Log("Fetching data...");
        // A cache expiration of TimeSpan.Zero asks for fresh values on each call, subject to the
        // throttling reported in FetchComplete.
        System.Threading.Tasks.Task fetchTask =
        Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(
            TimeSpan.Zero);
        // FetchComplete runs on the main thread, because DisplayData touches Unity UI.
        fetchTask.ContinueWithOnMainThread(FetchComplete);
    }

    //Fetch the values
    void FetchComplete(Task fetchTask)
    {
        Debug.Log("Firebase FetchComplete Call");
        var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
        // Fetched values take effect only through ActivateFetched on Success. After a failure or
        // while a fetch is pending, DisplayData still runs using earlier activated values or the
        // defaults, so startup continues even offline.
        switch (info.LastFetchStatus)
        {
            case Firebase.RemoteConfig.LastFetchStatus.Success:
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                break;
            case Firebase.RemoteConfig.LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case Firebase.RemoteConfig.FetchFailureReason.Error:
                        Debug.Log("Firebase Fetch failed for unknown reason");
                        break;
                    case Firebase.RemoteConfig.FetchFailureReason.Throttled:
                        Debug.Log("Firebase Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case Firebase.RemoteConfig.LastFetchStatus.Pending:
                Debug.Log("Firebase Latest Fetch call still pending.");
                break;
        }

        // Task status is only logged and does not change what follows.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Firebase Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Firebase Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Firebase Fetch completed successfully!");
        }

        DisplayData();
    }



    /// <summary>
    /// The flags are checked in the order force update, force download, maintenance, simple update,
    /// and only the first true one sets the title and buttons. If all four are false, the previous
    /// title and buttons remain, but the message is still replaced and the panel opened.
    /// </summary>
    public void SetUpdateOrMaintenanceDialoguePanelData(string message, bool isForceUpdate, bool isForceDownload, bool isUnderMaintenance, bool isSimpleUpdate)
    {
        panelDialogueTextMessageRef.text = message;
        if (isForceUpdate)
        {
            panelDialogueTitleTextRef.text = "Update";
            updateButton.gameObject.SetActive(true);
            letterButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
            downloadButton.gameObject.SetActive(false);
        }
        else if (isForceDownload)
        {
            panelDialogueTitleTextRef.text = "Download";
            downloadButton.gameObject.SetActive(true);
            updateButton.gameObject.SetActive(false);
            letterButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
        }
        else if (isUnderMaintenance)
        {
            panelDialogueTitleTextRef.text = "Maintenance";
            okButton.gameObject.SetActive(true);
            downloadButton.gameObject.SetActive(false);
            updateButton.gameObject.SetActive(false);
            letterButton.gameObject.SetActive(false);
        }
        else if (isSimpleUpdate)
        {
            // This is the one case that also shows letterButton, and it is the case in which
            // DisplayData still opens the socket.
            panelDialogueTitleTextRef.text = "Update";
            updateButton.gameObject.SetActive(true);
            letterButton.gameObject.SetActive(true);
            downloadButton.gameObject.SetActive(false);
            okButton.gameObject.SetActive(false);
        }

        // Closes whatever panel UIManager has open before showing this dialog.
        UIManager.instance.CloseCurrentActivePanel();
        panelUpdateOrMaintenanceDialog.SetActive(true);
    }

    public void CloseUpdateOrMaintenancePanel()
    {
        panelUpdateOrMaintenanceDialog.SetActive(false);
    }

    /// <summary>
    /// Opens the store page for the running platform; on any other platform nothing happens.
    /// </summary>
    public void UpdateApp()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(playLink);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(appLink);
        }
    }


    public void DownloadApp()
    {
        // Opens the URL last read in DisplayData; before DisplayData runs, the field keeps its
        // serialized or default value.
        Application.OpenURL(downloadAppUrl);
    }
}
