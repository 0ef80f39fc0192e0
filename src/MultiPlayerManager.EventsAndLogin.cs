/*
 * Runs the client side of login and session setup over a socket.io connection, and switches the
 * gameplay event handlers on and off. When there is no network, CheckUserLogin loads a locally
 * stored MyData, or creates one, and puts it in the UI. When online, RequestAddGuestUser or
 * RequestAddFacebookUser registers the user, ResponseAuthToken stores the returned token and calls
 * RequestUserData, and ResponseUserData builds myData and saves a local copy.
 * ResponseOfUpdateIsRequireForTheUser either shows a forced update or resumes that chain with the
 * stored token. These methods share PlayerPrefs keys (login type, auth tokens, room id) and the
 * flag isUserAlreadyEnterIntoTheGameWhenNetNotConnected, which the offline path sets and
 * ResponseUserData clears.
 */
using System;
using UnityEngine;

using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;

public partial class MultiPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Registers the handlers for random-match and friend-room gameplay. It first removes every one
    /// of them, so calling it more than once leaves one registration per event and no handler is
    /// invoked twice for a single packet.
    /// </summary>
    public void SubscribeOnlyGamePlayEvents()
    {
        UnSubscribeOnlyGamePlayEvents();

        //FOR RANDOM GAMEPLAY
        socketManagerRef.Socket.On(RESPONSE_MATCH_MAKING, ResponseMatchMaking);
        socketManagerRef.Socket.On(SET_NEW_USER_IN_ROOM, SetNewUserInRoom);
        socketManagerRef.Socket.On(GAME_START, GameStart);
        socketManagerRef.Socket.On(RESPONSE_ROOM_COIN_INFO, ResponseOfRoomCoinInfo);
        socketManagerRef.Socket.On(CURRENT_TURN, CurrentTurn);
        socketManagerRef.Socket.On(RECEIVE_DICE, ReceiveDice);
        socketManagerRef.Socket.On(RECEIVE_MOVE, ReceiveMove);
        socketManagerRef.Socket.On(RESPONSE_AUTO_MOVE, ResponseChangeStatusOfAutoMove);
        socketManagerRef.Socket.On(RESPONSE_STOP_USER_ACTION, ResponseStopUserAction);
        socketManagerRef.Socket.On(RECEIVE_CHAT, ReceiveChatMessage);
        socketManagerRef.Socket.On(RECEIVE_EMOJI, ReceiveChatEmoji);
        socketManagerRef.Socket.On(RESPONSE_BOOSTER_DICE, ResponseBoostDices);
        socketManagerRef.Socket.On(RESPONSE_RECEIVE_GIFT, ResponseReceiveGift);
        socketManagerRef.Socket.On(RESPONSE_GIFT_UPDATE_COIN, ResponseGiftUpdateCoin);
        socketManagerRef.Socket.On(RESPONSE_PREVIOUS_ROOM, ResponsePreviousRoom);
        socketManagerRef.Socket.On(RESPONSE_LEAVE_GAME, ResponseLeaveGamePlay);
        socketManagerRef.Socket.On(RESPONSE_WIN_GAME, ResponseWinGame);
        socketManagerRef.Socket.On(RESPONSE_OF_GAME_RESULT, ResponseOfGameResult);

        //FOR FRIEND GAMEPLAY
        socketManagerRef.Socket.On(RESPONSE_MATCH_MAKING_FRIENDS, ResponseMatchMakingWithFriends);
        socketManagerRef.Socket.On(RESPONSE_CURRENT_ROOM_DATA_FOR_PLAY_WITH_FRIENDS, ResponseCurrentRoomDataForPlayWithFriends);
        socketManagerRef.Socket.On(RESPONSE_SET_NEW_USER_IN_FRIEND_ROOM, ResponseSetNewUserInFriendRoom);
        socketManagerRef.Socket.On(RESPONSE_REMOVE_FROM_FRIEND_JOINED_ROOM, ResponseOfRemoveFromJoinedFriendRoom);
        socketManagerRef.Socket.On(RESPONSE_FRIENDROOM_GAMEPLAY_STARTBUTTON_PERFORMED, ResponseFriendRoomGamePlayStartButtonPerformed);
        socketManagerRef.Socket.On(RESPONSE_FRIEND_GAME_START, ResponseFriendRoomGamePlayStarted);
    }

    /// <summary>
    /// Mirrors the list in SubscribeOnlyGamePlayEvents pair by pair. An event added there must also
    /// be added here, or its handler stays attached after an unsubscribe.
    /// </summary>
    public void UnSubscribeOnlyGamePlayEvents()
    {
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
        socketManagerRef.Socket.Off(RESPONSE_OF_GAME_RESULT, ResponseOfGameResult);

        //FOR FRIEND GAMEPLAY
        socketManagerRef.Socket.Off(RESPONSE_MATCH_MAKING_FRIENDS, ResponseMatchMakingWithFriends);
        socketManagerRef.Socket.Off(RESPONSE_CURRENT_ROOM_DATA_FOR_PLAY_WITH_FRIENDS, ResponseCurrentRoomDataForPlayWithFriends);
        socketManagerRef.Socket.Off(RESPONSE_SET_NEW_USER_IN_FRIEND_ROOM, ResponseSetNewUserInFriendRoom);
        socketManagerRef.Socket.Off(RESPONSE_REMOVE_FROM_FRIEND_JOINED_ROOM, ResponseOfRemoveFromJoinedFriendRoom);
        socketManagerRef.Socket.Off(RESPONSE_FRIENDROOM_GAMEPLAY_STARTBUTTON_PERFORMED, ResponseFriendRoomGamePlayStartButtonPerformed);
        socketManagerRef.Socket.Off(RESPONSE_FRIEND_GAME_START, ResponseFriendRoomGamePlayStarted);
    }

    /// <summary>
    /// Only the branch with no network does any work. When the net is connected, this method just
    /// leaves the progress panel open with its loading animation. In this file, ResponseUserData
    /// and SetMyDataToTheGameWhenUserNotConnected close that panel when they find it active.
    /// </summary>
    public void CheckUserLogin()
    {
        Debug.Log("Into CheckUserLogin");

        UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
        UIManager.instance.DoLoadingProgressAnimation("Loading Data...", true);

        if (!IsNetConnected())
        {
            Debug.LogError("NET NOT CONNECTED AND USER COME TO THE GAME");

            //FIRST TIME COME: CREATE A FRESH GUEST USER AND STORE IT LOCALLY
            //OTHERWISE LOAD THE LOCALLY STORED DATA

            if (!PlayerPrefs.HasKey(PREFS_GUEST_MY_DATA_STORAGE))
            {
                // The arguments follow the MyData constructor order used in ResponseUserData:
                // empty user id, name "Guest", avatar index 0, coins "100", five zero stats
                // (games, wins, 2-player wins, 4-player wins, level), login type "Guest", the
                // running app version, an empty display id and diamonds "10". This user has no
                // server id.
                myData = new MyData(string.Empty, "Guest", 0, "100", "0", "0", "0", "0", "0", "Guest", Application.version, string.Empty, "10");

                //CONVERT THE NEW FRESH USER
                string jsonData = JsonUtility.ToJson(myData);
                // Saving the fresh guest makes the next offline launch take the else branch and
                // reload this same user, instead of creating a new one.
                PlayerPrefs.SetString(PREFS_GUEST_MY_DATA_STORAGE, jsonData);


                Debug.LogError("=====> FIRST TIME COME WITHOUT INTERNET");
            }
            else
            {
                Debug.LogError("=====> ALREADY MYDATA AVAILABLE AND COME WITHOUT INTERNET");

                string offlineData = string.Empty;

                // The offline copy is chosen by the last login type. The Facebook copy is written
                // only by ResponseUserData, so it exists only after one online Facebook session;
                // until then the guest copy is loaded.
                if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
                {
                    // The outer HasKey check guarantees the guest key exists, so the fallback
                    // default always reads a stored guest string.
                    offlineData = PlayerPrefs.GetString(PREFS_FACEBOOK_MY_DATA_STORAGE, PlayerPrefs.GetString(PREFS_GUEST_MY_DATA_STORAGE));
                }
                else
                {
                    offlineData = PlayerPrefs.GetString(PREFS_GUEST_MY_DATA_STORAGE);
                }

                // FromJson builds a new MyData from the stored JSON and replaces whatever myData
                // held before.
                myData = JsonUtility.FromJson<MyData>(offlineData);
            }

            // Both branches end here with myData filled, so the UI is always populated from some
            // local user.
            SetMyDataToTheGameWhenUserNotConnected();

            // Two later decisions read this flag. ResponseOfUpdateIsRequireForTheUser uses it to
            // go straight to guest login instead of the login panel, and ResponseUserData uses it
            // to skip the previous-room request. ResponseUserData resets it to false.
            isUserAlreadyEnterIntoTheGameWhenNetNotConnected = true;
        }
    }

    /// <summary>
    /// Pushes the current myData into the profile UI and removes the loading and login screens. A
    /// loginType other than "Facebook" or "Guest" leaves the edit-profile panel and its first-login
    /// flag unchanged.
    /// </summary>
    public void SetMyDataToTheGameWhenUserNotConnected()
    {
        Debug.Log("Into SetMyDataToTheGameWhenUserNotConnected");

        UIManager.instance.SetUserProfileData();

        if (myData.loginType == "Facebook")
        {
            EditProfileManager.instance.SetFacebookDpOnEditProfilePanel(true);
            MainMenuCanvas.isShowEditProfilePanelAtFirstTimeGuestUserLogin = false;
        }
        else if (myData.loginType == "Guest")
        {
            EditProfileManager.instance.SetFacebookDpOnEditProfilePanel(false);
            MainMenuCanvas.isShowEditProfilePanelAtFirstTimeGuestUserLogin = false;
        }

        // The progress panel is closed before the login panel is checked. CloseCurrentActivePanel
        // is called once for each of the two panels that is actually active.
        if (UIManager.instance.progressPanel.activeSelf)
        {
            UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
            UIManager.instance.CloseCurrentActivePanel();
        }

        if (UIManager.instance.loginPanel.activeSelf)
        {
            UIManager.instance.CloseCurrentActivePanel();
        }

        // The logo backdrop is hidden whether or not any panel was open.
        UIManager.instance.plainPanelWithLogo.SetActive(false);
    }

    /// <summary>
    /// Sends the room id and token as one JSON string. If socketManagerRef is null, nothing is sent
    /// and no error is raised.
    /// </summary>
    public void RequestLeaveRoomOnConnectForGuest(string roomId, string authToken)
    {
        Debug.Log("RequestLeaveRoomOnConnectForGuest");

        JSONObject leaveRoomParams = new JSONObject();
        leaveRoomParams.Add("room_id", roomId);
        leaveRoomParams.Add("auth_token", authToken);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_leaveroom_onconnect", leaveRoomParams.ToString());
        }
    }

    /// <summary>
    /// Sends the platform enum name (for example "Android") and the build version so the server can
    /// decide whether an update is required. socketManagerRef is dereferenced without a null check,
    /// so it must already be set.
    /// </summary>
    public void RequestCheckUpdateIsRequireForTheUser()
    {
        Debug.Log("Into RequestCheckUpdateIsRequireForTheUser");

        JSONObject updateParams = new JSONObject();
        updateParams.Add("os", Application.platform.ToString());
        updateParams.Add("app_version", Application.version);

        socketManagerRef.Socket.Emit("request_appupdate", updateParams.ToString());
    }

    /// <summary>
    /// The packet text is a socket.io array whose index 0 is the event name, so index 1 holds the
    /// payload object. The same pattern is used by every response handler in this file.
    /// </summary>
    public void ResponseOfUpdateIsRequireForTheUser(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("======> Into ResponseOfUpdateIsRequireForTheUser");

        JSONNode jsonData = JSON.Parse(packet.ToString());
        JSONNode getJsonData = jsonData[1];

        Debug.Log("======> ResponseOfUpdateRequireForTheUser STRING = " + getJsonData.ToString());

        // A true status means the server requires an update. In that case the login chain stops at
        // the dialogue and no user data is requested.
        bool status = getJsonData["status"].AsBool;

        if (status)
        {
            Debug.Log("====> SHOW FORCE UPDATE DIALOGUE ON CONNECT");

            string msg = getJsonData["message"];

            FirebaseManager.instance.SetUpdateOrMaintenanceDialoguePanelData(msg, true, false, false, false);
        }
        else
        {
            Debug.Log("====> DO THE THINGS WHICH DOING IN CONNECT METHOD WHEN USER COME FOR THE FIRST TIME");

            // GetInt returns 0 for a missing key, so on a first launch the branch taken depends on
            // which login constant equals 0.
            if (PlayerPrefs.GetInt(PREFS_LOGINWITH) != LOGOUT)
            {
                //GET USER DATA

                string userAuthToken = string.Empty;

                // If the stored login type is neither guest nor Facebook, the token stays empty
                // and RequestUserData is still sent with it.
                if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == GUEST_LOGIN)
                {
                    userAuthToken = PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN);
                }
                else if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
                {
                    userAuthToken = PlayerPrefs.GetString(PREFS_AUTH_FACEBOOKTOKEN);
                }

                RequestUserData(userAuthToken);

                // If a local offline match is on screen, the server is told about it after the
                // user data request has been emitted.
                if (UIManager.instance.offlineGamePlayParent.activeSelf)
                {
                    RequestCurrentScreenStatus(CurrentScreenActivity.OFFLINE_GAME_PLAY_WITH_LOCAL_PLAYER);
                }
            }
            else
            {
                // IF A GUEST TOKEN IS STILL STORED THEN REQUEST THE LOGOUT
                if (PlayerPrefs.HasKey(PREFS_AUTH_GUESTTOKEN) && PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN) != string.Empty)
                {
                    // Asks the server to log out a guest token still held from before. The key
                    // itself is not deleted here.
                    SendRequestOfLogout(PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN));
                }

                // A user who already entered offline is logged in as a guest right away, so the
                // offline session goes on without passing through the login screen.
                if (isUserAlreadyEnterIntoTheGameWhenNetNotConnected)
                {
                    //GO FOR THE GUEST LOGIN
                    UIManager.instance.GuestLogin();
                }
                else
                {
                    // Otherwise every panel is closed before the login panel opens, so the login
                    // panel ends up as the only one shown.
                    UIManager.instance.CloseAllActivePanels();

                    UIManager.instance.plainPanelWithLogo.SetActive(false);
                    UIManager.instance.OpenPanel(UIManager.instance.loginPanel);
                }
            }
        }
    }

    /// <summary>
    /// Registers a new guest with this device's identifier and a random avatar. The int overload of
    /// Random.Range excludes its upper bound, so with 10 avatars the index is 1 to 9, and index 0
    /// is never chosen.
    /// </summary>
    public void RequestAddGuestUser()
    {
        Debug.Log("RequestAddGuestUser");

        JSONObject addNewGuestUserParams = new JSONObject();
        int randomIndex = UnityEngine.Random.Range(1, EditProfileManager.instance.allProfileAvatars.Length);

        addNewGuestUserParams.Add("os", Application.platform.ToString());
        addNewGuestUserParams.Add("device_id", SystemInfo.deviceUniqueIdentifier);
        addNewGuestUserParams.Add("user_dp_id", randomIndex);

        string countryCode = string.Empty;

        countryCode = PluginWrapper.instance.GetCountry();

        // A null country from the plugin becomes an empty string, so the "country" field is always
        // present in the JSON.
        if (countryCode == null)
        {
            countryCode = string.Empty;
        }

        addNewGuestUserParams.Add("country", countryCode);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("add_guestuser", addNewGuestUserParams.ToString());
        }
    }

    /// <summary>
    /// Sends the Facebook registration once. The guard flag is set only after a successful emit, so
    /// a call made while socketManagerRef is null can be retried later. Nothing in this file resets
    /// the flag.
    /// </summary>
    public void RequestAddFacebookUser(string userId, string userName, string userEmail)
    {
        if (!isAddFacebookUserRequestAlreadySent)
        {
            Debug.Log("RequestAddFacebookUser");

            JSONObject addNewFacebookUserParams = new JSONObject();

            addNewFacebookUserParams.Add("user_id", userId);
            addNewFacebookUserParams.Add("user_name", userName);
            addNewFacebookUserParams.Add("user_email", userEmail);
            addNewFacebookUserParams.Add("os", Application.platform.ToString());
            addNewFacebookUserParams.Add("device_id", SystemInfo.deviceUniqueIdentifier);

            string countryCode = string.Empty;

            countryCode = PluginWrapper.instance.GetCountry();

            if (countryCode == null)
            {
                countryCode = string.Empty;
            }

            addNewFacebookUserParams.Add("country", countryCode);

            if (socketManagerRef != null)
            {
                socketManagerRef.Socket.Emit("add_facebookuser", addNewFacebookUserParams.ToString());
                isAddFacebookUserRequestAlreadySent = true;
            }
        }
        else
        {
            Debug.LogError("ADD FACEBOOK USER REQUEST IS ALREADY SENT");
        }
    }

    /// <summary>
    /// Saves the token under the key for its login type and records that login type before calling
    /// RequestUserData. That order matters because RequestUserData reads PREFS_LOGINWITH to decide
    /// whether to fetch Facebook friends. An unrecognised login type stores nothing, but user data
    /// is still requested.
    /// </summary>
    public void ResponseAuthToken(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("ResponseAuthToken");

        JSONNode jsonData = JSON.Parse(packet.ToString());
        JSONNode getJsonData = jsonData[1];
        string authToken = getJsonData["auth_token"].Value;
        string loginType = getJsonData["login_type"].Value;

        if (loginType == "Guest")
        {
            Debug.Log("Guest");
            PlayerPrefs.SetString(PREFS_AUTH_GUESTTOKEN, authToken);
            PlayerPrefs.SetInt(PREFS_LOGINWITH, GUEST_LOGIN);
        }
        else if (loginType == "Facebook")
        {
            Debug.Log("Facebook");
            PlayerPrefs.SetString(PREFS_AUTH_FACEBOOKTOKEN, authToken);
            PlayerPrefs.SetInt(PREFS_LOGINWITH, FACEBOOK_LOGIN);
        }
        //METHOD TO GET USER DATA
        RequestUserData(authToken);
    }

    /// <summary>
    /// Shows the loading panel and asks the server for the profile of the given token. It also
    /// sends the FCM token stored in PlayerPrefs and whether a previous room should be looked for.
    /// </summary>
    public void RequestUserData(string authToken)
    {
        Debug.Log("RequestUserData Function Called");

        JSONObject getUserDataParams = new JSONObject();

        UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
        UIManager.instance.DoLoadingProgressAnimation("Loading Data...", true);

        getUserDataParams.Add("auth_token", authToken);
        getUserDataParams.Add("app_version", Application.version);
        getUserDataParams.Add("fcm_token", PlayerPrefs.GetString("fcm_token"));

        bool isFindingPreviousRoom;

        // GetString returns an empty string for a missing key, so a room id that was never stored
        // also gives false.
        if (PlayerPrefs.GetString(PREFS_ROOM_ID) != string.Empty)
        {
            isFindingPreviousRoom = true;
        }
        else
        {
            isFindingPreviousRoom = false;
        }
        getUserDataParams.Add("isfinding_previousroom", isFindingPreviousRoom);

        // For Facebook logins the friend list is fetched alongside the request. The SDK is
        // initialised first when it is not yet ready.
        if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
        {
            if (UserManager.instance.IsFBInitialized())
            {
                UserManager.instance.GetFriends();
            }
            else
            {
                UserManager.instance.InitFBAndGetFriends();
            }
        }

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("get_userdata", getUserDataParams.ToString());
        }
    }

    /// <summary>
    /// On success, builds myData from the payload, saves a local copy for the login type, decides
    /// whether to resume a previous room, then handles queued notifications, a pending purchase and
    /// a share reward. On failure, it drops the stored token, marks the user as logged out, resets
    /// multiplayer data and shows the server's message.
    /// </summary>
    public void ResponseUserData(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseUserData");

        if (UIManager.instance.progressPanel.activeSelf)
        {
            UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
            UIManager.instance.CloseCurrentActivePanel();
        }

        if (UIManager.instance.loginPanel.activeSelf)
        {
            UIManager.instance.CloseCurrentActivePanel();
        }

        Debug.Log(packet);
        JSONNode jsonData = JSON.Parse(packet.ToString());
        JSONNode getJsonData = jsonData[1];

        bool status = getJsonData["status"].AsBool;

        string message = getJsonData["message"];

        if (status)
        {
            UserManager.isUserLoggedIn = true;

            //GET USER DATA FORM JSON DATA

            string user_id = getJsonData["data"]["user_id"].Value;
            // The name arrives URL-escaped, so "Player%20One" becomes "Player One". Numeric fields
            // stay as strings and only the avatar index is parsed to int.
            string user_name = Uri.UnescapeDataString(getJsonData["data"]["user_name"].Value);
            int user_dp_id = getJsonData["data"]["user_dp_id"].AsInt;
            string user_coin = getJsonData["data"]["user_coin"].Value;

            string total_gameplay = getJsonData["data"]["total_gameplay"].Value;
            string win_game = getJsonData["data"]["win_game"].Value;
            string win_2play_game = getJsonData["data"]["win_2play_game"].Value;
            string win_4play_game = getJsonData["data"]["win_4play_game"].Value;

            string user_level = getJsonData["data"]["user_level"].Value;

            string loginType = getJsonData["data"]["login_type"].Value;

            string appVersion = getJsonData["data"]["app_version"].Value;

            string displayUserId = getJsonData["data"]["display_userid"].Value;

            string user_diamonds = getJsonData["data"]["user_diamond"].Value;

            //CREATE THE USER
            myData = new MyData(user_id, user_name, user_dp_id, user_coin, total_gameplay, win_game, win_2play_game, win_4play_game, user_level, loginType, appVersion, displayUserId, user_diamonds);

            // USER_ID is set here and used later, by RequestUpdateUserData and by the
            // purchase-receipt check below, which compares against it.
            USER_ID = user_id;
            PlayerPrefs.SetString(PREFS_USERID, user_id);

            UIManager.instance.SetUserProfileData();

            //REFERRAL CODE

            string referral_code = getJsonData["data"]["referral_code"];

            MainMenuCanvas.ownReferralCode = referral_code;
            MainMenuCanvas.instance.SetOwnReferralCodeToTheReferAndEarnPanel(referral_code);

            bool isShowReferral = getJsonData["data"]["isshow_referral"].AsBool;

            MainMenuCanvas.instance.EnableDisableEnterRoomCodeButtonOnReferAndEarnPanel(isShowReferral);

            if (loginType == "Facebook")
            {
                //SAVE THE FACEBOOK USER DATA LOCALLY 
                string myDataJson = JsonUtility.ToJson(myData);
                // This is the only place in this file that writes the Facebook copy. The offline
                // path in CheckUserLogin falls back to the guest copy until this has run once.
                PlayerPrefs.SetString(PREFS_FACEBOOK_MY_DATA_STORAGE, myDataJson);

                // SET THE FACEBOOK PROFILE DP ON PROFILE AVATAR PANEL
                //CHANGE THE PROFILE AVATAR WITH THE FACEBOOK DP
                EditProfileManager.instance.SetFacebookDpOnEditProfilePanel(true);

                MainMenuCanvas.isShowEditProfilePanelAtFirstTimeGuestUserLogin = false;
            }
            else if (loginType == "Guest")
            {
                //SAVE THE GUEST USER DATA LOCALLY
                string myDataJson = JsonUtility.ToJson(myData);
                PlayerPrefs.SetString(PREFS_GUEST_MY_DATA_STORAGE, myDataJson);

                EditProfileManager.instance.SetFacebookDpOnEditProfilePanel(false);

                MainMenuCanvas.isShowEditProfilePanelAtFirstTimeGuestUserLogin = false;
            }

            //CHECK THE USER IN THE PREVIOUSE ROOM
            bool isCheckPreviousRoom = getJsonData["data"]["is_check_previous_room"].AsBool;

            // A previous room is requested only when the server asks for the check, a room id is
            // still stored locally, and the user did not enter through the offline path.
            if (isCheckPreviousRoom)
            {
                Debug.Log("ROOMID PREFS = " + PlayerPrefs.GetString(PREFS_ROOM_ID));

                //THE STORED ROOM ID MAY ALREADY BE EMPTY IF THE USER LEFT THE GAMEPLAY MEANWHILE

                if (PlayerPrefs.GetString(PREFS_ROOM_ID) != string.Empty)
                {
                    // The offline flag is still the value set by CheckUserLogin here, because it
                    // is cleared only after this block.
                    if (!isUserAlreadyEnterIntoTheGameWhenNetNotConnected)
                    {
                        RequestPreviousRoom();
                    }
                    else
                    {
                        Debug.LogError("INTO OFFLINE GAME PLAY WHEN TRY TO REQUEST FOR PREVIOUS ROOM");
                    }
                }
                else
                {
                    Debug.Log("Go To The Main Menu Screen");

                    UIManager.instance.plainPanelWithLogo.SetActive(false);

                    isPlayerComeFirstTime = false;
                }
            }

            // Cleared on every successful login, so a later update check with a logged-out state
            // shows the login panel rather than starting a guest login.
            isUserAlreadyEnterIntoTheGameWhenNetNotConnected = false;

            //FIRST HANLE ALL THE PENDING FIREBASE NOTIFICATIONS
            for (int i = 0; i < FirebaseManager.instance.userNotificationDataList.Count; i++)
            {
                // Only notifications addressed to the same login type as this session become
                // in-game join requests.
                if (FirebaseManager.instance.userNotificationDataList.Count > 0)
                {
                    //DO THIS ONLY WHEN THE FIREBASE USER LOGIN TYPE AND CURRENT USER LOGIN TYPE ARE THE SAME
                    
                    if (loginType == FirebaseManager.instance.userNotificationDataList[i].receiverLoginType)
                    {
                        UserManager.instance.CreateGameJoinRequestNotificationAndPushIntoQueue(
                            FirebaseManager.instance.userNotificationDataList[i].sender_name,
                            FirebaseManager.instance.userNotificationDataList[i].sender_id,
                            FirebaseManager.instance.userNotificationDataList[i].room_code,
                            FirebaseManager.instance.userNotificationDataList[i].bet_amount,
                            FirebaseManager.instance.userNotificationDataList[i].user_dp_id,
                            FirebaseManager.instance.userNotificationDataList[i].gamePlayMode);
                    }
                }
            }

            // The whole list is emptied, including entries skipped because of a different login
            // type, so those are dropped rather than kept for a later login.
            FirebaseManager.instance.userNotificationDataList.Clear();

            //CHECK USER CONTIUNUTY FAILURE PURCHASE RECIEPT
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString(InAppManager.PREFS_LASTPURCHASERECIPT)) && PlayerPrefs.GetString(InAppManager.PREFS_LASTPURCHASEUSERID) == USER_ID)
            {
                // A stored receipt is validated again only when it belongs to the user id just
                // received. Clearing currentPurchaseID keeps this retry apart from any purchase in
                // progress.
                Debug.Log("In App verification pending , reeverifying again");
                RequestRecieptValidation(PlayerPrefs.GetString(InAppManager.PREFS_LASTPURCHASERECIPT));
                InAppManager.currentPurchaseID = string.Empty;
            }

            if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN && PlayerPrefs.GetInt(ShareTextOrScreenShotManager.PREFS_FACEBOOKSHARECOMPLETEREF) == 1)
            {
                // The reward is requested at most once per completed share, because the flag is
                // reset to 0 right after the request.
                RequestForShareLinkReward();
                PlayerPrefs.SetInt(ShareTextOrScreenShotManager.PREFS_FACEBOOKSHARECOMPLETEREF, 0);
            }
        }
        else
        {
            //REMOVE THE LOGGED IN TOKEN FROM THE STORAGE

            if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == GUEST_LOGIN)
            {
                // Only the token of the current login type is removed. Setting LOGOUT afterwards
                // makes the next update check open the login panel.
                PlayerPrefs.DeleteKey(PREFS_AUTH_GUESTTOKEN);
            }
            else if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
            {
                PlayerPrefs.DeleteKey(PREFS_AUTH_FACEBOOKTOKEN);
            }

            PlayerPrefs.SetInt(PREFS_LOGINWITH, LOGOUT);

            ResetMultiPlayerData();

            //COME AT THE START SCREEN ALONG WITH SOME PROPER MESSAGE

            UIManager.instance.CloseAllActivePanels();

            // All panels are closed first, so the message dialogue opening here is the only one
            // shown.
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);

            //REGISTER THE EVENTS

            UnityEngine.UI.Button tempOkButton = UIManager.instance.messageDialoguePanel.transform.Find("Panel_PanelImage/Button_Ok").GetComponent<UnityEngine.UI.Button>();
            // The OK button is found by its path under the dialogue and gets the session-expired
            // handler added to its listeners.
            tempOkButton.onClick.AddListener(UIManager.instance.SessionExpiredListenerForMessageDialogueOkButton);
        }
    }

    /// <summary>
    /// Sends the new name and avatar for the user in USER_ID, so ResponseUserData must have run
    /// first. The progress panel opened here is closed by ResponseUpdateUserData through
    /// CloseAllActivePanels.
    /// </summary>
    public void RequestUpdateUserData(string userName, int userDpIndex)
    {
        Debug.Log("RequestUpdateUserData Function Called");

        JSONObject updateUserDataParams = new JSONObject();

        UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
        UIManager.instance.DoLoadingProgressAnimation("Updating Data...", true);

        updateUserDataParams.Add("user_id", USER_ID);
        updateUserDataParams.Add("user_name", userName);
        updateUserDataParams.Add("user_dp_id", userDpIndex);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_update_userdata", updateUserDataParams.ToString());
        }
    }

    /// <summary>
    /// Closes every panel, then either applies the server's echoed values to myData or shows the
    /// refusal message. In both cases it stops the loading and avatar chip animations.
    /// </summary>
    public void ResponseUpdateUserData(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseUpdateUserData");

        JSONNode jsonData = JSON.Parse(packet.ToString());
        JSONNode getJsonData = jsonData[1];

        bool status = getJsonData["status"].AsBool;

        string message = getJsonData["message"];

        // The open panels close first, so a refusal's message stays shown.
        UIManager.instance.CloseAllActivePanels();
        if (status)
        {
            // The name and avatar come from the response, not from the arguments of the request,
            // so myData matches what the server stored. The name is URL-unescaped just as in
            // ResponseUserData.
            myData.userName = Uri.UnescapeDataString(getJsonData["data"]["user_name"]);
            myData.profileDpIndex = getJsonData["data"]["user_dp_id"].AsInt;

            UIManager.instance.SetUserProfileData();
        }
        else
        {
            Debug.Log("Message = " + message);

            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }

        // This runs in both branches, so the loading animation stops whether the update was
        // accepted or refused.
        UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
        EditProfileManager.instance.DoChooseProfileAvatarRotateChipAnimation(false);
    }
}
