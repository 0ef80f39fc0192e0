/*
 * Drives the socket side of multiplayer play: friend rooms (join, leave, start), friend chat, the
 * leaderboard, rewards, the in-app product list, receipt checks, logout and app-kill notices. Each
 * Request method builds a SimpleJSON object and emits a named event on socketManagerRef's Socket,
 * and sends nothing when socketManagerRef is null. Each Response handler parses the Socket.IO
 * packet and reads element [1], the payload after the event name. It then updates shared state,
 * mainly roomPlayers (indexed by the server's index_id), ROOM_ID, PEER_ID and myData, and drives
 * the UI through the UIManager, GamePlayManager and MainMenuCanvas singletons.
 * ResetMultiPlayerData returns that shared state to its empty defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using BestHTTP.SocketIO;

public partial class MultiPlayerManager : MonoBehaviour
{


    /// <summary>
    /// Both values are public static and not readonly, so any code can replace them at runtime;
    /// privacyPolicyUrl starts out empty.
    /// </summary>
    public static string supportEmailId = "support@feedback-mail.example";
    public static string privacyPolicyUrl = string.Empty;


    /// <summary>
    /// PlayerPrefs key names. ResponseFriendRoomGamePlayStarted writes PREFS_ROOM_ID,
    /// ApplicationKilled reads it and ResetMultiPlayerData blanks it.
    /// </summary>
    public static string PREFS_ROOM_ID = "room_id";
    public static string PREFS_AUTH_GUESTTOKEN = "auth_GuestToken";
    public static string PREFS_AUTH_FACEBOOKTOKEN = "auth_FacebookToken";
    public static string PREFS_LOGINWITH = "loginWith";
    public static string PREFS_USERID = "userId";
    public static string PREFS_GUEST_MY_DATA_STORAGE = "guest_my_data_storage";
    public static string PREFS_FACEBOOK_MY_DATA_STORAGE = "facebook_my_data_storage";

    /// <summary>
    /// SendRequestForGamePlayToTheFacebookFriend sends this as an int, so CLASSIC_MODE is 0,
    /// QUICK_MODE 1 and MASTER_MODE 2 in declaration order; reordering the members changes what the
    /// server receives.
    /// </summary>
    public enum OnlineGamePlayMode
    {
        CLASSIC_MODE, QUICK_MODE, MASTER_MODE
    }

    /// <summary>
    /// The underlying values follow declaration order, from AT_HOME = 0 to AT_GAMEPLAY_COMPUTER =
    /// 5, and CurrentScreenActivity copies two of them as integer codes, so reordering changes
    /// those codes.
    /// </summary>
    public enum UserCurrentScreenStatus
    {
        AT_HOME,AT_MATCHMAKING_ONLINE,AT_MATCHMAKING_FRIEND, 
        AT_GAMEPLAY_ONLINE, AT_GAMEPLAY_OFFLINE,AT_GAMEPLAY_COMPUTER
    }

    /// <summary>
    /// The server's player_status codes, as RoomPlayers.playerStatus holds them.
    /// </summary>
    public static class PlayerStatus
    {
        /// <summary>
        /// These are compile-time constants taken from GamePlayManager.PlayerStatus, so server
        /// integers can be compared directly against the game's own enum values.
        /// </summary>
        public const int Default = (int)GamePlayManager.PlayerStatus.PLAYING;
        public const int LEFT = (int)GamePlayManager.PlayerStatus.LEFT;
        public const int WINNER = (int)GamePlayManager.PlayerStatus.WIN;
    }

    /// <summary>
    /// The screen codes that RequestCurrentScreenStatus sends.
    /// </summary>
    public static class CurrentScreenActivity
    {
        /// <summary>
        /// Here AT_GAMEPLAY_OFFLINE gives 4 and AT_GAMEPLAY_COMPUTER gives 5.
        /// </summary>
        public const int OFFLINE_GAME_PLAY_WITH_LOCAL_PLAYER = (int)UserCurrentScreenStatus.AT_GAMEPLAY_OFFLINE;
        public const int OFFLINE_GAME_PLAY_WITH_COMPUTER_PLAYER = (int)UserCurrentScreenStatus.AT_GAMEPLAY_COMPUTER;
    }
    /// <summary>
    /// Runs when a player arrives in a friend room. It stores them at the server's index_id, hides
    /// the invite button on that seat, places their token, plays the match sound, greys out their
    /// Challenge button in the invite list and rechecks the Start button. The list indexer does not
    /// grow roomPlayers, so the list must already hold a slot at index_id; for example, index_id 3
    /// on a list of Count 2 throws ArgumentOutOfRangeException.
    /// </summary>
    private void ResponseSetNewUserInFriendRoom(Socket socket, Packet packet, params object[] args)
    {
        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseSetNewUserInFriendRoom " + jsonData.ToString());

        string userId = jsonData["user_id"].Value;
        // Names arrive percent-encoded, so a value such as "A%20B" is shown as "A B".
        string userName = Uri.UnescapeDataString(jsonData["user_name"].Value);
        string userLevel = jsonData["user_level"].Value;
        string userCoin = jsonData["user_coin"].Value;
        string totalGamePlay = jsonData["total_gameplay"].Value;
        string win = jsonData["win_game"].Value;
        string win2PlayGame = jsonData["win_2play_game"].Value;
        string win4PlayGame = jsonData["win_4play_game"].Value;
        string loginType = jsonData["login_type"].Value;
        string appVersion = jsonData["app_version"].Value;
        int playerStatus = jsonData["player_status"].AsInt;
        int userDpId = jsonData["user_dp_id"].AsInt;
        bool isAnyTokenKilled = jsonData["is_anytoken_killed"].AsBool;
        int indexId = jsonData["index_id"].AsInt;

        // This overwrites whatever occupied the slot; a second arrival reported with the same
        // index_id replaces the first entry.
        roomPlayers[indexId] = new RoomPlayers(userId, userName, userCoin, totalGamePlay,
            win, win2PlayGame, win4PlayGame, userLevel, loginType, appVersion, playerStatus, userDpId, isAnyTokenKilled);

        // GetPlayerId turns the server index into the seat shown on this device, using the mapping
        // set by SetMappingArray. The invite button name is built from that seat, for example
        // "Button_InvitePlayerAt_2".
        int playerShowingId = GamePlayManager.instance.GetPlayerId(indexId);

        UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_InvitePlayerAt_" + playerShowingId).gameObject.SetActive(false);
        boardManager.PutPlayerOnToTheBoard(indexId);

        SoundManager.instance.PlaySound(SoundManager.instance.matchDone);

        // Children of the invite list are matched by GameObject name against the user id. The scan
        // runs from the last child downward and stops at the first match.
        for (int j = (UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.childCount - 1); j > 0; j--)
        {
            if (userId == UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.GetChild(j).gameObject.name)
            {
                UIManager.instance.inviteFriendContentFBFriendListParentRef.transform.GetChild(j).Find("Button_Challenge").GetComponent<Button>().interactable = false;
                break;
            }
        }

        // Recounts occupied slots now that one more is filled, so the host's Start button turns on
        // once a second player is present.
        CheckFriendRoomGameStartButtonHaveToEnableOrDisable();
    }

    /// <summary>
    /// Counts the non-null entries in slots 0 to 3 and enables Start only when at least two are
    /// filled. For example, host plus one joiner gives 2 and enables it, while the host alone gives
    /// 1 and disables it. roomPlayers needs at least four entries here, because indexing past Count
    /// throws.
    /// </summary>
    public void CheckFriendRoomGameStartButtonHaveToEnableOrDisable()
    {
        int peerCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (roomPlayers[i] != null)
            {
                peerCount++;
            }
        }

        // The disable overlay image is always set opposite to the button's interactable state, so
        // both must change together.
        if (peerCount >= 2)
        {
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable = true;
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame/Image_DisableButtonImage").gameObject.SetActive(false);
        }
        else
        {
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable = false;
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame/Image_DisableButtonImage").gameObject.SetActive(true);
        }
        
    }
    /// <summary>
    /// The outcome arrives later through the response handlers, not as a return value; if
    /// socketManagerRef is null, the call does nothing and reports no error.
    /// </summary>
    public void RequestForJoinFriendRoom(string roomCode)
    {
        Debug.Log("Into RequestForJoinFriendRoom");
        JSONObject j = new JSONObject();
        j.Add("user_id", USER_ID);
        j.Add("room_code", roomCode);

        if(socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("friend_join_room", j.ToString());
        }
    }

    /// <summary>
    /// Identifies the leaver by user, room, seat (PEER_ID) and room code;
    /// ResponseOfRemoveFromJoinedFriendRoom handles the reply.
    /// </summary>
    public void RequestForRemoveFromJoinedFriendRoom()
    {
        Debug.Log("Into RequestForRemoveFromJoinedFriendRoom");
        JSONObject j = new JSONObject();
        j.Add("user_id", USER_ID);
        j.Add("room_id", ROOM_ID);
        j.Add("index_id", PEER_ID);
        j.Add("room_code", ROOM_CODE_OF_FRIEND_ROOM);

        Debug.Log("userId = " + USER_ID);
        Debug.Log("room_id = " + ROOM_ID);
        Debug.Log("index_id = " + PEER_ID);
        Debug.Log("room_code = " + ROOM_CODE_OF_FRIEND_ROOM);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("friend_remove_join", j.ToString());
        }

    }

    /// <summary>
    /// On success, empties the leaver's slot, resets and hides their seat, and re-shows the invite
    /// button there. It then uses game_start_button_indexid to choose which client sees the Start
    /// button and which sees the waiting message. The Start button check at the end runs whether or
    /// not status is true.
    /// </summary>
    private void ResponseOfRemoveFromJoinedFriendRoom(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseOfRemoveFromJoinedFriendRoom");
        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseOfRemoveFromJoinedFriendRoom STRING = " + messageFromTheServer.ToString());

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"].Value;

        if (status)
        {
            int indexId = jsonData["index_id"].AsInt;
            int gameStartButtonRefPeerId = jsonData["game_start_button_indexid"].AsInt;

            // RemoveAt followed by Insert(null) keeps Count and every other player's index
            // unchanged. RemoveAt alone would shift later players down: removing 1 from [A,B,C,D]
            // would give [A,C,D], and index_id 2 would then point at D.
            roomPlayers.RemoveAt(indexId);
            roomPlayers.Insert(indexId, null);

            // The seat object is found through the same index-to-seat mapping used when the player
            // joined, so the matching seat is the one cleared.
            GameObject playerGo = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(indexId));
            playerGo.SetActive(false);

            //Setting the user Dp and Id to default for player
            playerGo.GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>().texture = UIManager.instance.defaultDpForUser;
            playerGo.GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = string.Empty;
            playerGo.GetComponent<PlayerManager>().myProfileParent.SetActive(false);

            int playerShowingId = GamePlayManager.instance.GetPlayerId(indexId);
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_InvitePlayerAt_" + playerShowingId).gameObject.SetActive(true);

            // If this client's PEER_ID is the new Start-button holder, it gets the Start button.
            // Every other client gets the waiting text instead.
            if (PEER_ID == gameStartButtonRefPeerId)
            {
                UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").gameObject.SetActive(true);
                UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_WaitingMsg").gameObject.SetActive(false);
            }
            else
            {
                UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").gameObject.SetActive(false);
                UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_WaitingMsg").gameObject.SetActive(true);
            }
        }
        CheckFriendRoomGameStartButtonHaveToEnableOrDisable();
    }
    /// <summary>
    /// Only asks the server to start; ResponseFriendRoomGamePlayStartButtonPerformed reports
    /// whether the request was accepted, and ResponseFriendRoomGamePlayStarted carries the actual
    /// start.
    /// </summary>
    public void RequestForStartFriendRoomGamePlay()
    {
        Debug.Log("Into RequestForStartFriendRoomGamePlay");
        JSONObject j = new JSONObject();
        j.Add("user_id", USER_ID);
        j.Add("room_id", ROOM_ID);
        j.Add("room_code", ROOM_CODE_OF_FRIEND_ROOM);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("friend_request_game_start", j.ToString());
        }
    }

    /// <summary>
    /// On acceptance, the Start button is locked so it cannot be pressed again while waiting for
    /// the start event. On refusal, it is unlocked and the server's message is shown in the
    /// dialogue panel.
    /// </summary>
    private void ResponseFriendRoomGamePlayStartButtonPerformed(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseFriendRoomGamePlayStartButtonPerformed");

        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseFriendRoomGamePlayStartButtonPerformed " + jsonData.ToString());

        // SimpleJSON's implicit conversions turn the nodes straight into bool and string here.
        bool status = jsonData["status"];
        string message = jsonData["message"];
        
        if(status)
        {
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable = false;
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame/Image_DisableButtonImage").gameObject.SetActive(true);
        }
        else
        {
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable = true;
            UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame/Image_DisableButtonImage").gameObject.SetActive(false);

            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }
    }

    /// <summary>
    /// Starts a friend-room match. It sets the ongoing-game flags, stores the room, rebuilds
    /// roomPlayers in userdata order so that list index equals server index, and finds this user's
    /// entry to set PEER_ID and the seat mapping. It then lays out the occupied seats, closes the
    /// room panels, enables the in-game buttons and charges the entry fee locally.
    /// </summary>
    public void ResponseFriendRoomGamePlayStarted(Socket socket, Packet packet, params object[] args)
    {
  
        Debug.Log("Into ResponseFriendRoomGamePlayStarted");
        isOnlineGamePlayOnGoing = true;
        isGameStartMethodAlreadyCalledFromTheServerSide = true;

        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseFriendRoomGamePlayStarted String = " + jsonData.ToString());

        ROOM_ID = jsonData["room_id"];

        // Saving ROOM_ID to PlayerPrefs lets ApplicationKilled report the room even when it reads
        // only the stored value.
        PlayerPrefs.SetString(PREFS_ROOM_ID, ROOM_ID);

        ROOM_SIZE = jsonData["room_size"].AsInt;

        // room_coin becomes the selected room amount, which the loop at the end later subtracts as
        // the entry fee.
        MainMenuCanvas.selectedRoomAmount = jsonData["room_coin"].AsInt;
        // The list is rebuilt by Add in server order, which replaces the fixed slots used while
        // waiting in the room.
        roomPlayers.Clear();
        roomPlayers = new List<RoomPlayers>();

        for (int i = 0; i < jsonData["userdata"].Count; i++)
        {
            string userId = jsonData["userdata"][i]["user_id"].Value;
            string userName = Uri.UnescapeDataString(jsonData["userdata"][i]["user_name"].Value);
            string userLevel = jsonData["userdata"][i]["user_level"].Value;
            string userCoin = jsonData["userdata"][i]["user_coin"].Value;
            string totalGamePlay = jsonData["userdata"][i]["total_gameplay"].Value;
            string win = jsonData["userdata"][i]["win_game"].Value;
            string win2PlayGame = jsonData["userdata"][i]["win_2play_game"].Value;
            string win4PlayGame = jsonData["userdata"][i]["win_4play_game"].Value;
            string loginType = jsonData["userdata"][i]["login_type"].Value;
            string appVersion = jsonData["userdata"][i]["app_version"].Value;
            int playerStatus = jsonData["userdata"][i]["player_status"].AsInt;
            int userDpId = jsonData["userdata"][i]["user_dp_id"].AsInt;
            bool isAnyTokenKilled = jsonData["userdata"][i]["is_anytoken_killed"].AsBool;

            roomPlayers.Add(new RoomPlayers(userId, userName, userCoin, totalGamePlay,
                win, win2PlayGame, win4PlayGame, userLevel, loginType, appVersion, playerStatus, userDpId, isAnyTokenKilled));

            // PEER_ID becomes this user's position in userdata. A ROOM_SIZE of 2 maps two seats,
            // and any other size is treated as four.
            if (userId == USER_ID)
            {
                PEER_ID = i;
                if (ROOM_SIZE == 2)
                {
                    GamePlayManager.instance.SetMappingArray(PEER_ID, 2);
                }
                else
                {
                    GamePlayManager.instance.SetMappingArray(PEER_ID, 4);
                }
                Debug.Log("YOUR PEER ID = " + PEER_ID);
            }
        }

        // Seats 1 to 3 are hidden first and seat 0 is left as is; the next loop re-shows only the
        // occupied seats.
        for (int i = 1; i < 4; i++)
        {
            GamePlayManager.instance.allPlayers[i].GetComponent<PlayerManager>().myProfileParent.SetActive(false);
            GamePlayManager.instance.allPlayers[i].SetActive(false);
        }

        // Runs after the first loop, so PEER_ID and the seat mapping are already set when tokens
        // are placed and the gift and profile buttons are configured.
        for (int i = 0; i < jsonData["userdata"].Count; i++)
        {
            boardManager.PutPlayerOnToTheBoard(i);
            boardManager.SetInteractableOfGiftAndProfileButtonOfPlayers(i);
        }

        UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable = false;
        UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame/Image_DisableButtonImage").gameObject.SetActive(true);
        // The room code display is replaced by a dash placeholder because the room is no longer
        // joinable from this screen.
        GamePlayManager.instance.SetRoomCodeOnPlayWithFriends("- - - - -");
        UIManager.instance.createdTableRoomCodePanel.SetActive(false);
        UIManager.instance.CloseAllActivePanels();
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(i)).GetComponent<PlayerManager>().StartCoinAnimationCoroutine();
        }
        GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_Emoji").GetComponent<Button>().interactable = true;
        GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_GiftBox").GetComponent<Button>().interactable = true;
        // PlayerPrefs.GetInt returns 0 for a missing key, so the chat button stays
        // non-interactable unless the chat-enable pref was explicitly stored as 1.
        if (PlayerPrefs.GetInt(ChatManager.PREFS_CHATENABLESTATUS) == 1)
            GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_Chat").GetComponent<Button>().interactable = true;

        BoostDiceManager.instance.powerUpDiceButton.interactable = true;

        //Deduct game starting charge from "userCoin" of all online players
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            // Coins are kept as strings, so each one is parsed, reduced and stored back. For
            // example, "1500" with a 500 room gives "1000". Convert.ToInt64 throws on non-numeric
            // text, and nothing stops the result going below zero.
            long uCoin = Convert.ToInt64(roomPlayers[i].userCoin);
            uCoin -= MainMenuCanvas.selectedRoomAmount;
            roomPlayers[i].userCoin = uCoin.ToString();
        }
        
        // myData is charged separately from this user's roomPlayers entry; both hold a userCoin
        // string and both are reduced.
        long myUserCoin = Convert.ToInt64(myData.userCoin);
        myUserCoin -= MainMenuCanvas.selectedRoomAmount;
        myData.userCoin = myUserCoin.ToString();
    }

    /// <summary>
    /// Sends a challenge to another user carrying this room's code, entry amount and game mode. The
    /// reply, if any, comes through other handlers.
    /// </summary>
    public void SendRequestForGamePlayToTheFacebookFriend(string receiverUserId)
    {
        Debug.Log("Into SendRequestForGamePlayToTheFacebookFriend = receiverUserId ==> "+receiverUserId);
        JSONObject j = new JSONObject();
        j.Add("sender_userid", USER_ID);
        j.Add("sender_username", myData.userName);
        j.Add("receiver_userid", receiverUserId);
        j.Add("room_code", ROOM_CODE_OF_FRIEND_ROOM);
        j.Add("room_coin", MainMenuCanvas.selectedRoomAmount);
        // The mode is sent as its enum ordinal, for example QUICK_MODE as 1.
        j.Add("game_mode", (int)onlineGamePlayMode);

        bool isRequestedUserIsAlreadyInGame = false;

        for (int i = 0; i < roomPlayers.Count; i++)
        {
            if(roomPlayers[i] != null)
            {
                if(roomPlayers[i].userID == receiverUserId)
                {
                    isRequestedUserIsAlreadyInGame = true;
                    break;
                }
            }
        }

        Debug.Log("isRequestedUserIsAlreadyInGame = "+ isRequestedUserIsAlreadyInGame);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_challenge_friend", j.ToString());
        }
    }

    /// <summary>
    /// Sends a direct chat line to one user; incoming lines arrive through
    /// ResponseReceiveFriendGlobalChat.
    /// </summary>
    public void SendFriendGlobalChatMessage(string receiverUserId, string message)
    {
        Debug.Log("Into SendFriendGlobalChatMessage = " + receiverUserId + " & Message = " + message);
        JSONObject j = new JSONObject();
        j.Add("sender_userid", USER_ID);
        j.Add("sender_username", myData.userName);
        j.Add("receiver_userid", receiverUserId);
        j.Add("message", message);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_friend_chat", j.ToString());
        }
    }

    /// <summary>
    /// Adds the incoming line to the sender's conversation. It also lists a notification, but only
    /// when that sender's chat is not the one currently open, so an open conversation gets no
    /// duplicate notice.
    /// </summary>
    private void ResponseReceiveFriendGlobalChat(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseFriendGlobalChat");
        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseFriendGlobalChat DATA " + jsonData.ToString());

        string senderUserId = jsonData["sender_userid"];
        string senderUserName = jsonData["sender_username"];
        string message = jsonData["message"];

        GlobalChatManager.instance.UpdateOrCreateConversationOf(senderUserId, message, 0);

        if (GlobalChatManager.instance.currentOperatingChatOpponent != senderUserId)
            GlobalChatManager.instance.DrawUIOfChatMessagesToTheGlobalChatNotificationPanelList(senderUserId, senderUserName, message);
    }

    /// <summary>
    /// Does nothing unless the connectivity check passes. It clears the old global rows and shows
    /// the progress panel before emitting, so stale rows are not shown while waiting for
    /// ResponseOfLeaderBoardData.
    /// </summary>
    public void RequestForLeaderBoardData()
    {
        Debug.Log("Into RequestForLeaderBoardData");

        if(UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            MainMenuCanvas.instance.ClearLeaderBoardPanelGlobalListContent();

            UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
            UIManager.instance.DoLoadingProgressAnimation("Fetching Data..", true);

            // JsonUtility serializes the friend-id object as JSON text; only its serializable
            // fields are included in the request.
            string serializedText = JsonUtility.ToJson(UserManager.instance.myFBFriendsIds);

            if (socketManagerRef != null)
            {
                socketManagerRef.Socket.Emit("request_leaderbourd", serializedText);
            }
        }
    }

    /// <summary>
    /// Always stops the progress animation and closes the current panel. The leaderboard panel
    /// opens only when the array has entries, each row ranked by position (i + 1, so the first
    /// entry is rank 1). The friends list is cleared and rebuilt even when the global list is
    /// empty.
    /// </summary>
    private void ResponseOfLeaderBoardData(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseOfLeaderBoardData");
        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseOfLeaderBoardData DATA " + jsonData.ToString());

        UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
        UIManager.instance.CloseCurrentActivePanel();

        if (jsonData.Count != 0)
        {
            UIManager.instance.OpenPanel(UIManager.instance.leaderBoardPanel);
            for (int i = 0; i < jsonData.Count; i++)
            {
                string userId = jsonData[i]["user_id"];
                string userName = Uri.UnescapeDataString(jsonData[i]["user_name"]);
                string win = jsonData[i]["win_game"];
                string totalGamePlay = jsonData[i]["total_gameplay"];
                string userCoin = jsonData[i]["user_coin"];
                int userDpId = jsonData[i]["user_dp_id"].AsInt;

                MainMenuCanvas.instance.SetDataOnLeaderBoardGlobalListPanel(i + 1, userId, userName, win, totalGamePlay, userCoin, userDpId);
            }
        }
        else
        {
            Debug.Log("Leader Board Array Is Empty");
        }

        MainMenuCanvas.instance.ClearLeaderBoardPanelFbFriendsContent();
        MainMenuCanvas.instance.SetFbFriendsListOnLeaderBoard();
    }

    /// <summary>
    /// On success, stores the new coin and diamond totals first and then fills the reward panel by
    /// iscoin_diamond_flag: 1 shows coins only, 2 diamonds only, and 3 both. Any other flag value
    /// skips the fill, but the panel still opens.
    /// </summary>
    private void ResponseRewards(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseRewards");

        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseRewards DATA " + jsonData.ToString());

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"];

        if (status)
        {
            string rewardCoins = jsonData["reward_coins"];
            string rewardDiamond = jsonData["reward_diamond"];
            string userCoin = jsonData["user_coin"];
            string userDiamond = jsonData["user_diamond"];
            
            myData.userCoin = userCoin;
            myData.userDiamonds = userDiamond;

            int isCoins_diamondFlag = jsonData["iscoin_diamond_flag"].AsInt;

            if (isCoins_diamondFlag == 1)
            {
                UIManager.instance.SetRewardsCollectionOnPanel(rewardCoins, string.Empty, false, true, message);
            }
            else if (isCoins_diamondFlag == 2)
            {
                UIManager.instance.SetRewardsCollectionOnPanel(string.Empty, rewardDiamond, false, false, message);
            }
            else if (isCoins_diamondFlag == 3)
            {
                UIManager.instance.SetRewardsCollectionOnPanel(rewardCoins, rewardDiamond, true, true, message);
            }

            UIManager.instance.OpenPanel(UIManager.instance.rewardsCollectionPanelParent);
        }
    }

    /// <summary>
    /// watchVideoRewardAmount is sent as coin_value, and ResponseWatchVideoRewards handles the
    /// reply.
    /// </summary>
    public void RequestWatchVideoRewards()
    {
        Debug.Log("Into RequestWatchVideoRewards");
        JSONObject j = new JSONObject();
        j.Add("user_id", USER_ID);
        j.Add("coin_value", watchVideoRewardAmount);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_video_rewards", j.ToString());
        }
    }

    /// <summary>
    /// The current panel is closed before status is read, so it closes even when the reward is
    /// refused. Only the success path updates coins and shows the coin-only reward panel.
    /// </summary>
    private void ResponseWatchVideoRewards(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseWatchVideoRewards");

        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseWatchVideoRewards DATA " + jsonData.ToString());

        UIManager.instance.CloseCurrentActivePanel();

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"];

        if (status)
        {
            string rewardCoins = jsonData["rewards_coin"];
            string userCoin = jsonData["user_coin"];

            myData.userCoin = userCoin;
            UIManager.instance.SetRewardsCollectionOnPanel(rewardCoins, string.Empty, false, true, message);
            UIManager.instance.OpenPanel(UIManager.instance.rewardsCollectionPanelParent);
        }
    }

    /// <summary>
    /// The platform is sent as the RuntimePlatform name, such as "Android", so the server can
    /// return products for that store.
    /// </summary>
    public void RequestPurchaseProducts()
    {
        Debug.Log("Into RequestPurchaseProducts");
        JSONObject j = new JSONObject();
        j.Add("os", Application.platform.ToString());

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_purchase_products", j.ToString());
        }
    }

    /// <summary>
    /// Each product list is filled only while it is empty, so repeated responses do not add
    /// duplicates. InitializePurchasing still runs on every successful response, with whatever the
    /// lists hold.
    /// </summary>
    private void ResponsePurchaseProducts(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponsePurchaseProducts");

        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponsePurchaseProducts DATA " + jsonData.ToString());

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"];

        if(status)
        {
            // Count is read before reassignment, so inAppCoinData must already be a non-null list
            // when this handler runs.
            if(inAppCoinData.Count == 0)
            {
                Debug.Log("Add inAppCoinData To The List");
                inAppCoinData = new List<InAppData>();
                for (int i = 0; i < jsonData["ludo_inapp_coin"].Count; i++)
                {
                    string productName = jsonData["ludo_inapp_coin"][i]["product_name"];
                    string productPrice = jsonData["ludo_inapp_coin"][i]["product_price"];
                    string productValue = jsonData["ludo_inapp_coin"][i]["product_value"];
                    string productDisplayValue = jsonData["ludo_inapp_coin"][i]["product_display_value"];
                    bool isBestOfferAvailable = jsonData["ludo_inapp_coin"][i]["best_offer_available"];

                    inAppCoinData.Add(new InAppData(productName, productPrice, productValue, productDisplayValue, isBestOfferAvailable));
                }
            }

            if(inAppDiamondData.Count == 0)
            {
                Debug.Log("Add inAppCoinData To The List");
                inAppDiamondData = new List<InAppData>();
                for (int i = 0; i < jsonData["ludo_inapp_diamond"].Count; i++)
                {
                    string productName = jsonData["ludo_inapp_diamond"][i]["product_name"];
                    string productPrice = jsonData["ludo_inapp_diamond"][i]["product_price"];
                    string productValue = jsonData["ludo_inapp_diamond"][i]["product_value"];
                    string productDisplayValue = jsonData["ludo_inapp_diamond"][i]["product_display_value"];
                    bool isBestOfferAvailable = jsonData["ludo_inapp_diamond"][i]["best_offer_available"];

                    inAppDiamondData.Add(new InAppData(productName, productPrice, productValue, productDisplayValue, isBestOfferAvailable));
                }
            }
           
            InAppManager.isInAppDataFetchedFromServer = true;
            InAppManager.instance.InitializePurchasing(inAppCoinData, inAppDiamondData);
        }
    }

    /// <summary>
    /// Sends coinValue as given, a string, under coin_value.
    /// </summary>
    public void RequestInAppRewards(string coinValue)
    {
        Debug.Log("Into RequestInAppRewards");
        JSONObject j = new JSONObject();
        j.Add("user_id", USER_ID);
        j.Add("coin_value", coinValue);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_inapp_rewards", j.ToString());
        }
    }

    /// <summary>
    /// The user id is taken from the pref saved at purchase time, not from USER_ID, so the receipt
    /// is credited to the user stored with the purchase.
    /// </summary>
    public void RequestRecieptValidation(string productReciept)
    {
        Debug.Log("RequestRecieptValidation");
        JSONObject j = new JSONObject();
        j.Add("user_id", PlayerPrefs.GetString(InAppManager.PREFS_LASTPURCHASEUSERID));
        j.Add("product_receipt", productReciept);
        j.Add("os", Application.platform.ToString());

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_inapp_verify", j.ToString());
        }

        Debug.Log("Reciept validation requested " + productReciept);
    }

    /// <summary>
    /// On success, stores the new totals and shows diamonds when diamond_coin_flag is 0 and coins
    /// when it is 1; other flag values open the panel unfilled. On failure, shows the server
    /// message.
    /// </summary>
    private void ResponseRecieptValidation(Socket socket, Packet packet, params object[] args)
    {
        JSONNode messageFromTheServer = JSON.Parse(packet.ToString());
        var jsonData = messageFromTheServer[1];

        Debug.Log("ResponseRecieptValidation DATA " + jsonData.ToString());

        bool status = jsonData["status"];
        string message = jsonData["message"];

        UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
        UIManager.instance.CloseCurrentActivePanel();

        if (status)
        {
            UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
            UIManager.instance.CloseCurrentActivePanel();

            string rewardValue = jsonData["rewards_value"];
            string userCoin = jsonData["user_coin"];
            string userDiamond = jsonData["user_diamond"];
            int diamondCoinFlag = jsonData["diamond_coin_flag"].AsInt;

            myData.userCoin = userCoin;
            myData.userDiamonds = userDiamond;

            if (diamondCoinFlag == 0)
            {
                UIManager.instance.SetRewardsCollectionOnPanel(string.Empty, rewardValue, false, false, message);
            }
            else if(diamondCoinFlag == 1)
            {
                UIManager.instance.SetRewardsCollectionOnPanel(rewardValue, string.Empty, false, true, message);
            }

            UIManager.instance.OpenPanel(UIManager.instance.rewardsCollectionPanelParent);
        }
        else
        {
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }

        // Both purchase prefs are blanked after any reply, success or failure, so the same stored
        // receipt is not sent for validation again.
        PlayerPrefs.SetString(InAppManager.PREFS_LASTPURCHASERECIPT, string.Empty);
        PlayerPrefs.SetString(InAppManager.PREFS_LASTPURCHASEUSERID, string.Empty);
    }

    /// <summary>
    /// Local state is reset right after emitting, without waiting for any server reply, and the
    /// reset runs even when no socket exists.
    /// </summary>
    public void SendRequestOfLogout(string authToken)
    {
        Debug.Log("Into SendRequestOfLogout");
        JSONObject j = new JSONObject();
        j.Add("auth_token", authToken);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("user_logout", j.ToString());
        }

        ResetMultiPlayerData();
    }

    /// <summary>
    /// Reads the room id from PlayerPrefs rather than ROOM_ID; after ResetMultiPlayerData that
    /// value is empty.
    /// </summary>
    public void ApplicationKilled()
    {
        Debug.Log("ApplicationKilled");
        JSONObject j = new JSONObject();
        j.Add("room_id", PlayerPrefs.GetString(PREFS_ROOM_ID));
        j.Add("user_id", USER_ID);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("app_kill", j.ToString());
        }
    }

    /// <summary>
    /// Clear leaves roomPlayers with Count 0, so the fixed-index writes used in friend rooms need
    /// the list refilled with slots before they run. The room pref is blanked so that
    /// ApplicationKilled reports no room.
    /// </summary>
    public void ResetMultiPlayerData()
    {
        Debug.Log("Into ResetMultiPlayerData");
        roomPlayers.Clear();
        ROOM_ID = string.Empty;
        PEER_ID = 0;
        ROOM_SIZE = 0;
        CURRENT_TURN_PEERID = 0;
        ROOM_CODE_OF_FRIEND_ROOM = string.Empty;
        PlayerPrefs.SetString(PREFS_ROOM_ID, string.Empty);
        isOnlineGamePlayOnGoing = false;
        isPlayerWinTheGameAndWatchingGamePlay = false;
        isGameStartMethodAlreadyCalledFromTheServerSide = false;
        isPlayWithOnlineFriend = false;
        isPlayWithCreatedRoomFriend = false;

    }
}
