/*
 * Handles the lobby and match part of a Socket.IO session for an online board game: it reads
 * server settings, runs the daily-bonus and referral exchanges, sends join requests, seats
 * players, starts the match, and relays dice rolls and token moves. Outgoing requests build a
 * JSONObject and emit it only when socketManagerRef is set, so with no socket they are silently
 * dropped. Incoming handlers parse the packet, take the second element as the payload, and push
 * values into the shared MainMenuCanvas, UIManager, GamePlayManager and BoostDiceManager state. A
 * match runs ResponseMatchMaking, then ResponseCurrentRoomData, then SetNewUserInRoom for each
 * late joiner, then GameStart or CurrentTurn, then repeated dice and move events.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.SocketIO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public partial class MultiPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Applies the settings payload to static fields and the main menu: maintenance flag, support
    /// links, enabled game modes, video reward, bet percentages, referral amounts, room entry
    /// lists, preset chat messages and the Facebook share button.
    /// </summary>
    public void ResponseGameSetting(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseGameSetting");

        // The parsed packet is an array, and index 1 holds the event payload that every handler
        // here reads.
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ResponseGameSetting JsonData = " + jsonData.ToString());

        isServerUnderMaintenance = jsonData["undermaintenance"].AsBool;

        supportEmailId = jsonData["support_email"];
        privacyPolicyUrl = jsonData["privacypolicy_url"];

        // Only the classic and quick mode ids are acted on; any other game_mode_id in the list is
        // ignored, and each known mode shows or hides both its online toggle and its friend-panel
        // toggle.
        for (int i = 0; i < jsonData["game_modes"].Count; i++)
        {
            int gameModeId = jsonData["game_modes"][i]["game_mode_id"].AsInt;
            bool isGameModeEnabled = jsonData["game_modes"][i]["is_enable"].AsBool;

            if (gameModeId == (int)OnlineGamePlayMode.CLASSIC_MODE)
            {
                MainMenuCanvas.instance.classicGamePlayToggleButtonForOnlineGamePlay.gameObject.SetActive(isGameModeEnabled);
                MainMenuCanvas.instance.classicGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel.gameObject.SetActive(isGameModeEnabled);
            }
            else if (gameModeId == (int)OnlineGamePlayMode.QUICK_MODE)
            {
                MainMenuCanvas.instance.quickGamePlayToggleButtonForOnlineGamePlay.gameObject.SetActive(isGameModeEnabled);
                MainMenuCanvas.instance.quickGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel.gameObject.SetActive(isGameModeEnabled);
            }
        }

        // The amount is stored as an int and shown with comma grouping from PutCommaIntoString, so
        // 10000 would be displayed with a thousands separator.
        watchVideoRewardAmount = jsonData["video_rewards_amount"].AsInt;
        UIManager.instance.getMoreCoinsOrDiamondsPanel.transform.Find("Panel_BottomPanelWatchVideo/Image_CoinBackImage/Text_NoOfCoins").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(watchVideoRewardAmount.ToString());

        MainMenuCanvas.betWinValuePercentageOf2Player = jsonData["bet_win_value_2player"].AsFloat;
        MainMenuCanvas.betWinValuePercentageOf4Player = jsonData["bet_win_value_4player"].AsFloat;

        MainMenuCanvas.referralSenderCoinAmount = jsonData["referral_sender_coin_amount"].AsInt;
        MainMenuCanvas.referralReceiverCoinAmount = jsonData["referral_receiver_coin_amount"].AsInt;
        MainMenuCanvas.instance.SetReferralCodeSenderAndReceiverCoinAmountToTheReferAndEarnPanel();

        // Both entry lists are rebuilt at the length the server sends, so a shorter list on a
        // later call drops the old extra values.
        MainMenuCanvas.instance.roomSelectionArray = new int[jsonData["roomcoin_entrylist"].Count];
        for (int i = 0; i < jsonData["roomcoin_entrylist"].Count; i++)
        {
            MainMenuCanvas.instance.roomSelectionArray[i] = jsonData["roomcoin_entrylist"][i].AsInt;
        }

        MainMenuCanvas.instance.friendRoomSelectionArray = new int[jsonData["friend_roomcoin_entry_list"].Count];
        for (int i = 0; i < jsonData["friend_roomcoin_entry_list"].Count; i++)
        {
            MainMenuCanvas.instance.friendRoomSelectionArray[i] = jsonData["friend_roomcoin_entry_list"][i].AsInt;
        }

        // The first entry of the room list becomes the default stake, so the list must hold at
        // least one value or this index read throws.
        MainMenuCanvas.selectedRoomAmount = MainMenuCanvas.instance.roomSelectionArray[0];

        // The old chat entries are cleared before the new list is drawn so that repeated settings
        // responses do not duplicate the preset messages.
        ChatManager.instance.ClearUIOfInBuiltChatMessagesOnEmojiAndChatPanel();
        ChatManager.instance.DrawUIOfInBuiltChatMessagesOnEmojiAndChatPanel(jsonData["room_chat_msg_list"]);

        // The share-referral button is changed only for Facebook logins; for any other login type
        // it is left as it was.
        if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
        {
            bool isShowShareReferral = jsonData["isshow_share_referral"].AsBool;

            if (isShowShareReferral)
            {
                // When sharing is allowed but the main menu is not active, nothing is shown, so
                // the button stays in its previous state.
                if (UIManager.instance.mainMenuCanvasParent.activeSelf)
                {
                    string shareReferralDescription = jsonData["share_referral_desc"];
                    UIManager.instance.facebookShareLinkAndEarnPanelDescriptionTextRef.text = shareReferralDescription;
                    UIManager.instance.facebookShareLinkAndEarnButtonInMainMenuRef.SetActive(true);
                    MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(true);
                }
            }
            else
            {
                UIManager.instance.facebookShareLinkAndEarnButtonInMainMenuRef.SetActive(false);
                MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(false);
            }
        }
    }

    /// <summary>
    /// Shows the daily bonus button and starts its animation whenever the server reports a bonus;
    /// the payload is only logged.
    /// </summary>
    public void ResponseDailyBonusFounded(Socket socket, Packet packet, params object[] args)
    {
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ResponseDailyBonusFounded String = " + jsonData.ToString());

        UIManager.instance.dailyBonusButtonOnMainMenu.SetActive(true);
        MainMenuCanvas.instance.DoDailyBonusButtonAnimation(true);
    }

    /// <summary>
    /// Sends only the user id; the result arrives in ResponseOfDailyBonusClaim.
    /// </summary>
    public void RequestClaimDailyBonus()
    {
        Debug.Log("Into RequestClaimDailyBonus");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("user_id", USER_ID);

        // Without a socket manager the claim is not sent and no response will follow.
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_dailybonus_claim", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// On success, shows the granted amounts and stores the server's new balances; on failure,
    /// resets the claimed flag and shows the server message in a dialog.
    /// </summary>
    public void ResponseOfDailyBonusClaim(Socket socket, Packet packet, params object[] args)
    {
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ResponseReferralBonus String = " + jsonData.ToString());

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"];

        if (status)
        {
            string dailyBonusCoinAmount = jsonData["daily_bonus_coin"];
            string dailyBonusDiamondAmount = jsonData["daily_bonus_diamond"];

            string updatedUserCoin = jsonData["user_coin"];
            string updatedUserDiamond = jsonData["user_diamond"];

            MainMenuCanvas.instance.SetCoinAndDiamondAmountOnDailyBonusPanel(dailyBonusCoinAmount, dailyBonusDiamondAmount);

            // Balances are kept as the strings the server sent and are not added to the old
            // values, so the server figure replaces the local one.
            myData.userCoin = updatedUserCoin;
            myData.userDiamonds = updatedUserDiamond;

            Debug.Log("UPDATED COIN = " + myData.userCoin);
            Debug.Log("UPDATED DIAMOND = " + myData.userDiamonds);

            UIManager.instance.dailyBonusButtonOnMainMenu.SetActive(false);
            MainMenuCanvas.instance.DoDailyBonusButtonAnimation(false);
        }
        else
        {
            // Setting the flag back to false lets the claim state revert after a rejected claim.
            MainMenuCanvas.isDailyBonusClaimed = false;

            Debug.Log("Message = " + message);
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }
    }

    /// <summary>
    /// Sends the entered referral code with the user id; ResponseReferralBonus handles the answer.
    /// </summary>
    public void RequestForSubmitReferralCode(string referralCode)
    {
        Debug.Log("Into RequestForSubmitReferralCode");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("user_id", USER_ID);
        parentJsonObject.Add("referral_code", referralCode);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_referral", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// Hides the loading animation and closes all panels before showing either the referral bonus
    /// panel or the error message.
    /// </summary>
    public void ResponseReferralBonus(Socket socket, Packet packet, params object[] args)
    {
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ResponseReferralBonus String = " + jsonData.ToString());

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"];

        UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
        UIManager.instance.CloseAllActivePanels();

        if (status)
        {
            bool isReferralCodeApplied;
            string equationString = string.Empty;

            // ref_type 1 shows how the total was built; for example a base amount of 100 and a new
            // referral count of 3 give the equation "100 X 3".
            if (jsonData["ref_type"].AsInt == 1)
            {
                isReferralCodeApplied = true;

                string newReferralCount = jsonData["new_referral_count"];
                string receiverReferralBaseAmount = jsonData["receiver_referral_baseamount"];

                equationString = receiverReferralBaseAmount + " X " + newReferralCount;
            }
            else
            {
                isReferralCodeApplied = false;
                equationString = string.Empty;

                // For any other ref_type the code-entry button on the refer-and-earn panel is
                // disabled and the equation stays empty.
                MainMenuCanvas.instance.EnableDisableEnterRoomCodeButtonOnReferAndEarnPanel(false);
            }

            // The total amount is passed to the panel as received, and the user's coin balance is
            // replaced with the server's user_coin value.
            string receiverAmountFromTheReferralCode = jsonData["receiver_referral_totalamount"];

            string updatedUserCoin = jsonData["user_coin"];
            myData.userCoin = updatedUserCoin;

            MainMenuCanvas.instance.SetReferralBonusPanel(receiverAmountFromTheReferralCode, isReferralCodeApplied, equationString);
            UIManager.instance.OpenPanel(UIManager.instance.referralBonusPanelParent);
        }
        else
        {
            Debug.Log("Message = " + message);
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }
    }

    /// <summary>
    /// Sends the user id and name to ask for the share-link reward; no handler for its answer
    /// appears here.
    /// </summary>
    public void RequestForShareLinkReward()
    {
        Debug.Log("RequestForShareLinkRefer Function Called");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("user_id", USER_ID);
        parentJsonObject.Add("user_name", myData.userName);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_share_refer", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// Reports the given screen status flag to the server with the user id.
    /// </summary>
    public void RequestCurrentScreenStatus(int currentStatus)
    {
        Debug.Log("RequestCurrentScreenStatus");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("user_id", USER_ID);
        parentJsonObject.Add("current_status_flag", currentStatus);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_current_screenstatus", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// Asks the server for a seat using the chosen player count, stake, token colour index and game
    /// mode as an int; the stake is the value last set in selectedRoomAmount.
    /// </summary>
    public void RequestForGameJoin()
    {
        Debug.Log("RequestForGameJoin");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("user_id", USER_ID);
        parentJsonObject.Add("room_size", BoardManager.playerSize);
        parentJsonObject.Add("room_coin", MainMenuCanvas.selectedRoomAmount);
        parentJsonObject.Add("user_token_color", BoardManager.boardSpriteIndex);
        parentJsonObject.Add("game_mode", (int)onlineGamePlayMode);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_join", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// When the join is accepted, this switches from the main menu to the board, seats the local
    /// player in slot 0, starts waiting animations on the other seats, and then seats those already
    /// in the room.
    /// </summary>
    public void ResponseMatchMaking(Socket socket, Packet packet, params object[] args)
    {
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ResponseMatchMaking String = " + jsonData.ToString());

        bool status = jsonData["status"].AsBool;
        string message = jsonData["message"];

        UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
        UIManager.instance.CloseAllActivePanels();

        if (status)
        {
            UIManager.instance.waitingForPlayerPanel.SetActive(true);
            UIManager.instance.waitingForPlayerPanel.transform.Find("Text_WaitingForPlayer").GetComponent<Text>().text = "Waiting For Player";

            // This flag is set on every accepted join, not only when playing with a friend.
            isPlayWithOnlineFriend = true;
            UIManager.instance.mainMenuCanvasParent.SetActive(false);

            MainMenuCanvas.instance.DoInviteButtonPlusIconAnimation(false);

            // Menu button animations are stopped only for buttons that are currently shown.
            if (UIManager.instance.dailyBonusButtonOnMainMenu.activeSelf)
            {
                MainMenuCanvas.instance.DoDailyBonusButtonAnimation(false);
            }

            if (UIManager.instance.facebookShareLinkAndEarnButtonInMainMenuRef.activeSelf)
            {
                MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(false);
            }

            UIManager.instance.gamePlayParent.SetActive(true);

            // The first-rank flag is cleared and the board is reset before any player is placed on
            // it.
            isUserIsWinAtFirstRank = false;
            boardManager.SetBoard();

            // Seat 0 is always the local player, so the first turn reference and the name label
            // come from the local profile.
            GamePlayManager.currentPlayerTurn = GamePlayManager.instance.allPlayers[0];
            GamePlayManager.instance.allPlayers[0].GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = myData.userName;
            GamePlayManager.instance.allPlayers[0].GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").gameObject.SetActive(true);

            // Every opponent seat from 1 to playerSize-1 starts the match-making animation; in a
            // 4-player room seats 1, 2 and 3 animate.
            for (int i = 1; i < BoardManager.playerSize; i++)
            {
                PlayerManager playerManager = GamePlayManager.instance.playerOnBoard[i].GetComponent<PlayerManager>();
                GamePlayManager.instance.StartDoMatchMakingAnimationCoroutine(playerManager);
            }

            // Room data is applied after the animations start so that ResponseCurrentRoomData can
            // stop them for players already in the room.
            ResponseCurrentRoomData(jsonData["current_room_data"]);
        }
        else
        {
            Debug.Log("Message = " + message);
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue(message);
        }
    }

    /// <summary>
    /// Stores the room id and size, also saving the id in PlayerPrefs, rebuilds the player list
    /// from userdata, and finds the local player's peer index to set up the seat mapping.
    /// </summary>
    public void ResponseCurrentRoomData(JSONNode jsonData)
    {
        Debug.Log("ResponseCurrentRoomData String = " + jsonData.ToString());

        ROOM_ID = jsonData["_id"];
        PlayerPrefs.SetString(PREFS_ROOM_ID, ROOM_ID);
        ROOM_SIZE = jsonData["room_size"].AsInt;

        // The list is replaced, not appended to, so data from an earlier room is discarded.
        roomPlayers = new List<RoomPlayers>();

        for (int i = 0; i < jsonData["userdata"].Count; i++)
        {
            string userID = jsonData["userdata"][i]["user_id"].Value;
            // Names arrive percent-encoded and are decoded with Uri.UnescapeDataString before
            // being stored.
            string userName = Uri.UnescapeDataString(jsonData["userdata"][i]["user_name"].Value);
            string userLevel = jsonData["userdata"][i]["user_level"].Value;
            string userCoin = jsonData["userdata"][i]["user_coin"].Value;
            string totalGamePlay = jsonData["userdata"][i]["total_gameplay"].Value;
            string winGame = jsonData["userdata"][i]["win_game"].Value;
            string win2PlayGame = jsonData["userdata"][i]["win_2play_game"].Value;
            string win4PlayGame = jsonData["userdata"][i]["win_4play_game"].Value;
            string loginType = jsonData["userdata"][i]["login_type"].Value;
            string appVersion = jsonData["userdata"][i]["app_version"].Value;

            int playerStatus = jsonData["userdata"][i]["player_status"].AsInt;
            int userDpId = jsonData["userdata"][i]["user_dp_id"].AsInt;
            bool isAnytokenKilled = jsonData["userdata"][i]["is_anytoken_killed"].AsBool;

            /* This foreach loop is just for the re-joining game case */
            bool isContinueForAddingRoomPlayerInTheList = true;
            // A user id already in the list is not added again, so duplicates in userdata produce
            // one entry.
            for (int j = 0; j < roomPlayers.Count; j++)
            {
                if (roomPlayers[j].userID == userID)
                {
                    isContinueForAddingRoomPlayerInTheList = false;
                    break;
                }
            }

            if (isContinueForAddingRoomPlayerInTheList)
            {
                roomPlayers.Add(new RoomPlayers(userID, userName, userCoin, totalGamePlay, winGame, win2PlayGame, win4PlayGame, userLevel, loginType, appVersion, playerStatus, userDpId, isAnytokenKilled));
            }

            // PEER_ID is the index in userdata, not in roomPlayers, and it is passed with the room
            // size to build the mapping used by GetPlayerId.
            if (userID == USER_ID)
            {
                PEER_ID = i;
                GamePlayManager.instance.SetMappingArray(PEER_ID, ROOM_SIZE);

                Debug.Log("YOUR PEER ID = " + PEER_ID);
            }
        }

        // For example, with the local player at index 1 of two entries, index 0 stops its waiting
        // animation and the sound, and both players are placed on the board, while remaining seats
        // keep animating.
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            if (PEER_ID != i)
            {
                SoundManager.instance.StopSound(); // It is important to stop the matchMaking sound 

                PlayerManager playerManager = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(i)).GetComponent<PlayerManager>();
                GamePlayManager.instance.StopDoMatchMakingAnimationCoroutine(playerManager);
            }

            boardManager.PutPlayerOnToTheBoard(i);
        }
    }

    /// <summary>
    /// Adds each newly joined user who is not yet in roomPlayers, stops the waiting animation on
    /// that user's seat, places the player on the board and plays the match sound.
    /// </summary>
    void SetNewUserInRoom(Socket socket, Packet packet, params object[] args)
    {
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("SetNewUserInRoom " + jsonData.ToString());

        for (int i = 0; i < jsonData.Count; i++)
        {
            string userID = jsonData[i]["user_id"].Value;
            string userName = Uri.UnescapeDataString(jsonData[i]["user_name"].Value);
            string userLevel = jsonData[i]["user_level"].Value;
            string userCoin = jsonData[i]["user_coin"].Value;
            string totalGamePlay = jsonData[i]["total_gameplay"].Value;
            string winGame = jsonData[i]["win_game"].Value;
            string win2PlayGame = jsonData[i]["win_2play_game"].Value;
            string win4PlayGame = jsonData[i]["win_4play_game"].Value;
            string loginType = jsonData[i]["login_type"].Value;
            string appVersion = jsonData[i]["app_version"].Value;

            int playerStatus = jsonData[i]["player_status"].AsInt;
            int userDpId = jsonData[i]["user_dp_id"].AsInt;
            bool isAnytokenKilled = jsonData[i]["is_anytoken_killed"].AsBool;

            /* This foreach loop is just for the re-joining game case */
            bool isContinueForAddingRoomPlayerInTheList = true;
            for (int j = 0; j < roomPlayers.Count; j++)
            {
                if (roomPlayers[j].userID == userID)
                {
                    isContinueForAddingRoomPlayerInTheList = false;
                    break;
                }
            }

            if (isContinueForAddingRoomPlayerInTheList)
            {
                roomPlayers.Add(new RoomPlayers(userID, userName, userCoin, totalGamePlay, winGame, win2PlayGame, win4PlayGame, userLevel, loginType, appVersion, playerStatus, userDpId, isAnytokenKilled));

                // The new player's peer index is taken as the last list position; for example,
                // with two players present a third arrival gets index 2, which GetPlayerId maps to
                // a board seat.
                PlayerManager playerManager = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(roomPlayers.Count - 1)).GetComponent<PlayerManager>();
                GamePlayManager.instance.StopDoMatchMakingAnimationCoroutine(playerManager);

                SoundManager.instance.StopSound(); // It is important to stop the matchMaking sound 

                boardManager.PutPlayerOnToTheBoard(roomPlayers.Count - 1);
                // The match-making sound is stopped first so the match sound does not play over
                // it.
                SoundManager.instance.PlaySound(SoundManager.instance.matchDone);
            }
        }
    }

    /// <summary>
    /// Marks the match as running, locks the back button, starts the post-start wait, and deducts
    /// the stake from every room player's balance and from the local balance.
    /// </summary>
    void GameStart(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("GameStart Called");

        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];

        Debug.Log("CurrentTurn DATA " + jsonData.ToString());

        isOnlineGamePlayOnGoing = true;
        // Setting this flag tells CurrentTurn that the start work has been done so it does not
        // repeat it.
        isGameStartMethodAlreadyCalledFromTheServerSide = true;

        isEnableOrDisableBackButtonForTheUser = false;

        // An open confirmation panel is closed only if no progress panel is also showing.
        if (UIManager.instance.confirmationPanel.activeSelf && !UIManager.instance.progressPanel.activeSelf)
        {
            UIManager.instance.CloseCurrentActivePanel();
        }
        GamePlayManager.instance.backButtonOnUpperPanelInGamePlay.interactable = false;

        // The coroutine handle is kept on GamePlayManager so it can be referred to later; the
        // argument true marks the call as coming from GameStart.
        GamePlayManager.instance.myGameStartWaitingCoroutine = StartCoroutine(GamePlayManager.instance.DoWaitForSecondsAfterGameStartCall(true));

        /* Mandatory */
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            // Balances are stored as strings, so each is parsed as a 64-bit integer, reduced and
            // written back; for example "5000" with a stake of 500 becomes "4500", and a
            // non-numeric string would make Convert.ToInt64 throw.
            long decreasedCoins = System.Convert.ToInt64(roomPlayers[i].userCoin);
            decreasedCoins -= MainMenuCanvas.selectedRoomAmount;

            roomPlayers[i].userCoin = decreasedCoins.ToString();

            boardManager.SetInteractableOfGiftAndProfileButtonOfPlayers(i);
        }

        /* Mandatory */
        long decreasedCoin = System.Convert.ToInt64(myData.userCoin);
        // The local balance is reduced separately from the room list entries, by the same stake.
        decreasedCoin -= MainMenuCanvas.selectedRoomAmount;
        myData.userCoin = decreasedCoin.ToString();
    }

    /// <summary>
    /// Fills the room info panel and booster settings: entry amount, mode name and rules button,
    /// prize per rank, gift coin amount, boosts allowed per game and the diamond price of each
    /// booster type.
    /// </summary>
    void ResponseOfRoomCoinInfo(Socket socket, Packet packet, params object[] args) {
        Debug.Log("ResponseOfRoomCoinInfo Called");

        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ResponseOfRoomCoinInfo DATA " + jsonData.ToString());

        // The server's entry coin replaces the selected stake, so later coin deductions in
        // GameStart or CurrentTurn use this value.
        MainMenuCanvas.selectedRoomAmount = jsonData["room_entry_coin"].AsInt;
        UIManager.instance.roomInfoPanel.transform.Find("Panel_RoomInfo/Text_EntryAmount").GetComponent<Text>().text = "Entry : " + UIManager.instance.PutCommaIntoString(MainMenuCanvas.selectedRoomAmount.ToString());

        UIManager.instance.roomInfoPanel.transform.Find("Panel_RoomInfo/Text_GamePlayMode").GetComponent<Text>().text = "Mode : " + UIManager.instance.GetOnlineGamePlayName((int)onlineGamePlayMode);

        Button roomInfoButtonRef = UIManager.instance.roomInfoPanel.transform.Find("Panel_RoomInfo/Text_GamePlayMode/Button_GamePlayModeInfo").GetComponent<Button>();
        // Listeners are removed first so repeated calls leave a single rules handler on the button
        // instead of stacking them.
        roomInfoButtonRef.onClick.RemoveAllListeners();
        if (onlineGamePlayMode == OnlineGamePlayMode.CLASSIC_MODE)
        {
            roomInfoButtonRef.onClick.AddListener(() => {
                UIManager.instance.OpenPanel(UIManager.instance.classicGamePlayModeRulesInfoPanelParent);
            });
        }
        else if (onlineGamePlayMode == OnlineGamePlayMode.QUICK_MODE)
        {
            roomInfoButtonRef.onClick.AddListener(() => {
                UIManager.instance.OpenPanel(UIManager.instance.quickGamePlayModeRulesInfoPanelParent);
            });
        }

        // Each list position is passed as its rank index with its prize, so the first value fills
        // the first row of the panel.
        for (int i = 0; i < jsonData["winnner_coin_info"].Count; i++)
        {
            int winnerCoin = jsonData["winnner_coin_info"][i].AsInt;
            GamePlayManager.instance.SetRoomInfoDataToRoomInfoPanel(i, winnerCoin);
        }

        UIManager.instance.gamePlayParent.transform.Find("Canvas_GamePlay/Panel_UpperPanel/Button_RoomInfo").gameObject.SetActive(true);

        string giftCoinAmount = jsonData["gift_coin_amount"];
        GiftManager.instance.SetGiftCoinAmount(giftCoinAmount);

        // The per-game limit is always updated, but the remaining counter is reset to it only when
        // the user is not coming back from the same room, so a returning user keeps the boosts
        // already used.
        BoostDiceManager.totalPowerUpDiceAllowToBoostPerGame = jsonData["booster_pergame"].AsInt;

        bool isStillUserisInTheSameRoom = jsonData["isfrom_previousroom"].AsBool;
        if (!isStillUserisInTheSameRoom) // If user has left game room and then joined the again that time
        {
            BoostDiceManager.remainPowerUpDicesCounter = BoostDiceManager.totalPowerUpDiceAllowToBoostPerGame;
            BoostDiceManager.instance.remainPowerUpDicesCounterTextRef.text = BoostDiceManager.remainPowerUpDicesCounter + " Left";
        }

        BoostDiceManager.instance.perGameBoostInfoTextRefOfBoostDiceInfoPanel.text = "You can use boost dice only " + BoostDiceManager.totalPowerUpDiceAllowToBoostPerGame + " times in one game";

        // Booster ids 0 to 4 each update one price label; an id outside that range changes no
        // label but is still written into powerUpDiceValueArray.
        for (int i = 0; i < jsonData["booster_list"].Count; i++)
        {
            if (jsonData["booster_list"][i]["booster_id"].AsInt == 0)
            {
                UIManager.instance.powerUpDicePanelParent.transform.Find("Panel_SelectPowerUpDices/Button_OddDices/Text_DiamondAmount").GetComponent<Text>().text = jsonData["booster_list"][i]["booster_val"];
            }
            else if (jsonData["booster_list"][i]["booster_id"].AsInt == 1)
            {
                UIManager.instance.powerUpDicePanelParent.transform.Find("Panel_SelectPowerUpDices/Button_EvenDices/Text_DiamondAmount").GetComponent<Text>().text = jsonData["booster_list"][i]["booster_val"];
            }
            else if (jsonData["booster_list"][i]["booster_id"].AsInt == 2)
            {
                UIManager.instance.powerUpDicePanelParent.transform.Find("Panel_SelectPowerUpDices/Button_LowDices/Text_DiamondAmount").GetComponent<Text>().text = jsonData["booster_list"][i]["booster_val"];
            }
            else if (jsonData["booster_list"][i]["booster_id"].AsInt == 3)
            {
                UIManager.instance.powerUpDicePanelParent.transform.Find("Panel_SelectPowerUpDices/Button_MediumDices/Text_DiamondAmount").GetComponent<Text>().text = jsonData["booster_list"][i]["booster_val"];
            }
            else if (jsonData["booster_list"][i]["booster_id"].AsInt == 4)
            {
                UIManager.instance.powerUpDicePanelParent.transform.Find("Panel_SelectPowerUpDices/Button_HighDices/Text_DiamondAmount").GetComponent<Text>().text = jsonData["booster_list"][i]["booster_val"];
            }

            // The price is stored at the index given by booster_id, so the array must be at least
            // as long as the largest id sent.
            BoostDiceManager.powerUpDiceValueArray[jsonData["booster_list"][i]["booster_id"].AsInt] = jsonData["booster_list"][i]["booster_val"].AsInt;
            Debug.Log("PowerUpDiceValueArray = " + BoostDiceManager.powerUpDiceValueArray[jsonData["booster_list"][i]["booster_id"].AsInt]);
        }
    }

    /// <summary>
    /// Records whose turn it is, runs the game-start work if GameStart has not run yet, applies any
    /// auto-move change for the local player, and then hands the turn to GamePlayManager.
    /// </summary>
    void CurrentTurn(Socket socket, Packet packet, params object[] args)
    {
        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("CurrentTurn DATA " + jsonData.ToString());

        CURRENT_TURN_PEERID = jsonData["current_turn_peer_id"].AsInt;
        Debug.Log("CURRENT_TURN_PEERID in CurrentTurn Method == " + CURRENT_TURN_PEERID);

        // If the turn arrives before GameStart, the stake is deducted here and the flag is set, so
        // the deduction runs once through this path; false tells the wait coroutine it was started
        // from here.
        if (!isGameStartMethodAlreadyCalledFromTheServerSide)
        {
            Debug.Log("======> isGameStartMethodAlreadyCalledFromTheServerSide is false");

            isOnlineGamePlayOnGoing = true;

            GamePlayManager.instance.myGameStartWaitingCoroutine = StartCoroutine(GamePlayManager.instance.DoWaitForSecondsAfterGameStartCall(false));

            /* Mandatory */
            for (int i = 0; i < roomPlayers.Count; i++)
            {
                long decreasedCoins = System.Convert.ToInt64(roomPlayers[i].userCoin);
                decreasedCoins -= MainMenuCanvas.selectedRoomAmount;

                roomPlayers[i].userCoin = decreasedCoins.ToString();

                boardManager.SetInteractableOfGiftAndProfileButtonOfPlayers(i);
            }

            /* Mandatory */
            long decreasedCoin = System.Convert.ToInt64(myData.userCoin);
            decreasedCoin -= MainMenuCanvas.selectedRoomAmount;
            myData.userCoin = decreasedCoin.ToString();

            isGameStartMethodAlreadyCalledFromTheServerSide = true;
        }

        JSONNode changeAutoMoveJsonData = jsonData["response_change_automove"];
        Debug.Log("CurrentTurn ResponseChangeAutoMove = " + changeAutoMoveJsonData.ToString());

        // The status node is converted to a bool by SimpleJSON, and auto-move changes are applied
        // only when the peer id is the local player's.
        if (changeAutoMoveJsonData["status"])
        {
            bool isAutoMove = changeAutoMoveJsonData["is_automove"].AsBool;
            int peerId = changeAutoMoveJsonData["peer_id"].AsInt;

            if (peerId == PEER_ID)
            {
                Debug.Log("IsAutoMove = " + isAutoMove);

                if (isAutoMove)
                {
                    GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.AUTO_PLAYING;
                    GamePlayManager.instance.StopMovableTokenAnimation();

                    // In auto mode the collider on seat 0's dice handler is disabled so the local
                    // player cannot roll by tapping while the server plays.
                    GamePlayManager.instance.GetPlayer(0).transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;

                    GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(true);
                    GamePlayManager.instance.DoAutoMoveButtonClickProgressBarAnimation(false);
                }
                else
                {
                    GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.PLAYING;

                    GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);
                    GamePlayManager.instance.DoAutoMoveButtonClickProgressBarAnimation(false);
                }
            }
        }

        // The turn change runs last, after any status update above, so it sees the current auto or
        // manual state.
        GamePlayManager.instance.ReceiveCurrentTurnAndChangeTheTurn(CURRENT_TURN_PEERID);
    }

    /// <summary>
    /// Sends the rolled value with the room id and local peer id; other clients receive it through
    /// ReceiveDice.
    /// </summary>
    public void SendDice(int diceValue)
    {
        Debug.Log("Into SendDice.");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("room_id", ROOM_ID);
        parentJsonObject.Add("peer_id", PEER_ID);
        parentJsonObject.Add("dice_value", diceValue);

        Debug.Log("Room Id = " + ROOM_ID);
        Debug.Log("Peer Id = " + PEER_ID);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_dice", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// Animates a roll reported by the server for the given peer.
    /// </summary>
    void ReceiveDice(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ReceiveDice");

        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ReceiveDice DATA " + jsonData.ToString());

        bool isAutoSend = jsonData["is_auto_send"].AsBool;

        // Rolls from the local peer are skipped unless the server marks them as auto-sent, so a
        // local manual roll is not animated twice while server-made rolls for the local player
        // still show.
        if (PEER_ID != jsonData["peer_id"].AsInt || isAutoSend)
        {
            GamePlayManager.instance.ReceiveDiceDataAndDoAnimation(jsonData["dice_value"].AsInt, jsonData["peer_id"].AsInt);
        }
    }

    /// <summary>
    /// Sends which token moved and the position index it should reach, together with the room and
    /// peer ids.
    /// </summary>
    public void SendMove(int tokenId, int tokenToReachPositionIndex)
    {
        Debug.Log("Into SendMove.");

        JSONObject parentJsonObject = new JSONObject();

        parentJsonObject.Add("peer_id", PEER_ID);
        parentJsonObject.Add("room_id", ROOM_ID);
        parentJsonObject.Add("token_id", tokenId);
        parentJsonObject.Add("token_local_position", tokenToReachPositionIndex);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_token_move", parentJsonObject.ToString());
        }
    }

    /// <summary>
    /// Applies a token move reported by the server, using the same rule as ReceiveDice: moves from
    /// other peers, or auto-sent moves from the local peer.
    /// </summary>
    void ReceiveMove(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ReceiveMove");

        JSONNode rootJsonNode = JSON.Parse(packet.ToString());
        JSONNode jsonData = rootJsonNode[1];
        Debug.Log("ReceiveMove DATA " + jsonData.ToString());

        int peerID = jsonData["peer_id"].AsInt;
        int tokenID = jsonData["token_id"].AsInt;
        int tokenLocalPosition = jsonData["token_local_position"].AsInt;
        int diceValue = jsonData["dice_value"].AsInt;

        bool isAutoSend = jsonData["is_auto_send"].AsBool;
        if (PEER_ID != peerID || isAutoSend)
        {
            // For an auto-sent move of the local player's own token, the highlight of tokens that
            // could be moved is stopped before the server's move is played.
            if (PEER_ID == peerID && isAutoSend)
            {
                GamePlayManager.instance.StopMovableTokenAnimation();
            }

            GamePlayManager.instance.ReceiveTokenMoveDataAndMakeMove(peerID, tokenID, tokenLocalPosition, diceValue, isAutoSend);
        }
    }
}
