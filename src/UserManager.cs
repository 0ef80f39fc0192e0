using Facebook.Unity;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Unity component meant to exist once per run: Awake keeps the first instance in the static field
/// and destroys later copies. Most methods reach other managers through their static instance
/// fields, so those must exist when these methods run, and rows are found by child name, so the
/// names given when rows are built are what later updates depend on.
/// </summary>
public class UserManager : MonoBehaviour
{
    //Global Data///
    public static UserManager instance;                                                                 //This Class Reference
    public Texture2D guest_dp;                                                                   //guest_dp
    /// <summary>
    /// Holds the user's own Facebook picture, written by HandlUserDpResult when a picture request
    /// returns a texture; a failed request leaves the previous texture in place.
    /// </summary>
    static Texture2D facebook_dp;                                                                       //Static facebook_dp
    static Texture2D opponent_dp;                                                                       //Static opponent_dp
    /// <summary>
    /// Starts empty and stays empty when the Facebook profile gives no email, so
    /// RequestAddFacebookUser can receive an empty string rather than null.
    /// </summary>
    static string user_email = string.Empty;                                                            //Static user_email
    /// <summary>
    /// Filled from the access_token field of the login result JSON in HandleLoginResult.
    /// </summary>
    static string facebook_accessToken;                                                                 //Static facebook_accessToken For Facebook User
    /// <summary>
    /// Set either from the login result or through SetUserId. HandlUserNameResult sends this value
    /// to the server, so it must be set before that callback fires, which HandleLoginResult ensures
    /// by assigning it before issuing the request.
    /// </summary>
    static string user_id;                                                                              //Static user_id
    static string user_name;                                                                            //Static user_name
    public static bool isAnyGameStarted;                                                                //Static isAnyGameStarted
    /// <summary>
    /// Cleared by FBLogout only after its connection check passes.
    /// </summary>
    public static bool isUserLoggedIn;                                                                  //Static isUserLoggedIn
    public bool isPlayingOffline;                                                                        //Bool For Check Is Offline Game Play Or Not

    //Facebook Friends Module Data///
    [Header("Facebook Friends Module")]
    public GameObject panelPrefab;                                                                       //Reference To The FbPanel Prefab
    public Transform parentPanel;                                                                        //Reference To The Parent Of The FbPanel
    public FBFriends myFriends;                                                                          //Reference To The FBFriends Class
    public GameObject fbFriendsCanvas;                                                                   //Reference To The FBFriends Canvas

    //Game Buddy Module Data///
    [Header("Game Buddy Module")]
    public GameBuddyFriends myGameBuddyFriends;                                                          //Reference To The GameBuddyFriends Class

    //Facebook Friends Status Notification Data///
    [Header("Facebook Friends Status Notification")]
    public GameObject inGameNotification;                                                                //Reference To The Game Notification Prefab
    public Transform inGameNotificationParent;                                                           //Reference To The Game Notification Prefab Parent
    public RectTransform inGameNotificationStartRect;                                                    //Reference To The Game Notification Start RectTransform
    public RectTransform inGameNotificationStopRect;                                                     //Reference To The Game Notification Stop RectTransform
    public Sprite inGameNotificationOnineSprite;                                                         //Reference To The Sprite Of The Online Notification
    public Sprite inGameNotificationOfflineSprite;                                                       //Reference To The Sprite Of The Offline Notification
    /// <summary>
    /// Each entry reads like "N is online 1" or "N is offline 0": the final character is a flag
    /// that picks the online or offline pop-up, and everything before it is the shown text. Index 0
    /// is the entry on screen, and it is removed only when its hide animation finishes.
    /// </summary>
    List<string> inGameStatusChangedNotificationQueue = new List<string>();                      //Queue To Store The FriendsStatusChanged Notification

    //Facebook Friends Game Join Request Data///
    [Header("Facebook Friends Game Join Request")]
    public GameObject inGameFriendRequestNotification;                                                   //Reference To The Game Request Notification Prefab
    public Transform inGameFriendRequestNotificationParent;                                              //Reference To The Game Request Notification Prefab Parent
    public RectTransform inGameFriendRequestNotificationStartRect;                                       //Reference To The Game Request Notification Start RectTransform
    public RectTransform inGameFriendRequestNotificationStopRect;                                        //Reference To The Game Request Notification Stop RectTransform
    /// <summary>
    /// Holds the instantiated banner objects, oldest first. Index 0 is the banner on screen or
    /// about to slide in; AnimateUpperGameRequestPanelHide removes it before its hide tween starts.
    /// </summary>
    List<GameObject> inGameJoinRequestNotificationQueue = new List<GameObject>();                        //Queue To Store The GameJoinRequestFriends Notification
    [HideInInspector]
    public System.Collections.Generic.Dictionary<string, string> fbFriendsUrl = new System.Collections.Generic.Dictionary<string, string>();       //Dictionary To Store The Fb Friends ID And Corresponding Picture URL
    [HideInInspector]
    public FBFriendsIds myFBFriendsIds;                                                                  //Reference To The FBFriendsIds Class
    /// <summary>
    /// Set when a friend fetch is asked for before the SDK is initialised; the FB.Init callback in
    /// FBinit runs GetFriends for it when the user is logged in, and GetFriends clears it.
    /// </summary>
    public bool isFBFrendsFetchingPending;                                                               //Reference of bool check for Fb friends fetching

    //Send Game Join Request Data///
    public static bool isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom;                            //isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom
    public static string roomCodeRefForAcceptedGameRequest;                                              //roomCodeRefForAcceptedGameRequest
    /// <summary>
    /// Set with friendIdRefForSendRequest when a challenge starts from the main menu, before
    /// PlayWithFriendsButton runs, so the target id is already waiting when that flow continues.
    /// </summary>
    public static bool isSendRequestForGamePlayFromTheHomeScreen;                                        //isSendRequestForGamePlayFromTheHomeScreen
    public static string friendIdRefForSendRequest;                                                      //friendIdRefForSendRequest




    //Start Methods For Intialization...
    void Awake()
    {
        // A later copy, such as one created when the scene containing this object loads again,
        // destroys itself so the static instance, its queues and its bindings stay those of the
        // first one.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            // Keeps the object, its queues and its UI bindings alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        // Keeps the device screen from dimming or locking while the app runs; a duplicate also
        // sets this before it is destroyed.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    void Start()
    {
        // The request-routing statics outlive scene loads and component instances, so Start
        // returns them to their idle values.
        isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom = false;
        roomCodeRefForAcceptedGameRequest = string.Empty;
        isSendRequestForGamePlayFromTheHomeScreen = false;
        friendIdRefForSendRequest = string.Empty;
    }
    void Update()
    {

    }



    //Currnt User Data
    public void InitializeAlreadyLoginUser()
    {
        // Running FBinit again for a returning user re-activates the app with the SDK and, when a
        // session exists, reloads the user's own picture.
        FBinit();
    }

    public string GetUserID()
    {
        return user_id;
    }
    public string GetUserName()
    {
        return user_name;
    }
    /// <summary>
    /// Fills a profile image in two stages: the default picture is set at once so the slot is never
    /// blank, then replaced when the real one is known. userDpIndex 0 means no avatar was chosen,
    /// so the Facebook picture for userId is fetched at 75x75; any other index selects an avatar
    /// from EditProfileManager, and an index past the array falls back to the default. With 10
    /// avatars, index 3 shows avatar 3 and index 12 shows the default.
    /// </summary>
    public void SetFacebookUserDp(string userId, RawImage rawImage,int userDpIndex)
    {
      rawImage.texture = UIManager.instance.defaultDpForUser;
      if(userDpIndex == 0)
        {
            if (!string.IsNullOrEmpty(userId))
            {
                string clickableProfilePic = "https://graph.facebook.com/" + GraphUtil.GetPictureQuery(userId, 75, 75);
                Debug.Log("URL " + clickableProfilePic);

                // Loading is asynchronous, so the callback can run after the row that owns
                // rawImage has been destroyed; Unity's overloaded null check treats a destroyed
                // component as null, which the check below relies on.
                GraphUtil.LoadImgFromURL(clickableProfilePic, (Texture pictureTexture) =>
                {

                    if (pictureTexture != null)
                    {
                        Debug.Log("Facebook dp loaded");
                        try
                        {
                            if (rawImage != null)
                            {
                                rawImage.texture = pictureTexture;
                            }
                        }
                        catch (Exception)
                        {
                            rawImage.texture = UIManager.instance.defaultDpForUser;
                        }

                    }
                    else
                    {
                        Debug.Log("Default dp loaded");
                        rawImage.texture = UIManager.instance.defaultDpForUser;
                    }
                });
            }
            else
            {
                Debug.Log("Default dp loaded");
                rawImage.texture = UIManager.instance.defaultDpForUser;
            }
        }//it's user dp is not initialize yet
        else
        {
            if(userDpIndex < EditProfileManager.instance.allProfileAvatars.Length)
            {
                rawImage.texture = EditProfileManager.instance.allProfileAvatars[userDpIndex];
            }
            else
            {
                rawImage.texture = UIManager.instance.defaultDpForUser;
            }
          
        }//it's user dp is already initialize
    }

    public Texture2D GetOpponentDp()
    {
        return opponent_dp;
    }
    public void SetUserName(string userName)
    {
        user_name = userName;
    }
    public void SetUserId(string userID)
    {
        user_id = userID;
    }

    //Facebook Methods//

    public void FBinit()
    {
        // Both branches do the same post-init work; the second waits for FB.Init's callback
        // because login state is only meaningful once initialisation has finished.
        if (FB.IsInitialized)
        {
            Debug.Log("FB is already Initialized");
            FB.ActivateApp();
            if (FB.IsLoggedIn)
            {
                // Only the own picture is refreshed on this already-initialised path; friends are
                // fetched here only through InitFBAndGetFriends, not through the pending flag.
                FB.API(GetPictureQuery("me", 128, 128), HttpMethod.GET, HandlUserDpResult);
            }
            else if (string.IsNullOrEmpty(PlayerPrefs.GetString(MultiPlayerManager.PREFS_ROOM_ID)) && PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN && !Application.isEditor)
            {
                // Reached when the SDK reports no session while the saved login method is
                // Facebook, no room id is saved and the app is not running in the editor; the
                // saved method is switched to LOGOUT so stored state matches the SDK.
                PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.LOGOUT);
            }
        }
        else
        {
            FB.Init(() =>
            {
                Debug.Log("FB is Initialized");
                FB.ActivateApp();

                if (FB.IsLoggedIn)
                {
                    FB.API(GetPictureQuery("me", 128, 128), HttpMethod.GET, HandlUserDpResult);

                    // Completes a request parked by InitFBAndGetFriends before initialisation
                    // finished; it runs only for a logged-in user.
                    if (isFBFrendsFetchingPending)
                        GetFriends();
                }
                else if (string.IsNullOrEmpty(PlayerPrefs.GetString(MultiPlayerManager.PREFS_ROOM_ID)) && PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN && !Application.isEditor)
                {
                    PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.LOGOUT);
                }
            });
        }

    }
    public bool IsFBInitialized()
    {
        return FB.IsInitialized;
    }
    /// <summary>
    /// Friends can only be requested once the SDK is ready; otherwise the request is parked in
    /// isFBFrendsFetchingPending for FBinit's init callback.
    /// </summary>
    public void InitFBAndGetFriends()
    {
        if (FB.IsInitialized)
        {
            GetFriends();
        }
        else
        {
            isFBFrendsFetchingPending = true;
        }
    }
    /// <summary>
    /// Builds a Graph API picture path and appends only the parameters that were given. Traced:
    /// ("me", 128, 128) gives "/me/picture?g&amp;width=128&amp;height=128"; with no optional
    /// arguments the result is just "/me/picture", and onlyURL adds "&amp;redirect=false".
    /// </summary>
    public string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null, bool onlyURL = false)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : string.Empty;
        query += height != null ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        query += onlyURL ? "&redirect=false" : string.Empty;
        if (query != string.Empty)
            url += ("?g" + query);
        return url;
    }
    /// <summary>
    /// Coroutine that downloads an image with WWW and hands its texture to callback; on a download
    /// error it stops without calling callback at all, so callers never receive a failure value.
    /// </summary>
    IEnumerator LoadImgEnumerator(string imgURL, System.Action<Texture> callback)
    {
        WWW www = new WWW(imgURL);
        yield return www;

        if (www.error != null)
            yield break;
        callback(www.texture);
    }



    /// <summary>
    /// Requests public_profile, email and user_friends, with the outcome delivered to
    /// HandleLoginResult. An existing session is logged out first and a new login started, so every
    /// call produces a fresh login result and token.
    /// </summary>
    public void FBLogin()                                                                                       //Main Entry Point To Login Through FaceBook
    {
        Debug.Log("FB Login");
        
        if (!FB.IsLoggedIn)
        {
            if (FB.IsInitialized)
            {
                FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleLoginResult);
            }
            else
            {
                FBinit();
                FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleLoginResult);
            }
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("Fb Is Logout");
                FB.LogOut();
                if (FB.IsInitialized)
                {
                    FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleLoginResult);
                }
                else
                {
                    FBinit();
                    FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleLoginResult);
                }
            }
        }
    }
    /// <summary>
    /// Does nothing without an internet and server connection, leaving the SDK session and
    /// isUserLoggedIn unchanged. Otherwise the Facebook session ends and the stored Facebook auth
    /// token is handed to UIManager.LogOut.
    /// </summary>
    public void FBLogout()                                                                                      //Main Exit Point To Logout Through FaceBook
    {
        Debug.Log("FBLogout");
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            Debug.Log("Login So Logout now");
            FB.LogOut();
            UIManager.instance.LogOut(PlayerPrefs.GetString(MultiPlayerManager.PREFS_AUTH_FACEBOOKTOKEN));
            isUserLoggedIn = false;
        }
    }

    /// <summary>
    /// First step of the login chain. Every failure outcome (null, error, cancel, or a result with
    /// empty raw text) only stops the loading animation and closes the current panel, and only when
    /// the progress panel is showing. A success parses the raw JSON with LitJson, keeps its
    /// access_token and user_id, and starts two Graph requests whose callbacks continue the work.
    /// </summary>
    protected void HandleLoginResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response");

            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
            return;
        }
        if (!string.IsNullOrEmpty(result.Error))     //Error
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
        else if (result.Cancelled) // Cancelled
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
        else if (!string.IsNullOrEmpty(result.RawResult)) // check login is done
        {
            Debug.Log("===========API_VERSION===========>" + FB.GraphApiVersion);

            JsonData jsonData = JsonMapper.ToObject(result.RawResult);
            Debug.Log("Facebook login result received");

            facebook_accessToken = jsonData["access_token"].ToString();
            user_id = jsonData["user_id"].ToString();

            // The name/email callback carries the login forward, so user_id must already be
            // assigned above before this request is sent.
            FB.API("/me?fields=name,email", HttpMethod.GET, HandlUserNameResult);         //Call User Detail

            // Asks for a 125x125 picture, while FBinit asks for 128x128; HandlUserDpResult stores
            // whichever result arrives.
            FB.API(GetPictureQuery("me", 125, 125), HttpMethod.GET, HandlUserDpResult);//Call User DP
        }
        else                                                       //Unknown Result  
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
        }

    }
    /// <summary>
    /// Second step of the login chain. On success it ends any guest session, hides the
    /// login-with-Facebook prompt in the requests panel, reads the name and optional email from the
    /// result dictionary, stores them in the statics and registers the user through
    /// RequestAddFacebookUser. Failure outcomes are handled as in HandleLoginResult.
    /// </summary>
    protected void HandlUserNameResult(IResult result)                  //Cllback Of User Name Call
    {
        if (result == null)
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
            return;
        }
        if (!string.IsNullOrEmpty(result.Error))
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
        else if (result.Cancelled)
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("RAW_RESULT " + result.RawResult);

            // A guest who signs in with Facebook is logged out as guest with the stored guest
            // token; if that guest is in a game in a created friend room, UserConfirmation(true)
            // is called first.
            if(PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.GUEST_LOGIN)
            {
                if (UIManager.instance.gamePlayParent.activeSelf && MultiPlayerManager.isPlayWithCreatedRoomFriend)
                {
                    Debug.Log("User Is In Play With Friend And Login In Facebook Then Send RequestForRemove And Go To The Main Menu");

                    UIManager.instance.UserConfirmation(true);
                }
                UIManager.instance.LogOut(PlayerPrefs.GetString(MultiPlayerManager.PREFS_AUTH_GUESTTOKEN));
            }

            UIManager.instance.allRequestsForGamePlayPanel.transform.Find("Panel_LoginWithFaceBook").gameObject.SetActive(false);

            string email;
            if (Utilities.TryGetValue(result.ResultDictionary, "email", out email))
            {
                Debug.Log("USER_EMAIL" + Utilities.TryGetValue(result.ResultDictionary, "email", out email).ToString());
                // This local shadows the static field of the same name, which is why the
                // assignment below qualifies the field with the class name.
                string user_name;
                Utilities.TryGetValue(result.ResultDictionary, "name", out user_name);
                UserManager.user_name = user_name;
                UserManager.user_email = email; 
                MultiPlayerManager.instance.RequestAddFacebookUser(user_id, user_name, user_email);
            }
            else
            {
                // Without an email the user is still registered, with user_email forced to empty.
                string user_name;
                Utilities.TryGetValue(result.ResultDictionary, "name", out user_name);
                UserManager.user_name = user_name;
                UserManager.user_email = string.Empty;
                MultiPlayerManager.instance.RequestAddFacebookUser(user_id, user_name, user_email);
            }
          
        }
        else
        {
            if (UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
    }
    /// <summary>
    /// Only stores the picture and never touches the loading panel, so login progress on screen
    /// depends on HandlUserNameResult alone.
    /// </summary>
    protected void HandlUserDpResult(IGraphResult result)               //Callback Of User Dp Call
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("DP NOT SET");
        }
        else if (result.Texture != null)
        {
            Debug.Log("DP SET");
            facebook_dp = result.Texture;
        }
        else
        {
            Debug.Log("DP NOT SET");
        }
    }
    /// <summary>
    /// Clears the pending flag before the request goes out, so a later init callback does not fetch
    /// again. The query asks for id, first name and a 128x128 picture, and reads one page of at
    /// most 100 friends.
    /// </summary>
    public void GetFriends()
    {
        Debug.Log("Into GetFriends");

        isFBFrendsFetchingPending = false;

        string query = "/me/friends?fields=id,first_name,picture.width(128).height(128)&limit=100";
        FB.API(query, HttpMethod.GET, GetFriendsCallback);
    }
    void GetFriendsCallback(IGraphResult result)
    {
                Debug.Log("GetFriendsCallback");

        // Even on error the id list is sent, so the server still receives whatever ids were cached
        // by earlier fetches.
        if (result.Error != null)
        {
            Debug.LogError(result.Error);

           MultiPlayerManager.instance.SendMyFbFriendsIdsToServer();
            return;
        }
        Debug.Log(result.RawResult);
        object e = null;
        IDictionary<string, object> dictionary = result.ResultDictionary;
        // A result without a data key ends here and sends nothing to the server.
        if (dictionary.TryGetValue("data", out e))
        {
            List<object> newFriends = (List<object>)dictionary["data"];
            CachePlayingFriends(newFriends);
        }
    }
    /// <summary>
    /// Walks the friend entries returned by the Graph API. A friend whose picture object has a data
    /// entry gets its id and URL recorded once each; a friend without it is skipped and never sent.
    /// After the loop the stored Facebook auth token is attached and the whole accumulated list is
    /// sent, including ids kept from earlier fetches.
    /// </summary>
    void CachePlayingFriends(List<object> newFriends)
    {
        Debug.Log("FB_FriendsPlaying_COUNT =" + newFriends.Count);

        for (int i = 0; i < newFriends.Count; i++)
        {
            Dictionary<string, object> user = newFriends[i] as Dictionary<string, object>;
            Debug.Log("ID =" + user["id"] + " || " + "Name =" + user["first_name"] + " || ");

            Dictionary<string, object> picture = user["picture"] as Dictionary<string, object>;
            object e;
            if (picture.TryGetValue("data", out e))
            {
                Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;
                Debug.Log("Url =" + pictureData["url"]);

                if (!fbFriendsUrl.ContainsKey(user["id"] as string))
                {
                    fbFriendsUrl.Add(user["id"] as string, pictureData["url"] as string);
                }
                Debug.Log("Key already available inside dictionary");

                if (!myFBFriendsIds.friendsid_list.Contains(user["id"] as string))
                {
                    myFBFriendsIds.friendsid_list.Add(user["id"] as string);
                }
                else {
                    Debug.Log("ID already available inside list");
                }
                
            }
        }

       myFBFriendsIds.auth_token = PlayerPrefs.GetString(MultiPlayerManager.PREFS_AUTH_FACEBOOKTOKEN);
        

        Debug.Log("USER ID COUNT =" + myFBFriendsIds.friendsid_list.Count);

        MultiPlayerManager.instance.SendMyFbFriendsIdsToServer();
    }






    //Handling Methods Of Facebook Friends
    public void UpdateFBFriendData(FBFriend fbFriend, bool isAllowNotification)         //It Is Called From The MultiPlayerManager Class To Update the Friends Data
    {
        // Unknown friends are added before updating: when no entry has this fbId,
        // AppendNewFBFriendInUI adds a copy and a row, and the loop below then finds that entry
        // and runs the normal update, so a new friend gets the same refresh and optional
        // notification. SingleOrDefault throws if two entries already share the fbId.
        Debug.Log("Updating friends data...");
        FBFriend friend = myFriends.myFbFriends.Where(f => f.fbId == fbFriend.fbId).SingleOrDefault();
        if(friend == null)
        {
            AppendNewFBFriendInUI(fbFriend);
        }
        for (int i = 0; i < myFriends.myFbFriends.Count; i++)
        {
            if (myFriends.myFbFriends[i].fbId == fbFriend.fbId)
            {
                // The list now holds the caller's object itself, replacing the copy or older
                // entry.
                myFriends.myFbFriends[i] = fbFriend;
                Debug.Log("friend data updated");

                UpdateFriendDataInUI(fbFriend);
                // The in-game chat friend list is refreshed only while an online or offline game
                // screen is up.
                if(UIManager.instance.gamePlayParent.activeSelf || UIManager.instance.offlineGamePlayParent.activeSelf)
                {
                    GlobalChatManager.instance.UpdateFriendDataInFriendListPanelForGlobalChatInGamePlay(fbFriend.fbId, fbFriend.isLive, fbFriend.currentStatus, fbFriend.coinValue.ToString());
                }
                if (isAllowNotification)
                {
                    CreateFriendsStatusChangedNotificationAndPushIntoQueue(fbFriend.fbName, fbFriend.isLive);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Finds the friend's row by name, which the row builders set to the fbId. Online rows get the
    /// online icon, status colour and background and an enabled chat button, then move to sibling
    /// index 1, right after the first child; offline rows get the offline look, a disabled chat
    /// button and move to the end. The friend who came online most recently is thus listed first.
    /// </summary>
    public void UpdateFriendDataInUI(FBFriend updatedFbFriendData)                      //Update the OnlineStatus,CurrentStatus And Coin Value Of The Updated Friend From The FriendList
    {
        Debug.Log("Upadting friend in scroll list = CoinValue = " + updatedFbFriendData.coinValue);
        GameObject updatedFbFriend = UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.Find(updatedFbFriendData.fbId).gameObject;

        if (updatedFbFriendData.isLive)
        {
            updatedFbFriend.transform.Find("Image_StatusOnline").gameObject.SetActive(true);
            updatedFbFriend.transform.Find("Image_StatusOffline").gameObject.SetActive(false);

            Color onlineTextColor = new Color();
            ColorUtility.TryParseHtmlString("#2EA700FF", out onlineTextColor);
            updatedFbFriend.transform.Find("Text_Status").GetComponent<Text>().color = onlineTextColor;
            updatedFbFriend.transform.Find("Button_Chat").GetComponent<Button>().interactable = true;

            updatedFbFriend.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOnlineStatusBackSprite;
            updatedFbFriend.transform.SetSiblingIndex(1);
        }
        else
        {
            updatedFbFriend.transform.Find("Image_StatusOnline").gameObject.SetActive(false);
            updatedFbFriend.transform.Find("Image_StatusOffline").gameObject.SetActive(true);

            Color offlineTextColor = new Color();
            ColorUtility.TryParseHtmlString("#974500FF", out offlineTextColor);
            updatedFbFriend.transform.Find("Text_Status").GetComponent<Text>().color = offlineTextColor;
            updatedFbFriend.transform.Find("Button_Chat").GetComponent<Button>().interactable = false;

            updatedFbFriend.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOfflineStatusBackSprite;
            updatedFbFriend.transform.SetSiblingIndex(updatedFbFriend.transform.parent.childCount - 1);
        }

        updatedFbFriend.transform.Find("Text_Status").GetComponent<Text>().text = updatedFbFriendData.currentStatus;
        // The coin value is converted with ToString and then formatted for display by
        // PutCommaIntoString.
        updatedFbFriend.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(updatedFbFriendData.coinValue.ToString());
    }

    /// <summary>
    /// Encodes the status as one string with a trailing flag character; for a name N going online
    /// the entry is "N is online 1". An empty queue means no pop-up is running, so this entry
    /// starts the show at once; otherwise it waits until AnimateUpperUserPanelHide reaches it.
    /// </summary>
    public void CreateFriendsStatusChangedNotificationAndPushIntoQueue(string fbName, bool isLive)         //It Is Callback By UpdateFBFriendData When The Friend Is Offline Or Online To Show The Notification On The Upper Position For Few Sec
    {
        string statusString = string.Empty;
        if (isLive)
        {
            statusString = fbName + " is online " + "1";
        }
        else
        {
            statusString = fbName + " is offline " + "0";
        }
        Debug.Log("Count =>" + inGameStatusChangedNotificationQueue.Count);
        if (inGameStatusChangedNotificationQueue.Count == 0)
        {
            inGameStatusChangedNotificationQueue.Add(statusString);
            AnimateUpperUserPanelShow();
        }
        else
        {
            inGameStatusChangedNotificationQueue.Add(statusString);
        }
    }

    public void ShowInGameNotification(string fbName, bool isLive)
    {
    }
    /// <summary>
    /// Shows the pop-up for the front entry without removing it. The last character picks the panel
    /// and is cut off before display: "N is offline 0" gives flag "0", the offline panel and the
    /// text "N is offline " with its trailing space. The panel tweens to the origin in 0.7 seconds,
    /// and the hide is scheduled 4 seconds later.
    /// </summary>
    public void AnimateUpperUserPanelShow()
    {

        string statusString = inGameStatusChangedNotificationQueue[0];      //Fetch from the first index because it's a queue
        GameObject popUpPanel = null;
        if (statusString.Substring(statusString.Length - 1) == "1")
        {
            popUpPanel = UIManager.instance.userIsOnlinePopUpPanel;
            statusString = statusString.Substring(0, (statusString.Length - 1));
            UIManager.instance.userIsOnlinePopUpPanel.transform.Find("Text_FriendName").GetComponent<Text>().text = statusString;
        }
        else if (statusString.Substring(statusString.Length - 1) == "0")
        {
            popUpPanel = UIManager.instance.userIsOfflinePopUpPanel;
            statusString = statusString.Substring(0, (statusString.Length - 1));
            UIManager.instance.userIsOfflinePopUpPanel.transform.Find("Text_FriendName").GetComponent<Text>().text = statusString;
        }
        if (popUpPanel != null)
        {
            popUpPanel.SetActive(true);
            LeanTween.move(popUpPanel.GetComponent<RectTransform>(), Vector3.zero, 0.7f).setEaseOutElastic();
        }
        // Scheduled by method name, so renaming AnimateUpperUserPanelHide breaks this call without
        // a compile error.
        Invoke("AnimateUpperUserPanelHide", 4f);
    }
    /// <summary>
    /// Slides the front entry's panel up to y 115 over 0.7 seconds; only when the tween finishes is
    /// the entry removed and the next one shown, so consecutive notifications start about 4.7
    /// seconds apart.
    /// </summary>
    public void AnimateUpperUserPanelHide()
    {
        Debug.Log("Into AnimateUpperUserPanelHide");

        if (inGameStatusChangedNotificationQueue.Count != 0)
        {
            string statusString = inGameStatusChangedNotificationQueue[0];      //Fetch from the first index because it's a queue


            GameObject gameObjectRef = null;
            if (statusString.Substring(statusString.Length - 1) == "1")
            {
                gameObjectRef = UIManager.instance.userIsOnlinePopUpPanel;
            }
            else if (statusString.Substring(statusString.Length - 1) == "0")
            {
                gameObjectRef = UIManager.instance.userIsOfflinePopUpPanel;
            }

            // The notification leaves the queue once it is hidden, so one that comes meanwhile waits.
            LeanTween.move(gameObjectRef.GetComponent<RectTransform>(), new Vector3(0, 115, 0), 0.7f).setEaseOutCubic().setOnComplete(() =>
            {
                gameObjectRef.SetActive(false);
                inGameStatusChangedNotificationQueue.RemoveAt(0);                   //Remove element from queue
                if (inGameStatusChangedNotificationQueue.Count > 0)
                {
                    AnimateUpperUserPanelShow();
                }
            });
        }
    }


    //Handling Methods For Facebook Friends In Ui                                                                      
    public void DoToggleListInInviteFriendsPanel(int toggleIndex)
    {
        Debug.Log("Into DoToggleListInInviteFriendsPanel = " + toggleIndex);
        // Index 0 shows the Facebook friend list and any other index the game-buddy list. The
        // empty-list text follows childCount minus one because the first child of each content
        // parent is not a friend row: a parent with one child counts as empty.
        if (toggleIndex == 0)
        {
            Debug.Log("FB Friend List");
            UIManager.instance.inviteFriendsPanelParent.transform.Find("Panel_InviteFriendsPanel").transform.Find("Panel_ToggleScrollViews").GetComponent<Image>().sprite = UIManager.instance.fbFriendListToggleBackSprite;
            UIManager.instance.fbFriendListScrollView.SetActive(true);
            UIManager.instance.gameBuddyListScrollView.SetActive(false);

            int childCount = UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.childCount - 1;
            if (childCount <= 0)
            {
                // The Facebook empty text is only switched on for users logged in with Facebook;
                // for others it keeps whatever state it had.
                if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
                {
                    UIManager.instance.fbFriendListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(true);
                }
            }
            else
            {
                UIManager.instance.fbFriendListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.Log("Game Buddy List");
            UIManager.instance.inviteFriendsPanelParent.transform.Find("Panel_InviteFriendsPanel").transform.Find("Panel_ToggleScrollViews").GetComponent<Image>().sprite = UIManager.instance.gameBuddyListToggleBackSprite;
            UIManager.instance.gameBuddyListScrollView.SetActive(true);
            UIManager.instance.fbFriendListScrollView.SetActive(false);

            int childCount = UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.childCount - 1;
            if (childCount <= 0)
            {
                UIManager.instance.gameBuddyListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(true);
            }
            else
            {
                UIManager.instance.gameBuddyListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Builds one row per entry in myFriends.myFbFriends from the row template. Rows are added
    /// without removing earlier ones; ClearInviteFriendsPanelContent clears them. Each row is named
    /// by fbId, which UpdateFriendDataInUI later uses to find it.
    /// </summary>
    public void DrawFBFriendsListUI()                                                                               //It Is Called From The MultiPlayerManager To Draw The List Of User Facebook Friends
    { // instantiating single friend one by one
        Debug.Log("Draw fb friends ui..");
        for (int i = 0; i < myFriends.myFbFriends.Count; i++)
        {
            GameObject childObj = Instantiate(UIManager.instance.inviteFriendFbFriendContentPanelRef);

            childObj.name = myFriends.myFbFriends[i].fbId;
            // Passing false keeps the template's local layout values instead of preserving its
            // world position.
            childObj.transform.SetParent(UIManager.instance.inviteFriendContentFBFriendListParentRef.transform, false);



            childObj.transform.Find("Text_FriendName").GetComponent<Text>().text = myFriends.myFbFriends[i].fbName;
            childObj.transform.Find("Text_Status").GetComponent<Text>().text = myFriends.myFbFriends[i].currentStatus;
            childObj.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(myFriends.myFbFriends[i].coinValue.ToString());

            // The id and name are copied into locals inside the loop so each button's lambda keeps
            // this friend's values; a lambda using the loop index would read it only when clicked,
            // after the loop has ended.
            string fbFriendIdString = myFriends.myFbFriends[i].fbId;
            string fbFriendNameString = myFriends.myFbFriends[i].fbName;
            childObj.transform.Find("Button_Challenge").GetComponent<Button>().onClick.AddListener(() =>
            {
                SendGamePlayRequestToTheFriend(fbFriendIdString);
            });

            childObj.transform.Find("Button_Chat").GetComponent<Button>().onClick.AddListener(() =>
            {
                OpenGlobalChatPanelOfTheFriend(fbFriendIdString, fbFriendNameString);
            });

            if (myFriends.myFbFriends[i].isLive)
            {
                childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(true);
                childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(false);

                Color onlineTextColor = new Color();
                ColorUtility.TryParseHtmlString("#2EA700FF", out onlineTextColor);
                childObj.transform.Find("Text_Status").GetComponent<Text>().color = onlineTextColor;
                childObj.transform.Find("Button_Chat").GetComponent<Button>().interactable = true;

                childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOnlineStatusBackSprite;
                // Putting online rows at index 1 and offline rows at the end groups online friends
                // at the top, just below the first child, which stays in place.
                childObj.transform.SetSiblingIndex(1);
            }
            else
            {
                childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(false);
                childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(true);

                Color offlineTextColor = new Color();
                ColorUtility.TryParseHtmlString("#974500FF", out offlineTextColor);
                childObj.transform.Find("Text_Status").GetComponent<Text>().color = offlineTextColor;
                childObj.transform.Find("Button_Chat").GetComponent<Button>().interactable = false;

                childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOfflineStatusBackSprite;
                childObj.transform.SetSiblingIndex(childObj.transform.parent.childCount - 1);
            }
            // The template may be inactive, so the copy is switched on explicitly.
            childObj.SetActive(true);

            RawImage profilePic = childObj.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
            SetFacebookUserDp(myFriends.myFbFriends[i].fbId, profilePic, myFriends.myFbFriends[i].userDpIndex);

        }
    }

    public void AppendNewFBFriendInUI(FBFriend newFbFriend)
    {
        Debug.Log("Into AppendNewFBFriendInUI");

        // A new FBFriend is built from the fields, so this list entry is a separate object from
        // the caller's until UpdateFBFriendData replaces it.
        myFriends.myFbFriends.Add(new FBFriend(newFbFriend.fbId, newFbFriend.fbName, newFbFriend.fbPicUrl
                , newFbFriend.coinValue, newFbFriend.isLive, newFbFriend.currentStatus, newFbFriend.userDpIndex, newFbFriend.totalGamePlay,newFbFriend.winGames));


        GameObject childObj = Instantiate(UIManager.instance.inviteFriendFbFriendContentPanelRef);

        childObj.name = newFbFriend.fbId;
        childObj.transform.SetParent(UIManager.instance.inviteFriendContentFBFriendListParentRef.transform, false);



        childObj.transform.Find("Text_FriendName").GetComponent<Text>().text = newFbFriend.fbName;
        childObj.transform.Find("Text_Status").GetComponent<Text>().text = newFbFriend.currentStatus;
        childObj.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(newFbFriend.coinValue.ToString());

        string fbFriendIdString = newFbFriend.fbId;
        string fbFriendNameString = newFbFriend.fbName;

        childObj.transform.Find("Button_Challenge").GetComponent<Button>().onClick.AddListener(() =>
        {
            SendGamePlayRequestToTheFriend(fbFriendIdString);
        });

        childObj.transform.Find("Button_Chat").GetComponent<Button>().onClick.AddListener(() =>
        {
            OpenGlobalChatPanelOfTheFriend(fbFriendIdString, fbFriendNameString);
        });

        if (newFbFriend.isLive)
        {
            childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(true);
            childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(false);

            Color onlineTextColor = new Color();
            ColorUtility.TryParseHtmlString("#2EA700FF", out onlineTextColor);
            childObj.transform.Find("Text_Status").GetComponent<Text>().color = onlineTextColor;
            childObj.transform.Find("Button_Chat").GetComponent<Button>().interactable = true;

            childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOnlineStatusBackSprite;
            childObj.transform.SetSiblingIndex(1);
        }
        else
        {
            childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(false);
            childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(true);

            Color offlineTextColor = new Color();
            ColorUtility.TryParseHtmlString("#974500FF", out offlineTextColor);
            childObj.transform.Find("Text_Status").GetComponent<Text>().color = offlineTextColor;
            childObj.transform.Find("Button_Chat").GetComponent<Button>().interactable = false;

            childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOfflineStatusBackSprite;
            childObj.transform.SetSiblingIndex(childObj.transform.parent.childCount - 1);
        }


        childObj.SetActive(true);

        RawImage profilePic = childObj.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
        SetFacebookUserDp(newFbFriend.fbId, profilePic, newFbFriend.userDpIndex);
    }



    //Handling Methods For Send Game Request To The Friends
    public void SendGamePlayRequestToTheFriend(string friendId)
    {
        Debug.Log("Into SendGamePlayRequestToTheFriend = " + friendId);

        // Does nothing when offline. During an online game the request goes straight to
        // MultiPlayerManager; from the main menu the current panel closes and the friend id is
        // parked in the statics before PlayWithFriendsButton starts the friend-room flow. With
        // neither screen active nothing is sent.
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            if (UIManager.instance.gamePlayParent.activeSelf)
            {
                MultiPlayerManager.instance.SendRequestForGamePlayToTheFacebookFriend(friendId);
            }
            else if (UIManager.instance.mainMenuCanvasParent.activeSelf)
            {
                Debug.Log("Send Game Request From The Main Menu");

                UIManager.instance.CloseCurrentActivePanel();

                isSendRequestForGamePlayFromTheHomeScreen = true;
                friendIdRefForSendRequest = friendId;
                MainMenuCanvas.instance.PlayWithFriendsButton();
            }
        }
    }

    //Handling Methods For Global Chat


    public void OpenGlobalChatPanelOfTheFriend(string friendId, string friendName)
    {
        Debug.Log("Into OpenGlobalChatPanelOfTheFriend = " + friendId + " & Friend Name = " + friendName);

        // Opens the chat panel for one friend and rebinds its send controls to that friend. Both
        // the send button and finishing an edit in the input field send the trimmed text, and
        // blank text is ignored. After sending the field is cleared, so an end-edit that follows a
        // button send finds it empty and does not send the message again.
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            UIManager.instance.CloseCurrentActivePanel();
            GlobalChatManager.instance.FetchConversationAndDrawUIOf(friendId);
            ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("Panel_UpperBar").transform.Find("Text_UserName").GetComponent<Text>().text = friendName;
            UIManager.instance.OpenPanel(ChatManager.instance.globalChatPanel);
            ChatManager.instance.DoGlobalChatWithFriendPanelOpenCloseAnimation(true);
            // Clearing listeners before adding stops bindings from earlier openings sending the
            // next message to a different friend.
            ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
            ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                string messageText = ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("InputField").GetComponent<InputField>().text.Trim();
                Debug.Log("Button OnClick");
                if (messageText != string.Empty)
                {
                    Debug.Log("FriendId = " + friendId + " & Friend Name = " + friendName);
                    GlobalChatManager.instance.UpdateOrCreateConversationOf(friendId, messageText, 1);
                    MultiPlayerManager.instance.SendFriendGlobalChatMessage(friendId, messageText);
                    ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                }
            });
            ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("InputField").GetComponent<InputField>().onEndEdit.RemoveAllListeners();
            ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("InputField").GetComponent<InputField>().onEndEdit.AddListener((string s) =>
            {
                string messageText = ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("InputField").GetComponent<InputField>().text.Trim();
                Debug.Log("InputField OnEdit");
                if (messageText != string.Empty)
                {
                    Debug.Log("OnEdit = FriendId = " + friendId + " & Friend Name = " + friendName);
                    GlobalChatManager.instance.UpdateOrCreateConversationOf(friendId, messageText, 1);
                    MultiPlayerManager.instance.SendFriendGlobalChatMessage(friendId, messageText);
                    ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat").transform.Find("BottomBar").transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
                }

            });

            //Remove the notification also accordingly if contains any
            if (GlobalChatManager.instance.chatListPanelNotificationParentRef.transform.childCount >= 1)
            {
                // Walks from the last child down to index 1, so destroying a child never shifts
                // children still to be visited; index 0 is not checked. DestroyImmediate removes
                // them at once, so CountGlobalChatNotifications sees the reduced child count.
                for(int i = GlobalChatManager.instance.chatListPanelNotificationParentRef.transform.childCount - 1 ; i >0 ; i--)
                {
                    if(GlobalChatManager.instance.chatListPanelNotificationParentRef.transform.GetChild(i).name == friendId)
                    {
                        DestroyImmediate(GlobalChatManager.instance.chatListPanelNotificationParentRef.transform.GetChild(i).gameObject);
                    }
                }
                GlobalChatManager.instance.CountGlobalChatNotifications();
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount still includes these rows until
    /// then; the first child is kept.
    /// </summary>
    public void ClearInviteFriendsPanelContent()
    {
        for (int i = UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.childCount - 1; i > 0; i--)
        {
            Destroy(UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.GetChild(i).gameObject);
        }
    }

    //Handling Methods For The Facebook Friends Request

    public void CreateGameJoinRequestNotificationAndPushIntoQueue(string fbName, string fbID, string roomCode, string betAmount, int userDpIndex, int gamePlayMode)
    {
        // Creates a join-request banner and a row in the request panel for the same request. The
        // banner starts at the stop position and slides in only when it reaches the front of the
        // queue, and its Accept and Reject buttons capture fbID, roomCode and betAmount for
        // AcceptGameRequest and CloseGameReqestNotification.
        Debug.Log("Into CreateGameJoinRequestNotificationAndPushIntoQueue ");
        Debug.Log("fbName = " + fbName + " - fbID = " + fbID + " - roomCode = " + roomCode);


        GameObject gameJoinRequestNotification = Instantiate(inGameFriendRequestNotification, inGameFriendRequestNotificationStopRect.anchoredPosition, Quaternion.identity);
        gameJoinRequestNotification.SetActive(true);
        gameJoinRequestNotification.transform.SetParent(inGameFriendRequestNotificationParent, false);
        // The parent is switched on for every request; AnimateUpperGameRequestPanelHide switches
        // it off again once the queue is empty.
        inGameFriendRequestNotificationParent.gameObject.SetActive(true);

        gameJoinRequestNotification.transform.Find("Text_FreindRequestText").GetComponent<Text>().text = fbName + " has sent you request to join room.";

        gameJoinRequestNotification.transform.Find("Text_BetAmount").GetComponent<Text>().text = "Bet amount : " + UIManager.instance.PutCommaIntoString(betAmount);
        gameJoinRequestNotification.transform.Find("Text_GamePlayMode").GetComponent<Text>().text = "Mode : " + UIManager.instance.GetOnlineGamePlayName(gamePlayMode);

        gameJoinRequestNotification.transform.Find("Button_AcceptRequest").GetComponent<Button>().onClick.AddListener(() =>
        {
            AcceptGameRequest(fbID, roomCode, betAmount);
        });

        gameJoinRequestNotification.transform.Find("Button_RejectRequest").GetComponent<Button>().onClick.AddListener(() =>
        {
            CloseGameReqestNotification(roomCode);
        });


        Debug.Log("Count =>" + inGameJoinRequestNotificationQueue.Count);
        // An empty queue means no banner is running, so this one is shown now; otherwise it waits
        // for the hide of the banner before it.
        if (inGameJoinRequestNotificationQueue.Count == 0)
        {
            inGameJoinRequestNotificationQueue.Add(gameJoinRequestNotification);
            AnimateUpperGameRequestPanelShow();
        }
        else
        {
            inGameJoinRequestNotificationQueue.Add(gameJoinRequestNotification);
        }

        AddRequestToTheFriendRequestPanel(fbName, fbID, roomCode, betAmount, userDpIndex, gamePlayMode);
    }


    /// <summary>
    /// Adds a lasting request row named by roomCode, the name RemoveRequestFromFriendRequestPanel
    /// looks up. The counter and empty-state UI are updated and, during an online or offline game,
    /// the in-game request button is refreshed.
    /// </summary>
    public void AddRequestToTheFriendRequestPanel(string fbName, string fbID, string roomCode, string betAmount, int userDpIndex, int gamePlayMode)
    {
        Debug.Log("Into AddRequestToTheFriendRequestPanel");

        GameObject friendRequestPanel = Instantiate(UIManager.instance.friendRequestContentPanelRef);

        friendRequestPanel.name = roomCode;
        friendRequestPanel.transform.SetParent(UIManager.instance.friendRequestContentParentRef.transform, false);

        friendRequestPanel.transform.Find("Text_UserName").GetComponent<Text>().text = fbName;
        friendRequestPanel.transform.Find("Text_BetAmount").GetComponent<Text>().text = "Bet Amount : " + UIManager.instance.PutCommaIntoString(betAmount);
        friendRequestPanel.transform.Find("Text_GamePlayMode").GetComponent<Text>().text = "Mode : " + UIManager.instance.GetOnlineGamePlayName(gamePlayMode);

        friendRequestPanel.transform.Find("Button_AcceptRequest").GetComponent<Button>().onClick.AddListener(() =>
        {
            AcceptGameRequest(fbID, roomCode, betAmount);
        });

        friendRequestPanel.transform.Find("Button_RejectRequest").GetComponent<Button>().onClick.AddListener(() =>
        {
            RemoveRequestFromFriendRequestPanel(roomCode);
        });

        //This methods is used to count the requests when the user get the request
        CountFriendRequestsForGamePlay();

        friendRequestPanel.SetActive(true);




        RawImage profilePic = friendRequestPanel.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
            SetFacebookUserDp(fbID, profilePic, userDpIndex);

        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            GamePlayManager.instance.ShowOrHideRequestButtonInGamePlay();
        }
        else if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            OfflineGamePlayManager.instance.ShowOrHideRequestButtonInOfflineGamePlay();
        }
    }

    /// <summary>
    /// Removes only the first row named roomCode, using DestroyImmediate so
    /// CountFriendRequestsForGamePlay counts without it. A missing row is reported through
    /// PrintCustomExceptionMessageForInformation and the counts are refreshed anyway.
    /// </summary>
    public void RemoveRequestFromFriendRequestPanel(string roomCode)
    {
        Debug.Log("Into RemoveRequestFromFriendRequestPanel = " + roomCode);

        if (UIManager.instance.friendRequestContentParentRef.transform.Find(roomCode) != null)
        {
            DestroyImmediate(UIManager.instance.friendRequestContentParentRef.transform.Find(roomCode).gameObject);
        }
        else
        {
			UIManager.instance.PrintCustomExceptionMessageForInformation ("UserManager", "RemoveRequestFromFriendRequestPanel", "1309", "Child Object Is Not Available In The FriendRequestContentParentRef, roomCode(ChildObj Name) = " + roomCode);
        }

        CountFriendRequestsForGamePlay();
        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            GamePlayManager.instance.ShowOrHideRequestButtonInGamePlay();
        }
        else if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            OfflineGamePlayManager.instance.ShowOrHideRequestButtonInOfflineGamePlay();
        }
    }

    public void AcceptedFriendGamePlayRequestAndRemoveRequestFromFriendPanel(string roomCode)
    {
        Debug.Log("Into AcceptFriendGamePlayRequestAndRemoveRequestFromFriendPanel = " + roomCode);

        // Removes every row with this room code rather than only the first, walking backwards so
        // removals do not shift unvisited children, and leaving index 0.
        for (int i = UIManager.instance.friendRequestContentParentRef.transform.childCount - 1; i > 0; i--)
        {
            if (UIManager.instance.friendRequestContentParentRef.transform.GetChild(i).name == roomCode)
            {
                DestroyImmediate(UIManager.instance.friendRequestContentParentRef.transform.GetChild(i).gameObject);
            }
        }

        CountFriendRequestsForGamePlay();
        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            GamePlayManager.instance.ShowOrHideRequestButtonInGamePlay();
        }
        else if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            OfflineGamePlayManager.instance.ShowOrHideRequestButtonInOfflineGamePlay();
        }
    }


    /// <summary>
    /// The caller passes the row object itself; it is destroyed at once so the count refreshed next
    /// excludes it.
    /// </summary>
    public void CancleFriendGamePlayRequestAndRemoveRequestFromFriendPanel(GameObject parentGameObjectToDestroy)
    {
        Debug.Log("Into CancleFriendGamePlayRequestAndRemoveRequestFromFriendPanel = " + parentGameObjectToDestroy);

        DestroyImmediate(parentGameObjectToDestroy);

        CountFriendRequestsForGamePlay();
        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            GamePlayManager.instance.ShowOrHideRequestButtonInGamePlay();
        }
        else if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            OfflineGamePlayManager.instance.ShowOrHideRequestButtonInOfflineGamePlay();
        }
    }


    /// <summary>
    /// Destroys every queued banner, including one on screen, then every request row except the
    /// first child. A hide still scheduled by Invoke then finds the queue empty and does nothing.
    /// </summary>
    public void ClearAllRequestsFromFriendRequestPanel()
    {
        Debug.Log("Into ClearAllRequestsFromFriendRequestPanel");

        if (inGameJoinRequestNotificationQueue.Count > 0)
        {
            for (int i = 0; i < inGameJoinRequestNotificationQueue.Count; i++)
            {
                DestroyImmediate(inGameJoinRequestNotificationQueue[i]);
            }
            inGameJoinRequestNotificationQueue.Clear();
        }

        for (int i = UIManager.instance.friendRequestContentParentRef.transform.childCount - 1; i > 0; i--)
        {
            DestroyImmediate(UIManager.instance.friendRequestContentParentRef.transform.GetChild(i).gameObject);
        }

        CountFriendRequestsForGamePlay();
        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            GamePlayManager.instance.ShowOrHideRequestButtonInGamePlay();
        }
        else if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            OfflineGamePlayManager.instance.ShowOrHideRequestButtonInOfflineGamePlay();
        }
    }

    /// <summary>
    /// The first child of the request list is not a request, so the count is childCount minus one.
    /// Three children show "2", enable Clear All, hide the no-pending text and show the main-menu
    /// request button; one child shows "0" and the opposite states.
    /// </summary>
    public void CountFriendRequestsForGamePlay()
    {
        Debug.Log("Into CountFriendRequestsForGamePlay");

        int friendRequestActiveObj = UIManager.instance.friendRequestContentParentRef.transform.childCount - 1;
        UIManager.instance.howManyGamePlayRequestCountTextRef.text = string.Empty + friendRequestActiveObj;

        if (friendRequestActiveObj <= 0)
        {
            UIManager.instance.allRequestsForGamePlayPanel.transform.Find("Button_ClearAll").GetComponent<Button>().interactable = false;
            UIManager.instance.allRequestsForGamePlayPanel.transform.Find("Panel_AllRequests").transform.Find("Text_NoPendigRequest").gameObject.SetActive(true);
            UIManager.instance.friendRequestButtonRefInMainMenu.SetActive(false);
        }
        else if (friendRequestActiveObj > 0)
        {
            UIManager.instance.allRequestsForGamePlayPanel.transform.Find("Button_ClearAll").GetComponent<Button>().interactable = true;
            UIManager.instance.allRequestsForGamePlayPanel.transform.Find("Panel_AllRequests").transform.Find("Text_NoPendigRequest").gameObject.SetActive(false);
            UIManager.instance.friendRequestButtonRefInMainMenu.SetActive(true);
        }
    }



    /// <summary>
    /// Needs a non-empty queue. The front banner slides to the start position in 0.7 seconds, the
    /// notification sound plays, and the hide is scheduled four seconds later by method name.
    /// </summary>
    public void AnimateUpperGameRequestPanelShow()
    {
        Debug.Log("Into AnimateUpperGameRequestPanelShow");
        GameObject gameObjectRef = inGameJoinRequestNotificationQueue[0];       //Fetch from the first index because it's a queue
        LeanTween.move(gameObjectRef.GetComponent<RectTransform>(), inGameFriendRequestNotificationStartRect.anchoredPosition3D, 0.7f).setEaseOutElastic();
        SoundManager.instance.PlaySound(SoundManager.instance.notification);                 //play notifiacation sound when user receive game request 
        Invoke("AnimateUpperGameRequestPanelHide", 4f);
    }
    public void AnimateUpperGameRequestPanelHide()
    {
        // A hide still scheduled for this notification would take the next one down too early.
        CancelInvoke("AnimateUpperGameRequestPanelHide");
        if (inGameJoinRequestNotificationQueue.Count > 0)
        {
            GameObject inGameFriendRequestNotificationClone = inGameJoinRequestNotificationQueue[0];       //Fetch from the first index because it's a queue
            // Taken off the queue before its tween starts, so the count checked in the completion
            // callback already excludes it.
            inGameJoinRequestNotificationQueue.RemoveAt(0);                                                //Remove element from queue
            LeanTween.move(inGameFriendRequestNotificationClone.GetComponent<RectTransform>(), inGameFriendRequestNotificationStopRect.anchoredPosition3D, 0.7f).setEaseOutCubic().setOnComplete(() =>
            {
                Destroy(inGameFriendRequestNotificationClone);                                                 //Remove clone object from the upper panel to inGameFriendRequestNotificationStopRect
                if (inGameJoinRequestNotificationQueue.Count > 0)
                {
                    AnimateUpperGameRequestPanelShow();
                }
                else
                {
                    // Once the last banner has gone, the parent is switched off until the next
                    // request.
                    inGameFriendRequestNotificationParent.gameObject.SetActive(false);
                }


            });
        }
    }


    //Handling methods for the button of child object of the request panel
    public void AcceptGameRequest(string fbId, string roomCode, string _betAmount)         //When the user accept the request
    {

        Debug.Log("Accept Game Request = " + fbId + " & Room Code = " + roomCode + " & Bet Amount = " + _betAmount);

        // Nothing happens without a connection. Otherwise the front banner is hidden and the bet
        // is compared with the user's coins, both converted to 64-bit integers: with 500 coins and
        // a bet of "1000" the coin panel opens on its first tab and the request row stays.
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            AnimateUpperGameRequestPanelHide();                             //Remove the notification panel from the uPPER ui

            long userCoin = Convert.ToInt64(MultiPlayerManager.myData.userCoin);
            long betCoin = Convert.ToInt64(_betAmount);

            if (userCoin < betCoin)
            {
                Debug.Log("Insufficiant Coins");
                UIManager.instance.OpenPanel(UIManager.instance.getMoreCoinsOrDiamondsPanel);
                UIManager.instance.DoToggleListInGetMoreCoinsOrDiamondsPanel(0);
            }//if user does not have sufficient coins then by default show the get more coins panel////
            else
            {
                if (UIManager.instance.gamePlayParent.activeSelf || UIManager.instance.offlineGamePlayParent.activeSelf)            //if some one start the game play
                {
                    // During a game, accepting a request for another room only records the room
                    // code and asks for confirmation; a room code equal to
                    // MultiPlayerManager.ROOM_CODE_OF_FRIEND_ROOM is only logged as an error.
                    if (roomCode != MultiPlayerManager.ROOM_CODE_OF_FRIEND_ROOM)        //if some one is join the same room where the other player is waiting
                    {
                        Debug.Log("Game Play Active And Accept Request To Join Other Room And Show Confirmation Dialogue");
                        isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom = true;
                        roomCodeRefForAcceptedGameRequest = roomCode;
                        UIManager.instance.OpenPanel(UIManager.instance.confirmationPanel);
                    }
                    else
                    {
                        Debug.LogError("HERE PROBLEM APPEARE FOR THE ACCEPT GAME REQUEST");
                    }
                }
                else
                {
                    isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom = false;
                    roomCodeRefForAcceptedGameRequest = string.Empty;
                    // Outside a game the join request is sent at once and the loading panel shows
                    // "Joining..." while it runs.
                    MultiPlayerManager.instance.RequestForJoinFriendRoom(roomCode);                     //Main Entry Point To Accept Facebook Friend Game Request
                    UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                    UIManager.instance.DoLoadingProgressAnimation("Joining...", true);
                }
                // Reached for every accepted request with enough coins, including the confirmation
                // and logged-error cases, so each row for this room is removed.
                AcceptedFriendGamePlayRequestAndRemoveRequestFromFriendPanel(roomCode);
            }
        }
    }

    /// <summary>
    /// Hides the front banner of the queue and removes the request row named roomCode.
    /// </summary>
    public void CloseGameReqestNotification(string roomCode)                                  //When the user reject the request
    {
        AnimateUpperGameRequestPanelHide();							//Close the upper panel through the animation when the user press the X button
        RemoveRequestFromFriendRequestPanel(roomCode);				//remove the room with that name
    }

    //Invite more Freinds
    public void FBRequestInviteMoreFriends()
    {
        // Invitations are handed to PluginWrapper's share method.
        PluginWrapper.instance.ShareMassanger();
    }
    /// <summary>
    /// Writes the outcome of an SDK call to the log; null, error, cancel and non-empty raw result
    /// are checked in that order, and a result matching none of them logs nothing.
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response\n");
            return;
        }
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error - Check log for details = " + result.Error);
        }
        else if (result.Cancelled)
        {
            Debug.Log("Cancelled - Check log for details = " + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success - Check log for details = " + result.RawResult);
        }

    }







    ///Handling Methods For The GameBuddy
    public void DrawGameBuddyFriendsListUI()                                                                               //It Is Called From The MultiPlayerManager To Draw The List Of User GameBuddy Friends
    { // instantiating single friend one by one
        // Same row building as DrawFBFriendsListUI, using the game-buddy template and parent, with
        // a remove button in place of chat. Rows are named by gameBuddyId so
        // UpdateGameBuddyFriendDataInUI and RemoveGameBuddyFromTheGameBuddyListAndPanel can find
        // them.
        Debug.Log("Into DrawGameBuddyFriendsListUI");
        for (int i = 0; i < myGameBuddyFriends.myGameBuddyFriendsList.Count; i++)
        {
            GameObject childObj = Instantiate(UIManager.instance.inviteFriendGameBuddyContentPanelRef);

            childObj.name = myGameBuddyFriends.myGameBuddyFriendsList[i].gameBuddyId;
            childObj.transform.SetParent(UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform, false);
 


            childObj.transform.Find("Text_FriendName").GetComponent<Text>().text = myGameBuddyFriends.myGameBuddyFriendsList[i].gameBuddyName;
            childObj.transform.Find("Text_Status").GetComponent<Text>().text = myGameBuddyFriends.myGameBuddyFriendsList[i].currentStatus;
            childObj.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(myGameBuddyFriends.myGameBuddyFriendsList[i].coinValue.ToString());

            // Copied into a local so each button's lambda keeps this buddy's id rather than
            // reading the loop index later.
            string gameBuddyFriendIdString = myGameBuddyFriends.myGameBuddyFriendsList[i].gameBuddyId;

            childObj.transform.Find("Button_Challenge").GetComponent<Button>().onClick.AddListener(() =>
            {
                SendGamePlayRequestToTheFriend(gameBuddyFriendIdString);
            });

            childObj.transform.Find("Button_RemoveGameBuddy").GetComponent<Button>().onClick.AddListener(() =>
            {
                SendRemoveGameBuddyRequest(gameBuddyFriendIdString);
            });

            if (myGameBuddyFriends.myGameBuddyFriendsList[i].isLive)
            {
                childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(true);
                childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(false);

                Color onlineTextColor = new Color();
                ColorUtility.TryParseHtmlString("#2EA700FF", out onlineTextColor);
                childObj.transform.Find("Text_Status").GetComponent<Text>().color = onlineTextColor;

                childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOnlineStatusBackSprite;
                childObj.transform.SetSiblingIndex(1);
            }
            else
            {
                childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(false);
                childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(true);

                Color offlineTextColor = new Color();
                ColorUtility.TryParseHtmlString("#974500FF", out offlineTextColor);
                childObj.transform.Find("Text_Status").GetComponent<Text>().color = offlineTextColor;

                childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOfflineStatusBackSprite;
                childObj.transform.SetSiblingIndex(childObj.transform.parent.childCount - 1);
            }
            childObj.SetActive(true);

            RawImage profilePic = childObj.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();

            SetFacebookUserDp(myGameBuddyFriends.myGameBuddyFriendsList[i].gameBuddyId, profilePic, myGameBuddyFriends.myGameBuddyFriendsList[i].userDpIndex);

        }
    }

    public void ClearInviteGameBuddyFriendsPanelContent()
    {
        for (int i = UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.childCount - 1; i > 0; i--)
        {
            Destroy(UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.GetChild(i).gameObject);
        }
    }


    //Handling Methods For Facebook GameBuddy Friends///
    public void UpdateGameBuddyFriendData(GameBuddyFriend gameBuddyFriend, bool isAllowNotification)         //It Is Called From The MultiPlayerManager Class To Update the Friends Data
    {
        // Unlike the Facebook version, an unknown id is ignored rather than appended, and the loop
        // does not stop at the first match, so every entry with this id is replaced and each can
        // raise a notification.
        Debug.Log("Into UpdateGameBuddyFriendData");
        for (int i = 0; i < myGameBuddyFriends.myGameBuddyFriendsList.Count; i++)
        {
            if (myGameBuddyFriends.myGameBuddyFriendsList[i].gameBuddyId == gameBuddyFriend.gameBuddyId)
            {
                myGameBuddyFriends.myGameBuddyFriendsList[i] = gameBuddyFriend;
                Debug.Log("GameBuddy Friend Data Updated");

                UpdateGameBuddyFriendDataInUI(gameBuddyFriend.gameBuddyId, gameBuddyFriend.isLive, gameBuddyFriend.currentStatus, gameBuddyFriend.coinValue.ToString());

                if (isAllowNotification)
                {
                    CreateFriendsStatusChangedNotificationAndPushIntoQueue(gameBuddyFriend.gameBuddyName, gameBuddyFriend.isLive);
                }
            }
        }
    }

    /// <summary>
    /// Same online/offline styling and ordering as UpdateFriendDataInUI, without a chat button;
    /// coinValue arrives already as a string.
    /// </summary>
    public void UpdateGameBuddyFriendDataInUI(string gameBuddyId, bool isLive, string currentStatus, string coinValue)
    {
        Debug.Log("Into UpdateGameBuddyFriendDataInUI, ");
        GameObject gameBuddyFriend = UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.Find(gameBuddyId).gameObject;

        if (isLive)
        {
            gameBuddyFriend.transform.Find("Image_StatusOnline").gameObject.SetActive(true);
            gameBuddyFriend.transform.Find("Image_StatusOffline").gameObject.SetActive(false);

            Color onlineTextColor = new Color();
            ColorUtility.TryParseHtmlString("#2EA700FF", out onlineTextColor);
            gameBuddyFriend.transform.Find("Text_Status").GetComponent<Text>().color = onlineTextColor;

            gameBuddyFriend.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOnlineStatusBackSprite;
            gameBuddyFriend.transform.SetSiblingIndex(1);
        }
        else
        {
            gameBuddyFriend.transform.Find("Image_StatusOnline").gameObject.SetActive(false);
            gameBuddyFriend.transform.Find("Image_StatusOffline").gameObject.SetActive(true);

            Color offlineTextColor = new Color();
            ColorUtility.TryParseHtmlString("#974500FF", out offlineTextColor);
            gameBuddyFriend.transform.Find("Text_Status").GetComponent<Text>().color = offlineTextColor;

            gameBuddyFriend.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOfflineStatusBackSprite;
            gameBuddyFriend.transform.SetSiblingIndex(gameBuddyFriend.transform.parent.childCount - 1);
        }

        gameBuddyFriend.transform.Find("Text_Status").GetComponent<Text>().text = currentStatus;
        gameBuddyFriend.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(coinValue);
    }

    //Add Friend PopUp Panel
    public void AddGameBuddy(int playerId ,string userId)
    {
        Debug.Log("Into AddGameBuddy, userId = " + userId );
        // Marks the request pending on the player and disables the button with the text "Sent"
        // before contacting the server, so the same button cannot send it twice.
        GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestSendAndPending = true;
        UIManager.instance.addAsGameBuddyToggleButton.transform.Find("Text_GameBuddyButtonText").GetComponent<Text>().text = "Sent";
        UIManager.instance.addAsGameBuddyToggleButton.interactable = false;
        MultiPlayerManager.instance.SendAddGameBuddyRequestToTheServer(userId);
    }

    /// <summary>
    /// Shows an incoming game-buddy request beside the sender's seat. The sender's peer id is
    /// mapped to a player id, all three arrows are hidden and only the sender's is shown, and the
    /// pending flag is set on that player until Accept or Reject clears it. Accept also sends the
    /// acceptance and closes the panel.
    /// </summary>
    public void ShowAddGameBuddyRequestPopUpPanel(string userId, string userName, int senderPeerId)
    {
        Debug.Log("Into ShowAddGameBuddyRequestPopUpPanel, UserId = " + userId + " & UserName = " + userName + " & senderPeerId = " + senderPeerId);

        int senderPlayerId = GamePlayManager.instance.GetPlayerId(senderPeerId) ;

        UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").Find("Text_Message").GetComponent<Text>().text = userName + " sent you game buddy request.";
        UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").Find("Image_ArrowForPlayer_1").gameObject.SetActive(false);
        UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").Find("Image_ArrowForPlayer_2").gameObject.SetActive(false);
        UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").Find("Image_ArrowForPlayer_3").gameObject.SetActive(false);

        Button acceptButton = UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").transform.Find("Button_Accept").GetComponent<Button>();
        Button rejectButton = UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").transform.Find("Button_Reject").GetComponent<Button>();
        // Listeners are replaced on each call so both buttons act on the current sender only.
        acceptButton.onClick.RemoveAllListeners();
        acceptButton.onClick.AddListener(() =>
        {
            MultiPlayerManager.instance.SendAcceptGameBuddyRequestToTheServer(userId, userName , senderPeerId);
            GamePlayManager.instance.GetPlayer(senderPlayerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestComedAndPendingForAction = false;
            UIManager.instance.CloseCurrentActivePanel();
        });
        rejectButton.onClick.RemoveAllListeners();
        rejectButton.onClick.AddListener(() =>
        {
            GamePlayManager.instance.GetPlayer(senderPlayerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestComedAndPendingForAction = false;
        });



        GameObject playerParent = GamePlayManager.instance.GetPlayer(senderPlayerId).GetComponent<PlayerManager>().myProfileParent;
        RectTransform rectTransformRef = playerParent.transform.Find("RectTransformRefForAddGameBuddyPositionRef").GetComponent<RectTransform>();
        Vector2 anchorValue;
        // The pivot decides which corner of the pop-up sits on the seat's reference point: seat 1
        // uses the top-left corner, seat 2 the top-right, seat 3 the bottom-right, and any other
        // id the centre.
        switch (senderPlayerId)
        {
            case 1:
                anchorValue = new Vector2(0f, 1f);
                break;
            case 2:
                anchorValue = new Vector2(1f, 1f);
                break;
            case 3:
                anchorValue = new Vector2(1f, 0f);
                break;
            default:
                anchorValue = new Vector2(0.5f, 0.5f);
                break;
        }
        UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").Find("Image_ArrowForPlayer_" + senderPlayerId).gameObject.SetActive(true);
        GamePlayManager.instance.GetPlayer(senderPlayerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestComedAndPendingForAction = true;

        UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").GetComponent<RectTransform>().pivot = anchorValue;
        // A duration of 0 places the pop-up on the reference transform at once instead of
        // animating.
        LeanTween.move(UIManager.instance.addAsGameBuddyRequestPopUpPanelParent.transform.Find("Panel_PopUpOfAddGameBuddyRequest").gameObject, rectTransformRef, 0.0f);

        UIManager.instance.OpenPanel(UIManager.instance.addAsGameBuddyRequestPopUpPanelParent);
    }


    /// <summary>
    /// Copies the own profile picture from player 0 and the opponent's from its seat, sets the name
    /// and opens the pop-up; the current panel is closed first unless the progress panel is
    /// showing, so a loading screen stays up.
    /// </summary>
    public void ShowBecomeGameBuddyPopUpPanel(int playerIdOfOpponent,string friendName)
    {
        Debug.Log("Into ShowBecomeGameBuddyPopUpPanel");

        GameObject becomeGameBuddyPopUpPanel = UIManager.instance.becomeGameBuddyPopUpPanelParent.transform.Find("Panel_PopUpOfBecomeGameBuddy").gameObject;
        becomeGameBuddyPopUpPanel.transform.Find("Image_OwnProfileBack").Find("RawImage_ProfilePic").GetComponent<RawImage>().texture = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack").Find("RawImage_ProfilePic").GetComponent<RawImage>().texture;
        becomeGameBuddyPopUpPanel.transform.Find("Image_FriendProfileBack").Find("RawImage_ProfilePic").GetComponent<RawImage>().texture = GamePlayManager.instance.GetPlayer(playerIdOfOpponent).GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack").Find("RawImage_ProfilePic").GetComponent<RawImage>().texture;
        becomeGameBuddyPopUpPanel.transform.Find("Text_FriendName").GetComponent<Text>().text = friendName;

        if (!UIManager.instance.progressPanel.activeSelf)
        {
            UIManager.instance.CloseCurrentActivePanel();
        }
        UIManager.instance.OpenPanel(UIManager.instance.becomeGameBuddyPopUpPanelParent);
    }

    //Remvoe GameBuddy 
    public void SendRemoveGameBuddyRequest(string gameBuddyId)
    {
        Debug.Log("Into RemoveGameBuddy, userId = "+gameBuddyId);

        // Opens the confirmation dialogue and binds only its Yes button, replaced on each call so
        // it removes the buddy chosen last. Yes sends the removal to the server, drops the buddy
        // locally and closes the dialogue.
        UIManager.instance.OpenPanel(UIManager.instance.removeGameBuddyConfirmationDialogueRef);
        Button yesButton = UIManager.instance.removeGameBuddyConfirmationDialogueRef.transform.Find("Panel_RemoveConfirmationDialogue").transform.Find("Button_Yes").GetComponent<Button>();
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(() =>
        {
            MultiPlayerManager.instance.SendRequestOfRemoveGameBuddyFriendToTheServer(gameBuddyId);
            RemoveGameBuddyFromTheGameBuddyListAndPanel(gameBuddyId);
            UIManager.instance.CloseCurrentActivePanel();
        });
    }

    /// <summary>
    /// Removes the buddy's row at once and drops it from the list, only logging a missing row or
    /// entry. The empty-list text then follows childCount minus one: with two children left, one
    /// buddy remains and the text is hidden.
    /// </summary>
    public void RemoveGameBuddyFromTheGameBuddyListAndPanel(string removedGameBuddyId)
    {
        Debug.Log("Into RemoveGameBuddyFromTheList, RemovedGameBuddyId = "+removedGameBuddyId);
        
        if(UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.Find(removedGameBuddyId) != null)
        {
            Debug.Log("Remove From The Invite Friend Panel");
            DestroyImmediate(UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.Find(removedGameBuddyId).gameObject);
        }
        else
        {
            Debug.Log("Not Remove From The Invite Friend Panel Because Of The Removed Id Not Find In The Child");
        }

        //Remove from the gameBuddyList
        GameBuddyFriend result = myGameBuddyFriends.myGameBuddyFriendsList.Where(a => a.gameBuddyId == removedGameBuddyId).SingleOrDefault();
        if (result != null)
        {
            Debug.Log("Result Not Null = " + result.gameBuddyName);
            myGameBuddyFriends.myGameBuddyFriendsList.Remove(result);        
        }
        else
        {
            Debug.Log("Result Is Null");
        }


        //See Whether New Text Is Required To Display
        int gameBuddyFriendListActiveObj = UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform.childCount - 1;

        if (gameBuddyFriendListActiveObj <= 0)
        {
            UIManager.instance.gameBuddyListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(true);
        }
        else if (gameBuddyFriendListActiveObj > 0)
        {
            UIManager.instance.gameBuddyListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(false);
        }
    }








    /// <summary>
    /// Builds a support mail whose subject carries the user's display id and whose body starts with
    /// device model, operating system and app version, leaving room for the user's message; the
    /// address and the sending come from MultiPlayerManager and ShareTextOrScreenShotManager.
    /// </summary>
    public void SendSupportEmail()
    {
        Debug.Log("SendSupportEmail");
        string userId = MultiPlayerManager.myData.displayUserId;
        string _subject = "Ludo Plus : " + userId;
        string _body = string.Empty;
        string deviceModel = SystemInfo.deviceModel;
        string operatingSystem = SystemInfo.operatingSystem;
        string appVersion = Application.version;
        _body = deviceModel + " - " + operatingSystem + " - " + appVersion + "\n\n Write From Here : \n\n";

        ShareTextOrScreenShotManager.instance.ShareViaEmail(MultiPlayerManager.supportEmailId, _subject, _body);
    }

    public void RedirectToPrivacyPolicyUrl()
    {
        Application.OpenURL(MultiPlayerManager.privacyPolicyUrl);
    }
    public void RateUsButton() {
        // Android opens the store link in FirebaseManager.playLink and iOS opens appLink; any
        // other platform opens nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(FirebaseManager.playLink);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(FirebaseManager.appLink);
        }
    }

    /// <summary>
    /// Opens a fixed social profile page in the browser.
    /// </summary>
    public void InstagramFollowUsButton() {
        string newurl = "https://www.instagram.com/examplegame/";
        Application.OpenURL(newurl);
    }

    public void FBLikeButton() {
        string newurl = "https://www.facebook.com/examplegame";
        Application.OpenURL(newurl);
    }

    /// <summary>
    /// Opens a fixed privacy page, separate from the address RedirectToPrivacyPolicyUrl reads from
    /// MultiPlayerManager.
    /// </summary>
    public void PrivacyPolicyButton() {
        string newurl = "http://www.examplegame.example/privacypolicy";
        Application.OpenURL(newurl);
    }
}
