/*
 * Handles Socket.IO events for game results, session expiry, Facebook and game-buddy friend lists,
 * buddy requests, game invitations and friend rooms, plus the emits that start those exchanges.
 * Every handler parses the packet with SimpleJSON and reads its payload from element 1 of the
 * packet array. Each handler then writes into shared state on this class, such as PEER_ID, ROOM_ID
 * and the play-mode flags, and into the UserManager, UIManager, GamePlayManager and BoardManager
 * singletons. Send methods emit only when socketManagerRef is set, so a call made before it exists
 * is dropped. Two handlers share friend-room setup: one switches the screen to the board, the
 * other seats players and sets PEER_ID.
 */
using BestHTTP.SocketIO;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class MultiPlayerManager : MonoBehaviour
{
    #region For Game Result
    /// <summary>
    /// On a true status this rebuilds the game-over panel from game_result_list, whose order gives
    /// the panel slot. It then shows the panel, stops the turn indicators and clears multiplayer
    /// state. On a false status nothing happens, and the message read below is not shown.
    /// </summary>
    void ResponseOfGameResult(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseOfGameResult");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        // Socket.IO event packets are arrays with the payload after the event name, so index 1 is
        // the data object.
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseOfGameResult DATA " + dataNode.ToString());
        bool status = dataNode["status"].AsBool;
        string message = dataNode["message"];

        if (status)
        {
            // First Reset Everytine
            for (int m = 0; m < 4; m++)
            {
                Debug.Log("Reset GameOver Panel = " + m);
                // Hides the first four children of Panel_GameOverPanel, clearing what a previous
                // result left visible before this result's rows are filled; Find returning null
                // here would throw on GetChild.
                GameObject tempGameObj = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(m).gameObject;
                tempGameObj.SetActive(false);
            }
            // Whatever sprite the panel currently has is replaced by the stored original, so each
            // result starts from the same background.
            UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetComponent<Image>().sprite = UIManager.instance.gameOverPanelOriginalSpriteRef;

            for (int i = 0; i < dataNode["game_result_list"].Count; i++)
            {
                // Row i of game_result_list fills slot i of the panel; with two players i runs 0
                // and 1, and slots 2 and 3 get no data from this loop.
                int peerId = dataNode["game_result_list"][i]["peer_id"].AsInt;
                int rankId = dataNode["game_result_list"][i]["player_rank"].AsInt;
                string userId = dataNode["game_result_list"][i]["user_id"];
                // Names arrive percent-encoded; UnescapeDataString turns "Player%20One" into
                // "Player One".
                string userName = Uri.UnescapeDataString(dataNode["game_result_list"][i]["user_name"]);
                string userWinning = dataNode["game_result_list"][i]["winning_coin"];
                int userDpId = dataNode["game_result_list"][i]["user_dp_id"].AsInt;

                UIManager.instance.SetUserProfileDataToGameOverPanel(i, userName, userWinning, userId, userDpId);

                // Only the first list entry counts as first rank. The flag is set but never
                // cleared in this handler; ResponseMatchMakingWithFriends resets it to false when
                // a friend game opens.
                if (i == 0 && userId == USER_ID)
                {
                    isUserIsWinAtFirstRank = true;
                }
            }

            // Open Winning Panel
            UIManager.instance.CloseAllActivePanels();
            UIManager.instance.OpenPanel(UIManager.instance.gameOverPanelParent);

            // Do First User Piece Animation When Come Game Over Panel
            GameObject firstPlayerBackChip = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_FirstPlayerWinInfo/Image_BackRotationImage").gameObject;
            // The path must match the panel hierarchy exactly, or Find returns null and
            // .gameObject throws a NullReferenceException before the panel logic below runs.
            UIManager.instance.DoWinnerPlayerBackChipAnimation(true, firstPlayerBackChip);

            // UnVisible Current Player Turn Indicator
            TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(CURRENT_TURN_PEERID), 1f, TimerManager.TIMER_LIMIT, false);
            GamePlayManager.instance.DoTurnIndicatorAnimation(false);
            GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);

            // Runs after the timer call above has already read CURRENT_TURN_PEERID and before
            // ResetMultiPlayerData wipes state. With the flag false, a later friend-room reply
            // takes the RequestLeaveGamePlay path rather than RequestWinGameLeave.
            isPlayerWinTheGameAndWatchingGamePlay = false;

            // Reset All Multiplayer Data
            ResetMultiPlayerData();
        }
    }
    #endregion

    #region For Session Expired Response
    /// <summary>
    /// Forgets the stored login token for the current login type and marks the user logged out. It
    /// then leaves any running online game, resets multiplayer state and shows the server's message
    /// with an OK button wired to the session-expired handler.
    /// </summary>
    void ResponseSessionExpired(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseSessionExpired");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        string message = dataNode["message"];

        Debug.Log("ResponseSessionExpired STRING = " + mainNode.ToString());

        // Only the token that matches the stored login type is deleted. Any other value of
        // PREFS_LOGINWITH deletes no token but is still overwritten with LOGOUT below.
        if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == GUEST_LOGIN)
        {
            PlayerPrefs.DeleteKey(PREFS_AUTH_GUESTTOKEN);
        }
        else if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
        {
            PlayerPrefs.DeleteKey(PREFS_AUTH_FACEBOOKTOKEN);
        }
        PlayerPrefs.SetInt(PREFS_LOGINWITH, LOGOUT);

        if (isOnlineGamePlayOnGoing)
        {
            // Runs before ResetMultiPlayerData, while room and peer state are still in place.
            RequestLeaveGamePlay();
            // Stops the timer for this player's own PEER_ID, not for the current-turn peer used in
            // the game-result handler.
            TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(PEER_ID), 1f, TimerManager.TIMER_LIMIT, false);
            GamePlayManager.instance.DoTurnIndicatorAnimation(false);
            GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);
        }

        // Runs whether or not a game was in progress.
        ResetMultiPlayerData();

        UIManager.instance.CloseAllActivePanels();
        UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
        UIManager.instance.MessageDialogue(message);

        // Wires OK to UIManager's session-expired handler, so dismissing the dialogue runs it.
        Button okButton = UIManager.instance.messageDialoguePanel.transform.Find("Panel_PanelImage/Button_Ok").GetComponent<Button>();
        okButton.onClick.AddListener(UIManager.instance.SessionExpiredListenerForMessageDialogueOkButton);
    }
    #endregion

    #region For Facebook Friends
    // Send Facebook Friends Ids To Server
    public void SendMyFbFriendsIdsToServer()
    {
        Debug.Log("Into SendMyFbFriendsIdsToServer");

        // The whole id container is sent as one JSON string. JsonUtility writes only the
        // serializable fields of the object it is given.
        string serializedText = JsonUtility.ToJson(UserManager.instance.myFBFriendsIds);
        if (socketManagerRef != null)
        {
            // Nothing is queued when socketManagerRef is null; the ids are simply not sent.
            socketManagerRef.Socket.Emit("add_fbfriendlist", serializedText);
        }
    }

    // Get FBFriend's List
    void ResponseFbFriendsList(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseFbFriendsList");
        // Replaces the Facebook friend list wholesale. The payload is an array of friend objects;
        // the old list is cleared first, each entry is appended in payload order, and then the
        // invite panel is redrawn.
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseFbFriendsList DATA " + dataNode.ToString());

        // Clearing before the loop means an empty array leaves no Facebook friends in the list.
        UserManager.instance.myFriends.myFbFriends.Clear();

        for (int i = 0; i < dataNode.Count; i++)
        {
            string userId = dataNode[i]["user_id"];
            string userName = Uri.UnescapeDataString(dataNode[i]["user_name"]);
            string userCoinAsString = dataNode[i]["user_coin"];
            // Parses the coin string, so "12500" gives 12500. A non-numeric string throws
            // FormatException, and the rest of the handler, including the redraw, does not run.
            long userCoinAsLong = Convert.ToInt64(userCoinAsString);
            bool isUserIsLive = dataNode[i]["isonline"].AsBool;
            string userCurrentScreenStatus = dataNode[i]["current_screen_status"];
            int userDpId = dataNode[i]["user_dp_id"].AsInt;
            string userTotalGamePlay = dataNode[i]["total_gameplay"];
            string userWinGame = dataNode[i]["win_game"];
            // No picture URL comes with this list, so entries are stored without one; the
            // status-change handler takes the URL from fbFriendsUrl instead.
            string facebookDpUrl = String.Empty;

            UserManager.instance.myFriends.myFbFriends.Add(new FBFriend(userId, userName, facebookDpUrl, userCoinAsLong, isUserIsLive, userCurrentScreenStatus, userDpId, userTotalGamePlay, userWinGame));

            // Online friends raise a status pop-up only while the first-time flag is set. The
            // first list after the flag is raised announces who is already online; later lists do
            // not.
            if (isPushNotificationForFacebookUserWhenFirstTimeCome && isUserIsLive)
            {
                Debug.Log("User Is Live = " + userName);
                Debug.Log("Push Into Online/Offline PopUp");
                UserManager.instance.CreateFriendsStatusChangedNotificationAndPushIntoQueue(userName, isUserIsLive);
            }
        }

        // Cleared after the loop, even for an empty list, so a single list consumes the flag.
        isPushNotificationForFacebookUserWhenFirstTimeCome = false;
        UserManager.instance.ClearInviteFriendsPanelContent();
        UserManager.instance.DrawFBFriendsListUI();

        // The in-game global chat friend list is redrawn only when either gameplay screen is
        // active and the user logged in with Facebook.
        if (UIManager.instance.gamePlayParent.activeSelf || UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
            {
                GlobalChatManager.instance.ClearFriendListOfGlobalChat();
                GlobalChatManager.instance.DrawUIOfFriendListInGamePlayForGlobalChat();
            }
        }
    }

    // Get FBfriends Status Change
    public void ResponseFbFriendStatusChange(Socket socket, Packet packet, params object[] args)
    {
        // Applies one friend's updated data. The picture URL is looked up in
        // UserManager.fbFriendsUrl by user id; an id with no entry there is not updated at all,
        // only logged.
        Debug.Log("Into ResponseFbFriendStatusChange");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseFbFriendStatusChange DATA " + dataNode.ToString());

        string userId = dataNode["user_id"];
        string userName = Uri.UnescapeDataString(dataNode["user_name"]);
        string userCoinAsString = dataNode["user_coin"];
        long userCoinAsLong = Convert.ToInt64(userCoinAsString);
        bool isUserIsLive = dataNode["isonline"].AsBool;
        string userCurrentScreenStatus = dataNode["current_screen_status"];
        int userDpId = dataNode["user_dp_id"].AsInt;
        string userTotalGamePlay = dataNode["total_gameplay"];
        string userWinGame = dataNode["win_game"];
        // "isallow_notification" is expected in every status update.
        bool allowSendNotificationOrNot = dataNode["isallow_notification"];
        string facebookDpUrl;

        // Both the rebuilt FBFriend and the notification flag go to UpdateFBFriendData; this
        // handler does not touch myFbFriends directly.
        if (UserManager.instance.fbFriendsUrl.TryGetValue(userId, out facebookDpUrl))
        {
            UserManager.instance.UpdateFBFriendData(new FBFriend(userId, userName, facebookDpUrl, userCoinAsLong, isUserIsLive, userCurrentScreenStatus, userDpId, userTotalGamePlay, userWinGame), allowSendNotificationOrNot);
        }
        else
        {
            Debug.Log("Dictionary is empty");
        }
    }
    #endregion

    #region For GameBuddy
    // Get GameBuddy's List
    void ResponseGameBuddyFriendsList(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseGameBuddyFriendsList");
        // Same rebuild as the Facebook list, for game buddies: myGameBuddyFriendsList is cleared,
        // each entry is appended in payload order, and then the buddy invite panel is cleared and
        // redrawn. No status pop-ups are queued here.
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseGameBuddyFriendsList DATA " + dataNode.ToString());

        UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Clear();

        for (int i = 0; i < dataNode.Count; i++)
        {
            string userId = dataNode[i]["user_id"];
            string userName = Uri.UnescapeDataString(dataNode[i]["user_name"]);
            string userCoinAsString = dataNode[i]["user_coin"];
            // As in the Facebook list, a non-numeric user_coin throws here. The list is left
            // partly rebuilt and the panel is not redrawn.
            long userCoinAsLong = Convert.ToInt64(userCoinAsString);
            bool isUserIsLive = dataNode[i]["isonline"].AsBool;
            string userCurrentScreenStatus = dataNode[i]["current_screen_status"];
            int userDpId = dataNode[i]["user_dp_id"].AsInt;
            string userTotalGamePlay = dataNode[i]["total_gameplay"];
            string userWinGame = dataNode[i]["win_game"];

            UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Add(new GameBuddyFriend(userId, userName, userCoinAsLong, isUserIsLive, userCurrentScreenStatus, userDpId, userTotalGamePlay, userWinGame));
        }

        UserManager.instance.ClearInviteGameBuddyFriendsPanelContent();
        UserManager.instance.DrawGameBuddyFriendsListUI();
    }

    // Get GameBuddy Status Change
    public void ResponseGameBuddyFriendStatusChange(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseGameBuddyFriendStatusChange");
        // Unlike the Facebook status change, no URL lookup gates this update: every packet is
        // passed to UpdateGameBuddyFriendData.
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseGameBuddyFriendStatusChange DATA " + dataNode.ToString());

        string userId = dataNode["user_id"];
        string userName = Uri.UnescapeDataString(dataNode["user_name"]);
        string userCoinAsString = dataNode["user_coin"];
        long userCoinAsLong = Convert.ToInt64(userCoinAsString);
        bool isUserIsLive = dataNode["isonline"].AsBool;
        string userCurrentScreenStatus = dataNode["current_screen_status"];
        int userDpId = dataNode["user_dp_id"].AsInt;
        string userTotalGamePlay = dataNode["total_gameplay"];
        string userWinGame = dataNode["win_game"];
        bool allowSendNotificationOrNot = dataNode["isallow_notification"];

        UserManager.instance.UpdateGameBuddyFriendData(new GameBuddyFriend(userId, userName, userCoinAsLong, isUserIsLive, userCurrentScreenStatus, userDpId, userTotalGamePlay, userWinGame), allowSendNotificationOrNot);
    }

    // Send AddGameBuddy Request To The Server
    public void SendAddGameBuddyRequestToTheServer(string receiverUserId)
    {
        Debug.Log("Into SendRequestToAddAsGameBuddy");
        // Emits send_buddy_request with the sender's id, name and peer id and the receiver's user
        // id. The receiving client reads the peer id back as sender_peer_id in
        // ResponseReceiveGameBuddyRequest.
        var parentJsonObject = new JSONObject();
        parentJsonObject.Add("sender_userid", USER_ID);
        parentJsonObject.Add("sender_username", myData.userName);
        parentJsonObject.Add("receiver_userid", receiverUserId);
        parentJsonObject.Add("sender_peer_id", PEER_ID);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_buddy_request", parentJsonObject.ToString());
        }
    }

    // Get Add GameBuddy Request
    public void ResponseReceiveGameBuddyRequest(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseReceiveGameBuddyRequest");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseReceiveGameBuddyRequest DATA " + dataNode.ToString());

        string requestSenderUserId = dataNode["sender_userid"];
        string requestSenderUserName = Uri.UnescapeDataString(dataNode["sender_username"]);
        int requestSenderPeerId = dataNode["sender_peer_id"].AsInt;

        // A buddy request is shown only while the online board is on screen and a game is in
        // progress. At any other time it is dropped, and nothing is sent back to the server.
        if (UIManager.instance.gamePlayParent.activeSelf && isOnlineGamePlayOnGoing)
        {
            UserManager.instance.ShowAddGameBuddyRequestPopUpPanel(requestSenderUserId, requestSenderUserName, requestSenderPeerId);
        }
    }

    // Send Accept GameBuddy Request To The Server
    public void SendAcceptGameBuddyRequestToTheServer(string requestSenderUserId, string requestSenderUserName, int requestSenderPeerId)
    {
        Debug.Log("Into SendAcceptGameBuddyRequestToTheServer = " + requestSenderUserId);
        // Sends the requester's id, name and peer id back together with this user's own id, name
        // and PEER_ID in accept_buddy_request.
        var parentJsonObject = new JSONObject();
        parentJsonObject.Add("user_id", USER_ID);
        parentJsonObject.Add("user_name", myData.userName);
        parentJsonObject.Add("peer_id", PEER_ID);
        parentJsonObject.Add("request_sender_userid", requestSenderUserId);
        parentJsonObject.Add("request_sender_username", requestSenderUserName);
        parentJsonObject.Add("request_sender_peerid", requestSenderPeerId);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("accept_buddy_request", parentJsonObject.ToString());
        }
    }

    // Get Add New GameBuddy Friend
    public void ResponseAddNewGameBuddyFriend(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseAddNewGameBuddyFriend");
        // Appends the new buddy to myGameBuddyFriendsList without clearing it and shows a pop-up
        // on the board during an online game. It then builds one invite-panel row for this buddy
        // directly, instead of redrawing the whole panel.
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseAddNewGameBuddyFriend DATA " + dataNode.ToString());

        // peer_id is used to find the player on the board.
        int peerId = dataNode["peer_id"];
        string userId = dataNode["user_id"];
        string userName = Uri.UnescapeDataString(dataNode["user_name"]);
        string userCoinAsString = dataNode["user_coin"];
        long userCoinAsLong = Convert.ToInt64(userCoinAsString);
        bool isUserIsLive = dataNode["isonline"].AsBool;
        string userCurrentScreenStatus = dataNode["current_screen_status"];
        int userDpId = dataNode["user_dp_id"].AsInt;
        string userTotalGamePlay = dataNode["total_gameplay"];
        string userWinGame = dataNode["win_game"];

        // Add AS DATA On GameBuddy Friends List
        UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Add(new GameBuddyFriend(userId, userName, userCoinAsLong, isUserIsLive, userCurrentScreenStatus, userDpId, userTotalGamePlay, userWinGame));

        if (UIManager.instance.gamePlayParent.activeSelf && isOnlineGamePlayOnGoing)
        {
            // Converts the server's peer id into the player id passed to the pop-up.
            int playerId = GamePlayManager.instance.GetPlayerId(peerId);
            UserManager.instance.ShowBecomeGameBuddyPopUpPanel(playerId, userName);
        }

        //// Spawn Corresponding Panel
        GameObject childObj = Instantiate(UIManager.instance.inviteFriendGameBuddyContentPanelRef);
        childObj.name = userId;
        // SetParent with worldPositionStays false keeps the instance's local position, rotation
        // and scale under the list parent, instead of preserving its world placement.
        childObj.transform.SetParent(UIManager.instance.inviteFriendContentGameBuddyListParentRef.transform, false);

        // Name
        childObj.transform.Find("Text_FriendName").GetComponent<Text>().text = userName;

        // Status
        childObj.transform.Find("Text_Status").GetComponent<Text>().text = userCurrentScreenStatus;

        // Coin Amount
        childObj.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(userCoinAsLong.ToString());

        // Challenge Button
        string gameBuddyFriendIdString = userId;
        // Each call captures its own string, so every row's Challenge and Remove buttons act on
        // that row's buddy.
        childObj.transform.Find("Button_Challenge").GetComponent<Button>().onClick.AddListener(() => { UserManager.instance.SendGamePlayRequestToTheFriend(gameBuddyFriendIdString); });

        // Remove Buddy Button
        childObj.transform.Find("Button_RemoveGameBuddy").GetComponent<Button>().onClick.AddListener(() => { UserManager.instance.SendRemoveGameBuddyRequest(gameBuddyFriendIdString); });

        // Status
        if (isUserIsLive)
        {
            childObj.transform.Find("Image_StatusOnline").gameObject.SetActive(true);
            childObj.transform.Find("Image_StatusOffline").gameObject.SetActive(false);
            Color onlineTextColor = new Color();
            // Parses the #RRGGBBAA literal into the online status text colour, with full alpha.
            ColorUtility.TryParseHtmlString("#2EA700FF", out onlineTextColor);
            childObj.transform.Find("Text_Status").GetComponent<Text>().color = onlineTextColor;
            childObj.GetComponent<Image>().sprite = UIManager.instance.inviteFriendOnlineStatusBackSprite;
            // Online rows move to sibling index 1, just after the first child, so a new online
            // buddy appears near the top; with three existing children, the new fourth row becomes
            // index 1 and the old indexes 1 and 2 shift to 2 and 3.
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
            // Offline rows go last: with five children, childCount - 1 is 4, the final slot.
            childObj.transform.SetSiblingIndex(childObj.transform.parent.childCount - 1);
        }

        childObj.SetActive(true);

        // Profile Picture
        RawImage image = childObj.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
        // Loads the picture into the row's RawImage by user id and dp id, using the same call as
        // Facebook friends.
        UserManager.instance.SetFacebookUserDp(userId, image, userDpId);
    }

    // Send Request Of Remove GameBuddy Friend To The Server
    public void SendRequestOfRemoveGameBuddyFriendToTheServer(string removedUserId)
    {
        // Sends only the two ids. The list and panel are not changed here;
        // ResponseRemoveGameBuddyFriend changes them when the server replies.
        Debug.Log("Into SendRequestOfRemoveGameBuddyFriendToTheServer");
        var parentJsonObject = new JSONObject();
        parentJsonObject.Add("sender_userid", USER_ID);
        parentJsonObject.Add("removed_userid", removedUserId);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_removebuddy", parentJsonObject.ToString());

        }
    }

    // Get Remove GameBuddy Friend
    public void ResponseRemoveGameBuddyFriend(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseRemoveGameBuddyFriend");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseRemoveGameBuddyFriend DATA " + dataNode.ToString());

        string removedUserId = dataNode["removed_userid"];

        // UserManager drops the buddy named by removed_userid from both the data list and the
        // invite panel.
        UserManager.instance.RemoveGameBuddyFromTheGameBuddyListAndPanel(removedUserId);
    }
    #endregion

    #region For Invite Game Play Request
    void ResponseFriendsGamePlayChallengeReceive(Socket socket, Packet packet, params object[] args)
    {
        // Queues a game invitation from a friend without joining anything itself; room_code and
        // room_coin are passed on as strings.
        Debug.Log("Into ResponseFriendsGamePlayChallengeReceive");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseFriendsGamePlayChallengeReceive STRING = " + mainNode.ToString());

        string senderName = dataNode["sender_username"];
        string senderId = dataNode["sender_userid"];
        string tableId = dataNode["room_code"];
        string tableCoin = dataNode["room_coin"];
        string avatarIdOfUserDp = dataNode["user_dp_id"];

        // Game Mode
        int gameMode = dataNode["game_mode"].AsInt;

        // The avatar id defaults to 1 when user_dp_id is missing or empty. A present value must be
        // an integer string: "7" gives 7, and anything else makes int.Parse throw, so no
        // notification is queued.
        int avatarId = 1;

        if (!String.IsNullOrEmpty(avatarIdOfUserDp))
        {
            avatarId = int.Parse(avatarIdOfUserDp);
        }

        UserManager.instance.CreateGameJoinRequestNotificationAndPushIntoQueue(senderName, senderId, tableId, tableCoin, avatarId, gameMode);
    }
    #endregion

    #region For Play With Friend
    #region By Clicking Play With Friend UI Button
    public void RequestCreatePlayWithFriendRoom()
    {
        Debug.Log("Into RequestCreatePlayWithFriendRoom");
        // Asks the server to create a friend room. It sends this user's id, the selected stake,
        // the board colour index as the token colour, and the online mode as its enum integer.
        var parentJsonObject = new JSONObject();
        parentJsonObject.Add("user_id", USER_ID);
        parentJsonObject.Add("room_coin", MainMenuCanvas.selectedRoomAmount);
        parentJsonObject.Add("user_token_color", BoardManager.boardSpriteIndex);
        parentJsonObject.Add("game_mode", (int)onlineGamePlayMode);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("friend_create_room", parentJsonObject.ToString());
        }
    }
    #endregion
    #region For Response
    void ResponseMatchMakingWithFriends(Socket socket, Packet packet, params object[] args)
    {
        // On success this first pulls the user out of any game or waiting room they are still in.
        // It always hides the loading spinner and current panel, then either opens the four-player
        // board for the new room or, on failure, shows the server's message.
        Debug.Log("Into ResponseMatchMakingWithFriends");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseMatchMakingWithFriends STRING = " + mainNode.ToString());

        bool status = dataNode["status"].AsBool;
        string message = dataNode["message"];

        if (status)
        {
            if (UIManager.instance.gamePlayParent.activeSelf || UIManager.instance.offlineGamePlayParent.activeSelf)
            {
                // If User Is Already In Game Play Then Back Them From The Game Play
                Debug.Log("From Here If User Is Already In Game Play Then Back Them From The Game Play");

                UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom = false;
                UserManager.roomCodeRefForAcceptedGameRequest = string.Empty;

                // At most one leave request is chosen by state. An online game in progress uses
                // RequestWinGameLeave if this player already won and is watching, otherwise
                // RequestLeaveGamePlay. A friend game not yet started uses RemoveFromGameJoin, and
                // a joined friend room uses RequestForRemoveFromJoinedFriendRoom.
                if (isOnlineGamePlayOnGoing)
                {
                    Debug.Log("Left From The Game Play");
                    if (isPlayerWinTheGameAndWatchingGamePlay)
                    {
                        RequestWinGameLeave();
                    }
                    else
                    {
                        RequestLeaveGamePlay();
                    }
                }
                else if (isPlayWithOnlineFriend)
                {
                    Debug.Log("Game Not Started And Back From The Game Play So Call RemoveFromGameJoin");
                    RemoveFromGameJoin();
                }
                else if (isPlayWithCreatedRoomFriend)
                {
                    Debug.Log("Game Not Started And Back From Joined Room");
                    RequestForRemoveFromJoinedFriendRoom();
                }

                // The online board is reset through GamePlayManager and the multiplayer data is
                // cleared. The offline board is hidden and reset instead, and the server is told
                // the user is at home only if internet and server are both reachable.
                if (UIManager.instance.gamePlayParent.activeSelf)
                {
                    GamePlayManager.instance.ResetGamePlayThings();
                    ResetMultiPlayerData();
                }
                else if (UIManager.instance.offlineGamePlayParent.activeSelf)
                {
                    UIManager.instance.offlineGamePlayParent.SetActive(false);
                    OfflineGamePlayManager.instance.ResetOfflineGamePlayThings();
                    if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
                    {
                        RequestCurrentScreenStatus((int)UserCurrentScreenStatus.AT_HOME);
                    }

                    if (UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom)
                    {
                        UIManager.instance.gamePlayParent.SetActive(true);
                    }
                }
            }
        }

        // Runs for both outcomes, so the spinner and the open panel always close before success or
        // failure handling.
        UIManager.instance.DoLoadingProgressAnimation(String.Empty, false);
        UIManager.instance.CloseCurrentActivePanel();

        if (status)
        {
            UIManager.instance.CloseAllActivePanels();

            // The mode and board colour are taken from the server's reply, not from the values
            // sent in the request.
            onlineGamePlayMode = (OnlineGamePlayMode)dataNode["game_mode"].AsInt;
            isPlayWithCreatedRoomFriend = true;

            int boardColourTokenIndex = dataNode["index_id"].AsInt;
            BoardManager.boardSpriteIndex = boardColourTokenIndex;
            // Friend rooms are always laid out for four players, matching the ROOM_SIZE of 4 set
            // in ResponseCurrentRoomDataForPlayWithFriends.
            BoardManager.playerSize = 4;

            UIManager.instance.mainMenuCanvasParent.SetActive(false);

            MainMenuCanvas.instance.DoInviteButtonPlusIconAnimation(false);

            //// Stop Homescreen animations
            if (UIManager.instance.dailyBonusButtonOnMainMenu.activeSelf)
            {
                // Home-screen button animations are stopped only for buttons that are currently
                // visible.
                MainMenuCanvas.instance.DoDailyBonusButtonAnimation(false);
            }
            if (UIManager.instance.facebookShareLinkAndEarnButtonInMainMenuRef.activeSelf)
            {
                MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(false);
            }

            UIManager.instance.gamePlayParent.SetActive(true);

            // Clears the first-rank flag that the game-result handler may have set in a previous
            // game.
            isUserIsWinAtFirstRank = false;

            // SetBoard runs before allPlayers[0] is read. The first player becomes the current
            // turn, and its name label is set to this user's name and shown.
            boardManager.SetBoard();
            GamePlayManager.currentPlayerTurn = GamePlayManager.instance.allPlayers[0];
            GamePlayManager.instance.allPlayers[0].GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = myData.userName;
            GamePlayManager.instance.allPlayers[0].GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("Message = " + message);
            // On failure, only the dialogue with the server's message opens; no game state is
            // changed.
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }
    }
    #endregion

    #region For Response
    public void ResponseCurrentRoomDataForPlayWithFriends(Socket socket, Packet packet, params object[] args)
    {
        // Stores the room id, room code and stake, and builds a four-slot roomPlayers list indexed
        // by peer id. It then finds this user's PEER_ID, shows either the start button or the
        // waiting text, and puts occupied seats on the board.
        Debug.Log("Into ResponseCurrentRoomDataForPlayWithFriends");
        JSONNode mainNode = JSONNode.Parse(packet.ToString());
        JSONNode dataNode = mainNode[1];
        Debug.Log("ResponseCurrentRoomDataForPlayWithFriends STRING = " + mainNode.ToString());

        ROOM_ID = dataNode["_id"];
        // Written to PlayerPrefs as well as the field, so the room id persists beyond this run.
        PlayerPrefs.SetString(PREFS_ROOM_ID, ROOM_ID);
        ROOM_SIZE = 4;

        ROOM_CODE_OF_FRIEND_ROOM = dataNode["room_code"];
        int gameStartButtonRefPeerId = dataNode["game_start_button_indexid"].AsInt;
        MainMenuCanvas.selectedRoomAmount = dataNode["room_coin"].AsInt;

        UIManager.instance.createdTableRoomCodePanel.SetActive(true);
        GamePlayManager.instance.SetRoomCodeOnPlayWithFriends(ROOM_CODE_OF_FRIEND_ROOM);

        // A capacity of 4 creates no elements, so four nulls are inserted. Without them,
        // roomPlayers[peerId] below would throw ArgumentOutOfRangeException. Seats left null count
        // as empty.
        roomPlayers = new List<RoomPlayers>(4);
        roomPlayers.Insert(0, null);
        roomPlayers.Insert(1, null);
        roomPlayers.Insert(2, null);
        roomPlayers.Insert(3, null);

        // For Loop Until UserData Count
        for (int i = 0; i < dataNode["userdata"].Count; i++)
        {
            Debug.Log("For Loop i = " + i);
            Debug.Log("UserData of " + i + " count is " + dataNode["userdata"][i].Count);

            // If data Is not Zero (It's mean Data is present)
            if (dataNode["userdata"][i].Count != 0)
            {
                // An empty object in userdata marks an empty seat and is skipped.
                Debug.Log("Add Data Into Room Players");
                string userId = dataNode["userdata"][i]["user_id"].Value;
                string userName = Uri.UnescapeDataString(dataNode["userdata"][i]["user_name"].Value);
                string userCoin = dataNode["userdata"][i]["user_coin"].Value;
                string totalGamePlay = dataNode["userdata"][i]["total_gameplay"].Value;
                string winGame = dataNode["userdata"][i]["win_game"].Value;
                string win_2play_game = dataNode["userdata"][i]["win_2play_game"].Value;
                string win_4play_game = dataNode["userdata"][i]["win_4play_game"].Value;
                string userLevel = dataNode["userdata"][i]["user_level"].Value;
                string loginType = dataNode["userdata"][i]["login_type"].Value;
                string appVersion = dataNode["userdata"][i]["app_version"].Value;
                int playerStatus = dataNode["userdata"][i]["player_status"].AsInt;
                int userDpId = dataNode["userdata"][i]["user_dp_id"].AsInt;
                bool isAnyTokenKilled = dataNode["userdata"][i]["is_anytoken_killed"].AsBool;

                // index_id is the seat and must be 0 to 3: index_id 2 fills roomPlayers[2]. A
                // larger value throws, and when two entries share an index_id, the later one keeps
                // the seat.
                int peerId = dataNode["userdata"][i]["index_id"].AsInt;

                roomPlayers[peerId] = new RoomPlayers(userId, userName, userCoin, totalGamePlay, winGame, win_2play_game, win_4play_game, userLevel, loginType, appVersion, playerStatus, userDpId, isAnyTokenKilled);

                // Sets PEER_ID and builds the seat mapping for four players. This must happen
                // before the drawing loop below, which calls GetPlayerId. If no entry matches
                // USER_ID, PEER_ID keeps its earlier value.
                if (userId == USER_ID)
                {
                    PEER_ID = peerId;
                    GamePlayManager.instance.SetMappingArray(PEER_ID, ROOM_SIZE);
                    Debug.Log("YOUR PEER ID = " + PEER_ID);
                }
            }
        }

        // Send Game Play Request To The Friend Chosen On The Home Screen
        if (UserManager.isSendRequestForGamePlayFromTheHomeScreen)
        {
            // A friend picked on the home screen is invited once the room exists. The pending
            // request is then cleared, so later room updates do not resend it.
            SendRequestForGamePlayToTheFacebookFriend(UserManager.friendIdRefForSendRequest);
            UserManager.isSendRequestForGamePlayFromTheHomeScreen = false;
            UserManager.friendIdRefForSendRequest = String.Empty;
        }

        // Draw UI
        if (PEER_ID == gameStartButtonRefPeerId)
        {
            // Only the player whose PEER_ID equals game_start_button_indexid gets the Start
            // button; everyone else sees the waiting message.
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").gameObject.SetActive(true);
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_WaitingMsg").gameObject.SetActive(false);
        }
        else
        {
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").gameObject.SetActive(false);
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_WaitingMsg").gameObject.SetActive(true);
        }

        // Draw Profile UI
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            if (roomPlayers[i] != null)
            {
                // Each occupied seat i is placed on the board. For player ids other than 0, the
                // matching invite button, for example Button_InvitePlayerAt_2, is hidden, so a
                // filled seat offers no invite.
                boardManager.PutPlayerOnToTheBoard(i);
                int otherPlayerId = GamePlayManager.instance.GetPlayerId(i);

                Debug.Log("BUTTON ID = " + otherPlayerId);

                if (otherPlayerId != 0)
                {
                    UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_InvitePlayerAt_" + otherPlayerId).gameObject.SetActive(false);
                }
            }
        }

        // Runs last, after the seats and buttons above are set.
        CheckFriendRoomGameStartButtonHaveToEnableOrDisable();
    }
    #endregion
    #endregion
}
