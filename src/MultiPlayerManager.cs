using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Beebyte.Obfuscator;

[Skip]
public partial class MultiPlayerManager : MonoBehaviour {

	//ENDPOINTS
	private int RECONNECT_DELAY = 1000;
	/// <summary>
	/// Upper limit on automatic reconnection attempts, passed to
	/// SocketOptions.ReconnectionAttempts.
	/// </summary>
	private int RECONNECT_ATTEMP = 10000;


	//RESPONSE ENDPOINTS
	private string RESPONSE_UPDATE_REQUIRE_FOR_USER = "response_appupdate";
	private string AUTH_TOKEN = "auth_token";
	private string RESPONSE_USER_DATA = "user_data";
	private string RESPONSE_UPDATE_USER_DATA = "response_update_userdata";
	private string RESPONSE_GAME_SETTING = "game_setting";
	private string RESPONSE_REWARDS = "response_rewards";
	private string RESPONSE_DAILY_BONUS_FOUNDED = "daily_bonus_founded";		// bool
	private string RESPONSE_DAILY_BONUS_CLAIM = "response_dailybonus_claim";
	private string RESPONSE_WATCH_VIDEO_REWARDS = "response_video_rewards";
	private string RESPONSE_PURCHASE_PRODUCTS = "response_purchase_products";
	private string RESPONSE_RECIEPT_VALIDATION = "response_inapp_verify";		// Validate
	private string RESPONSE_OF_SUBMIT_REFERRAL_CODE = "response_referral";		// Refer
    private string RESPONSE_MATCH_MAKING = "response_match_making";
    private string GAME_START = "game_start";
    private string RESPONSE_ROOM_COIN_INFO = "room_info";
    private string CURRENT_ROOM_DATA = "current_room_data";
    private string SET_NEW_USER_IN_ROOM = "setnewuser_inroom";
    private string CURRENT_TURN = "current_turn";
    private string RECEIVE_DICE = "receive_dice";
    private string RECEIVE_MOVE = "receive_token_move";
	private string RESPONSE_AUTO_MOVE = "response_change_automove";
	private string RECEIVE_CHAT = "receive_chat";
	private string RECEIVE_EMOJI = "receive_emoji";
	private string RESPONSE_STOP_USER_ACTION = "stop_user_action";
	private string RESPONSE_BOOSTER_DICE = "response_booster_dice";
	private string RESPONSE_PREVIOUS_ROOM = "response_previous_room";
	private string RESPONSE_LEAVE_GAME = "response_leave_game";
	private string RESPONSE_WIN_GAME = "win_game";
	private string RESPONSE_OF_GAME_RESULT = "game_result";

	private string RECEIVE_FBFRIENDLIST = "receive_fbfriendlist";
	private string RESPONSE_FBFRIEND_STATUS_CHANGE = "fbfriend_statuschange";
	private string RECEIVE_GAMEBUDDYFRIENDLIST = "receive_gamebuddylist";
	private string RECEIVE_GAMEBUDDYFRIEND_STATUS_CHANGE = "gamebuddy_statuschange";
	private string RECEIVE_GAMEBUDDYREQUEST = "receive_buddy_request";

	private string RECEIVE_NEWGAMEBUDDYFRIEND = "response_newbuddy";

	private string RECEIVE_REMOVEGAMEBUDDY = "response_removebuddy";
	private string RESPONSE_RECEIVE_GIFT = "receive_gift";
	private string RESPONSE_GIFT_UPDATE_COIN = "response_gift_updatecoin";

	private string RESPONSE_LEADERBOARD_DATA = "response_leaderbourd";
    private string RESPONSE_MATCH_MAKING_FRIENDS = "response_match_making_friends";
    private string RESPONSE_CURRENT_ROOM_DATA_FOR_PLAY_WITH_FRIENDS = "friend_current_room_data";
    private string RESPONSE_SET_NEW_USER_IN_FRIEND_ROOM = "friend_setnewuser_inroom";
    private string RESPONSE_REMOVE_FROM_FRIEND_JOINED_ROOM = "response_remove_friend_join";
    private string RESPONSE_FRIENDROOM_GAMEPLAY_STARTBUTTON_PERFORMED = "startbtn_performed";
    private string RESPONSE_FRIEND_GAME_START = "friend_game_started";
    private string RESPONSE_RECEIVE_FRIEND_GLOBAL_CHAT = "receive_friend_chat";
    private string RESPONSE_CHALLENGE_RECEIVED = "challenge_received";

    private string SESSION_EXPIRED = "session_expired";
    /// <summary>
    /// Set in Awake; it is null until this component has woken.
    /// </summary>
    [HideInInspector] public static MultiPlayerManager instance;
	BoardManager boardManager;
	public List<InAppData> inAppCoinData = new List<InAppData>();
	public List<InAppData> inAppDiamondData = new List<InAppData>();
    private SocketOptions socketOptionRef;
    private SocketManager socketManagerRef;
    public static bool isUserConectedToServer;
    public static bool isInternetConnected;
    public static bool isOnlineGamePlayOnGoing;
    public static bool isServerUnderMaintenance;
    public static bool isPlayWithOnlineFriend;      // this flag is used, when we play with online friend one to one. In this game we can set the offline bot for the other player if onlinfriend left.
    public static bool isPlayWithCreatedRoomFriend;       // this flag is set when user  play with created room friends only.
    public static bool isPlayerComeFirstTime;
    public static bool isPlayerAtGamePlayScreen;
    public static bool isPlayerWinTheGameAndWatchingGamePlay;
    public static bool isCheckInternetConditionWhenFirstTimeComeUserToTheGame;
    public static int watchVideoRewardAmount;
    public static bool isGameStartMethodAlreadyCalledFromTheServerSide;
    public static bool isAddFacebookUserRequestAlreadySent;        // This flag is set if we already sent a request to server to add facebook user into the database and we wait for the server response.
    public static bool isUserIsWinAtFirstRank;  // This flag is set when user is win at the rank of 1 in the game.
    public static bool isPushNotificationForFacebookUserWhenFirstTimeCome;
    public static bool isEnableOrDisableBackButtonForTheUser;       // This flag is used if we want to enable and disable back button for the android devices.
    public static bool isUserAlreadyEnterIntoTheGameWhenNetNotConnected;      // This flag is set when user already enter into the game and after that internet is not connected.
    //SERVER URL
    public static string SERVER_URL = "https://game-server.example/";

	//Room waiting
	public static string ROOM_ID;
	/// <summary>
	/// ROOM_SIZE, PEER_ID and CURRENT_TURN_PEERID are static, so they are shared across scenes.
	/// Start resets PEER_ID and CURRENT_TURN_PEERID to 0.
	/// </summary>
	public static int ROOM_SIZE;
	public static string USER_ID;
	public static int PEER_ID;
	public static int CURRENT_TURN_PEERID;
	public static int LOGOUT; 
	public static int GUEST_LOGIN;
	public static int FACEBOOK_LOGIN;
	public static int GAME_WIN;
	public static int GAME_LOSS;
	public static string ROOM_CODE_OF_FRIEND_ROOM;
	public List<RoomPlayers> roomPlayers;

	public static MyData myData;

	public static OnlineGamePlayMode onlineGamePlayMode;





	/// <summary>
	/// Each Awake overwrites the static instance, so the most recently woken MultiPlayerManager is
	/// the one other classes reach. The internet listener is attached here, before Start, so a
	/// status event raised early still reaches this object.
	/// </summary>
	void Awake () {
		instance = this;
		InitiallizeInternetStatusChanged ();
	}

	// Use this for initialization
	void Start () {


		// Start resets every static flag and id. Statics outlive a scene reload, so without this
		// reset a reloaded manager would inherit the previous session's room, turn and login
		// state.
		boardManager = new BoardManager ();
		isUserConectedToServer = false;

		isInternetConnected = false;
		isOnlineGamePlayOnGoing = false;
		isServerUnderMaintenance = false;
        isPlayWithOnlineFriend = false;
        isPlayWithCreatedRoomFriend = false;
        isPlayerWinTheGameAndWatchingGamePlay = false;
        isPlayerComeFirstTime = true;
		isPlayerAtGamePlayScreen = false;
        isCheckInternetConditionWhenFirstTimeComeUserToTheGame = true;
        isPushNotificationForFacebookUserWhenFirstTimeCome = true;
		isUserIsWinAtFirstRank = false;
        isAddFacebookUserRequestAlreadySent = false;
        isGameStartMethodAlreadyCalledFromTheServerSide = false;
        isEnableOrDisableBackButtonForTheUser = true;
        isUserAlreadyEnterIntoTheGameWhenNetNotConnected = false;

        /// Make some empty by default
        ROOM_ID = string.Empty;
		USER_ID = string.Empty;
		PEER_ID = 0;
		CURRENT_TURN_PEERID = 0;
        ROOM_CODE_OF_FRIEND_ROOM = string.Empty;
		// These codes are compared with the integer stored under PREFS_LOGINWITH and with game
		// outcomes. They must keep these exact values, or login types saved earlier will be read
		// as a different type.
		GAME_WIN = 1;
		GAME_LOSS = 2;
		LOGOUT = 0;
		GUEST_LOGIN = 1;
		FACEBOOK_LOGIN = 2;

		// Set some PlayerPreference
		if (!PlayerPrefs.HasKey (PREFS_ROOM_ID)) {
			PlayerPrefs.SetString (PREFS_ROOM_ID, string.Empty);
		}
		if (!PlayerPrefs.HasKey (PREFS_USERID)) {
			PlayerPrefs.SetString (PREFS_USERID, string.Empty);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// This method is calling when we start the application. This method is first method that we called when internet status is changed.
    /// </summary>
    public void InitiallizeInternetStatusChanged ()
	{
		/// This event is trigger by the sdk plugin if its internet status changes
		PluginWrapper.InternetStatusChanged += NetworkConnectivityChangedEvent;
	}


    void OnEnable()
    {
        
    }
    /// <summary>
    /// We call this method when game will be destroy. This method will also call when we close the application. On Destroy method is called when the game object with this component is destroyed.
    /// </summary>
    void OnDestroy ()
	{
		/// Removing the event handler when this object is destroyed
		PluginWrapper.InternetStatusChanged -= NetworkConnectivityChangedEvent;
	}

    /// <summary>
    /// This method is called when user wants to close the application.
    /// </summary>
    void OnApplicationQuit()
    {
        CloseSocketConnection();
    }

    /// <summary>
    /// This method is close socket connection when we close the application
    /// </summary>
    public void CloseSocketConnection()
    {
        // Handlers are removed with Off() before Disconnect, so OnDisconnect does not run and does
        // not open the reconnecting panel while the app is quitting. socketManagerRef is left set,
        // so a later CreateSocketConnection call will not build a new manager.
        if(socketManagerRef != null)
        {
            socketManagerRef.Socket.Off();
            socketManagerRef.Socket.Disconnect();
            socketManagerRef.Close();
            Debug.Log("Socket connection closed");
        }
    }

	/// <summary>
	/// This method is firing if network internet status is changed
	/// </summary>
	private void NetworkConnectivityChangedEvent( bool _isConnected )
	{
		// The first "connected" event closes any message dialogue that was open at start-up. The
		// first-time flag is then cleared on every connected event, so the dialogue is only closed
		// on that first one.
		if (_isConnected) {
			Debug.Log ("Net Connected");
            isInternetConnected = true;
            if (isCheckInternetConditionWhenFirstTimeComeUserToTheGame)
            {
                // if messageDialogue panel is open then close it.
                if (UIManager.instance.messageDialoguePanel.activeSelf)
                {
                    UIManager.instance.MessageDialogue(string.Empty);
                    UIManager.instance.CloseCurrentActivePanel();
                }
            }
            isCheckInternetConditionWhenFirstTimeComeUserToTheGame = false;
			UserManager.instance.FBinit ();
            // Firebase data is fetched only while no socket is open. This avoids refetching on a
            // network blip during a live session.
            if (!IsSocketAvailableAndOpen())
            {
                // retrieve the firebase data
                FirebaseManager.instance.FetchData();
            }

			// On iPhone, the loading panel is dismissed only when the socket is already open
			// again. If the socket has not reopened, the panel stays up until the socket layer
			// reconnects.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
				if (UIManager.instance.gamePlayParent.activeSelf && IsSocketAvailableAndOpen())
                {
					UIManager.instance.DoLoadingProgressAnimation (string.Empty, false);
					// close the loading panel
					UIManager.instance.CloseCurrentActivePanel();
                }                                          
			}
		} else {
			Debug.Log ("Net Disconnected");
            isInternetConnected = false;
            // When the network drops, the reconnecting panel is shown only on the gameplay screen.
            // Menus are left as they are.
            if (UIManager.instance.gamePlayParent.activeSelf)
            {
                // Open loading panel to show reconnecting
                UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                UIManager.instance.DoLoadingProgressAnimation("Reconnecting..", true);
            }
		}
	}

	/// <summary>
	/// Get net connected status
	/// </summary>
	public bool IsNetConnected()
	{
		bool isNetConnect = true;
		// Any reachability other than carrier data or local network, including NotReachable,
		// counts as offline. This reports only the device's network state, not whether the server
		// can be reached.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			isNetConnect = true;
		} else {
			isNetConnect = false; 
		}
		return isNetConnect;
	}

    /// <summary>
    /// Get socket connection status
    /// </summary>
    public bool IsSocketAvailableAndOpen()
    {
        // The null check must come first: Socket is dereferenced only when the manager exists. A
        // manager whose socket is closed or still reconnecting reports false.
        if(socketManagerRef != null && socketManagerRef.Socket.IsOpen)
        {
            return true;
        }
        return false;
    }




    public void CreateSocketConnection()
    {
        // The manager is built only once. Later calls do nothing while socketManagerRef is set, so
        // handlers are not attached twice through this path.
        if (socketManagerRef == null)
        {
            // RECONNECT_DELAY is in milliseconds: 1000 gives a TimeSpan of 1 second as the base
            // reconnect delay.
            TimeSpan milliseconds = TimeSpan.FromMilliseconds(RECONNECT_DELAY);
            // Create and setup SocketOptions
            Debug.Log("Creating socket connection");
            socketOptionRef = new SocketOptions();
            socketOptionRef.ReconnectionAttempts = RECONNECT_ATTEMP; // Total re-connection attempt
            // With AutoConnect set, the SocketManager starts connecting on construction, so no
            // separate Open call is made here.
            socketOptionRef.AutoConnect = true;
            socketOptionRef.ReconnectionDelay = milliseconds; // Reconnection delay time , it is increacing on every attempt.

            // Create the SocketManager connection object
            socketManagerRef = new SocketManager(new Uri(SERVER_URL), socketOptionRef);
            SubscribeEvents();
        }
    }

    /// <summary>
    /// Subscribe events
    /// </summary>
    void SubscribeEvents()
    {
        // The argument is converted to string if it is possible
        socketManagerRef.Socket.On(SocketIOEventTypes.Connect, OnConnect);
        socketManagerRef.Socket.On("reconnect", OnReConnect);
        socketManagerRef.Socket.On("reconnecting", OnReConnecting);
        socketManagerRef.Socket.On("reconnect_attempt", OnReConnectAttempt);
        socketManagerRef.Socket.On("reconnect_failed", OnReConnectFailed);
        socketManagerRef.Socket.On(SocketIOEventTypes.Disconnect, OnDisconnect);
        socketManagerRef.Socket.On(SocketIOEventTypes.Error, OnError);

        SubscribeGameEvents();
        SubscribeGameEvents();
    }

    /// <summary>
    /// Socket on connect
    /// </summary>
    private void OnConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Connected...");
        isUserConectedToServer = true;
        if (isPlayerComeFirstTime)
        {
            //if player come first time and open the game when he is offline then only we start to fetch the purchasable products. now we send a request to server to fetch the product  of store purchase
            RequestPurchaseProducts();
        }
        // On a first launch, only the update check is requested. A returning player instead has
        // their session restored from the stored login type.
        if (isPlayerComeFirstTime)
        {
            RequestCheckUpdateIsRequireForTheUser();
        }
        else
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, which equals LOGOUT. A device with
            // no stored login type therefore takes the logout branch.
            if (PlayerPrefs.GetInt(PREFS_LOGINWITH) != LOGOUT)
            {
                // If the stored login type is neither guest nor Facebook, RequestUserData is sent
                // with an empty token.
                string userAuthToken = string.Empty;
                if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == GUEST_LOGIN)
                {
                    // The authtoken for guest login has obtained from server after first login
                    userAuthToken = PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN);
                }
                else if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
                {
                    // The facebook AuthToken has obtained from FB localy
                    userAuthToken = PlayerPrefs.GetString(PREFS_AUTH_FACEBOOKTOKEN);
                }
                RequestUserData(userAuthToken);
                if (UIManager.instance.offlineGamePlayParent.activeSelf)
                {
                    // we send a request to server about current screen status as we playing the offline game already.
                    RequestCurrentScreenStatus(CurrentScreenActivity.OFFLINE_GAME_PLAY_WITH_LOCAL_PLAYER);
                }
            }
            else
            {
                // if user has logout
                // Send logout status to server
                if (PlayerPrefs.HasKey(PREFS_AUTH_GUESTTOKEN) && (PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN) != string.Empty))
                {
                    SendRequestOfLogout(PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN));
                }
                // Logout from the game i.e opening the login panel
                if (isUserAlreadyEnterIntoTheGameWhenNetNotConnected)
                {
                    // guest login
                    UIManager.instance.GuestLogin();
                }
                else
                {
                    // open login panel
                    UIManager.instance.CloseAllActivePanels();
                    UIManager.instance.plainPanelWithLogo.SetActive(false);
                    UIManager.instance.OpenPanel(UIManager.instance.loginPanel);
                }
            }
        }
    }
    
    /// <summary>
    /// Socket on error
    /// </summary>
    private void OnError(Socket socket, Packet packet, params object[] args)
    {
        // The first argument is expected to be a Socket.IO Error object. The error code decides
        // which warning is logged.
        Error error = args[0] as Error;

        switch (error.Code)
        {
            case SocketIOErrors.User:
                Debug.LogWarning("Exception in an event handler!");
                break;
            case SocketIOErrors.Internal:
                Debug.LogWarning("Internal error!" + error);
                break;
            default:
                Debug.LogWarning("server error!");
                break;
        }
    }

    /// <summary>
    /// Socket on reconnect
    /// </summary>
    private void OnReConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-Connected...");
        // if reward is pending then send an request to server to update reward coins and watch video count now we are connected to internet connection.
        if (AdmobManager.isRewardPending)
        {
            RequestWatchVideoRewards();
            AdmobManager.isRewardPending = false;
        }
    }

    
    private void OnReConnecting(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-Connecting...");
    }
    private void OnReConnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-Connect Attempt...");
    }
    private void OnReConnectFailed(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Re-ConnectFailed...");
    }

    /// <summary>
    /// Socket on disconnect
    /// </summary>
    private void OnDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnect...");
        isUserConectedToServer = false;
        // The reconnecting panel is opened only during an online match, and only if it is not
        // already showing. This avoids stacking a second panel or restarting its animation.
        if (isOnlineGamePlayOnGoing)
        {
            // if loading panel is not even therethen open the loading panel to again show the reconnecting 
            if (!UIManager.instance.progressPanel.activeSelf)
            {
                UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                UIManager.instance.DoLoadingProgressAnimation("Reconnecting..", true);
            }
        }
    }

    /// <summary>
    /// Un subscribe game events/ all event listeners can be removed here
    /// </summary>
    public void UnSubscribeAllGameEvents()
    {
        // This needs socketManagerRef to be non-null. It must list every event that
        // SubscribeGameEvents and SubscribeOnlyGamePlayEvents register, so that resubscribing
        // replaces handlers instead of adding duplicates.
        socketManagerRef.Socket.Off(RESPONSE_UPDATE_REQUIRE_FOR_USER, ResponseOfUpdateIsRequireForTheUser);
        socketManagerRef.Socket.Off(AUTH_TOKEN, ResponseAuthToken);
        socketManagerRef.Socket.Off(RESPONSE_USER_DATA, ResponseUserData);
        socketManagerRef.Socket.Off(RESPONSE_UPDATE_USER_DATA, ResponseUpdateUserData);
		socketManagerRef.Socket.Off(RESPONSE_GAME_SETTING, ResponseGameSetting);
        socketManagerRef.Socket.Off(RESPONSE_REWARDS, ResponseRewards);
        socketManagerRef.Socket.Off(RESPONSE_DAILY_BONUS_FOUNDED, ResponseDailyBonusFounded);
        socketManagerRef.Socket.Off(RESPONSE_DAILY_BONUS_CLAIM, ResponseOfDailyBonusClaim);
        socketManagerRef.Socket.Off(RESPONSE_WATCH_VIDEO_REWARDS, ResponseWatchVideoRewards);
        socketManagerRef.Socket.Off(RESPONSE_PURCHASE_PRODUCTS, ResponsePurchaseProducts);
        socketManagerRef.Socket.Off(RESPONSE_RECIEPT_VALIDATION, ResponseRecieptValidation);
        socketManagerRef.Socket.Off(RESPONSE_OF_SUBMIT_REFERRAL_CODE, ResponseReferralBonus);
        socketManagerRef.Socket.Off(RESPONSE_MATCH_MAKING, ResponseMatchMaking);
        socketManagerRef.Socket.Off(SET_NEW_USER_IN_ROOM, SetNewUserInRoom);
        socketManagerRef.Socket.Off(GAME_START, GameStart);
        socketManagerRef.Socket.Off(RESPONSE_ROOM_COIN_INFO, ResponseOfRoomCoinInfo);
        socketManagerRef.Socket.Off(CURRENT_TURN, CurrentTurn);
        socketManagerRef.Socket.Off(RECEIVE_DICE, ReceiveDice);
        socketManagerRef.Socket.Off(RECEIVE_MOVE, ReceiveMove);
		socketManagerRef.Socket.Off(RESPONSE_AUTO_MOVE, ResponseChangeStatusOfAutoMove);
		socketManagerRef.Socket.Off(RESPONSE_STOP_USER_ACTION, ResponseStopUserAction);
		socketManagerRef.Socket.Off(RECEIVE_CHAT, ReceiveChatMessage);
		socketManagerRef.Socket.Off(RECEIVE_EMOJI, ReceiveChatEmoji);
		socketManagerRef.Socket.Off(RESPONSE_BOOSTER_DICE, ResponseBoostDices);
		socketManagerRef.Socket.Off(RESPONSE_RECEIVE_GIFT, ResponseReceiveGift);
		socketManagerRef.Socket.Off(RESPONSE_GIFT_UPDATE_COIN, ResponseGiftUpdateCoin);
		socketManagerRef.Socket.Off(RESPONSE_PREVIOUS_ROOM, ResponsePreviousRoom);
		socketManagerRef.Socket.Off(RESPONSE_LEAVE_GAME, ResponseLeaveGamePlay);
		socketManagerRef.Socket.Off(RESPONSE_WIN_GAME, ResponseWinGame);
		socketManagerRef.Socket.Off (RESPONSE_OF_GAME_RESULT, ResponseOfGameResult);
		socketManagerRef.Socket.Off (SESSION_EXPIRED, ResponseSessionExpired);
		socketManagerRef.Socket.Off (RECEIVE_FBFRIENDLIST, ResponseFbFriendsList);
		socketManagerRef.Socket.Off (RESPONSE_FBFRIEND_STATUS_CHANGE, ResponseFbFriendStatusChange);
		socketManagerRef.Socket.Off (RECEIVE_GAMEBUDDYFRIENDLIST, ResponseGameBuddyFriendsList);
		socketManagerRef.Socket.Off (RECEIVE_GAMEBUDDYREQUEST, ResponseReceiveGameBuddyRequest);
		socketManagerRef.Socket.Off (RECEIVE_NEWGAMEBUDDYFRIEND, ResponseAddNewGameBuddyFriend);
		socketManagerRef.Socket.Off (RECEIVE_GAMEBUDDYFRIEND_STATUS_CHANGE, ResponseGameBuddyFriendStatusChange);
		socketManagerRef.Socket.Off (RECEIVE_REMOVEGAMEBUDDY, ResponseRemoveGameBuddyFriend);
		socketManagerRef.Socket.Off (RESPONSE_LEADERBOARD_DATA, ResponseOfLeaderBoardData);
        socketManagerRef.Socket.Off(RESPONSE_MATCH_MAKING_FRIENDS, ResponseMatchMakingWithFriends);
        socketManagerRef.Socket.Off(RESPONSE_CURRENT_ROOM_DATA_FOR_PLAY_WITH_FRIENDS, ResponseCurrentRoomDataForPlayWithFriends);
        socketManagerRef.Socket.Off(RESPONSE_SET_NEW_USER_IN_FRIEND_ROOM, ResponseSetNewUserInFriendRoom);
        socketManagerRef.Socket.Off(RESPONSE_REMOVE_FROM_FRIEND_JOINED_ROOM, ResponseOfRemoveFromJoinedFriendRoom);
        socketManagerRef.Socket.Off(RESPONSE_FRIENDROOM_GAMEPLAY_STARTBUTTON_PERFORMED, ResponseFriendRoomGamePlayStartButtonPerformed);
        socketManagerRef.Socket.Off(RESPONSE_FRIEND_GAME_START, ResponseFriendRoomGamePlayStarted);
        socketManagerRef.Socket.Off(RESPONSE_RECEIVE_FRIEND_GLOBAL_CHAT, ResponseReceiveFriendGlobalChat);
        socketManagerRef.Socket.Off(RESPONSE_CHALLENGE_RECEIVED, ResponseFriendsGamePlayChallengeReceive);
    }

    /// <summary>
    /// Subscribe game events i.e subscribe all event lisitner method that server will response to complete the request.
    /// </summary>
    public void SubscribeGameEvents()
    {
        // Un subscribe all game events
        UnSubscribeAllGameEvents();
        socketManagerRef.Socket.On(RESPONSE_UPDATE_REQUIRE_FOR_USER, ResponseOfUpdateIsRequireForTheUser);
        socketManagerRef.Socket.On(AUTH_TOKEN, ResponseAuthToken);
        socketManagerRef.Socket.On(RESPONSE_USER_DATA, ResponseUserData);
        socketManagerRef.Socket.On(RESPONSE_UPDATE_USER_DATA, ResponseUpdateUserData);
		socketManagerRef.Socket.On(RESPONSE_GAME_SETTING, ResponseGameSetting);
        socketManagerRef.Socket.On(RESPONSE_REWARDS, ResponseRewards);
        socketManagerRef.Socket.On(RESPONSE_DAILY_BONUS_FOUNDED, ResponseDailyBonusFounded);
        socketManagerRef.Socket.On(RESPONSE_DAILY_BONUS_CLAIM, ResponseOfDailyBonusClaim);
        socketManagerRef.Socket.On(RESPONSE_WATCH_VIDEO_REWARDS, ResponseWatchVideoRewards);
        socketManagerRef.Socket.On(RESPONSE_PURCHASE_PRODUCTS, ResponsePurchaseProducts);
        socketManagerRef.Socket.On(RESPONSE_RECIEPT_VALIDATION, ResponseRecieptValidation);
        socketManagerRef.Socket.On(RESPONSE_OF_SUBMIT_REFERRAL_CODE, ResponseReferralBonus);
        // The matchmaking, room, turn, dice, move, chat and result events registered there are
        // also in UnSubscribeAllGameEvents, which keeps the two lists balanced.
        SubscribeOnlyGamePlayEvents();          // No need to subsribe game events here as these all game events are also subscribe when we subscribe the only game play events.
		socketManagerRef.Socket.On (SESSION_EXPIRED, ResponseSessionExpired);
		socketManagerRef.Socket.On (RECEIVE_FBFRIENDLIST, ResponseFbFriendsList);
		socketManagerRef.Socket.On (RESPONSE_FBFRIEND_STATUS_CHANGE, ResponseFbFriendStatusChange);
		socketManagerRef.Socket.On (RECEIVE_GAMEBUDDYFRIENDLIST, ResponseGameBuddyFriendsList);
		socketManagerRef.Socket.On (RECEIVE_GAMEBUDDYREQUEST, ResponseReceiveGameBuddyRequest);
		socketManagerRef.Socket.On (RECEIVE_NEWGAMEBUDDYFRIEND, ResponseAddNewGameBuddyFriend);
		socketManagerRef.Socket.On (RECEIVE_GAMEBUDDYFRIEND_STATUS_CHANGE, ResponseGameBuddyFriendStatusChange);
		socketManagerRef.Socket.On (RECEIVE_REMOVEGAMEBUDDY, ResponseRemoveGameBuddyFriend);
		socketManagerRef.Socket.On (RESPONSE_LEADERBOARD_DATA, ResponseOfLeaderBoardData);
        socketManagerRef.Socket.On(RESPONSE_RECEIVE_FRIEND_GLOBAL_CHAT, ResponseReceiveFriendGlobalChat);
        socketManagerRef.Socket.On(RESPONSE_CHALLENGE_RECEIVED, ResponseFriendsGamePlayChallengeReceive);
    }


}
