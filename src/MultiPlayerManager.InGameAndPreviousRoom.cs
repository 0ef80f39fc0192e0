/*
 * Sends and receives the Socket.IO events for in-game actions (stopping a player, toggling
 * auto-move, chat text and emoji, boost dice, gifts) and for recovering a previous room. Each
 * Request method builds a JSONObject from the room, peer and user ids and emits a named event, but
 * only while socketManagerRef is non-null; otherwise nothing is sent. Each Response handler parses
 * the packet and reads element 1, the event payload that follows the event name. It then updates
 * GamePlayManager, ChatManager, GiftManager, BoostDiceManager or UIManager. The handlers share the
 * static ROOM_ID, PEER_ID, USER_ID and CURRENT_TURN_PEERID values and the PlayerPrefs keys.
 */
using Facebook.Unity;
using System;
using BestHTTP.SocketIO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;

public partial class MultiPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Only emits the stop request and changes no local state; the local effects happen when the
    /// server answers through ResponseStopUserAction.
    /// </summary>
    public void RequestStopUserAction()
    {
        Debug.Log("RequestStopUserAction");

        JSONObject dataobject = new JSONObject();
        dataobject.Add("room_id", ROOM_ID);
        dataobject.Add("peer_id", PEER_ID);
        dataobject.Add("user_id", USER_ID);
        Debug.Log("Room Id = " + (ROOM_ID));
        Debug.Log("User Id = " + (USER_ID));
        if(socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_stop_user_action", dataobject.ToString());
        }
    }

    public void ResponseStopUserAction(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseStopUserAction");
        JSONNode data = JSON.Parse(packet.ToString());
        // In a Socket.IO event packet the parsed array holds the event name at index 0 and its
        // data at index 1.
        JSONNode json = data[1];
        Debug.Log("ResponseStopUserAction DATA " + json.ToString());

        // Seat 0 is the local player here, matching GetPlayer(0) below, so this stops the local
        // player's turn timer.
        TimerManager.instance.DoTimerAnimation(0, 1.0f, 0.0f, false);

        // Moving the local status to AUTO_PLAYING hands the turn over to server-driven moves.
        GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.AUTO_PLAYING;

        // Disabling the dice collider blocks any further taps on the local dice once the user is
        // stopped.
        GamePlayManager.instance.GetPlayer(0).transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;
        // The alpha of 0.5 shows the dice at half opacity to mark it as inactive.
        GamePlayManager.instance.GetPlayer(0).transform.Find("DiceHandller").GetComponent<DiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255.0f, 255.0f, 255.0f, 0.5f);

        GamePlayManager.instance.StopMovableTokenAnimation();

        // A power-up dice chosen before the stop is cleared so it is not carried into auto play.
        // The button sprite goes back to the boost sprite, the name text is blanked, and the array
        // index returns to -1 to mean no selection.
        if (BoostDiceManager.lastSelectedPowerUpDice != null)
        {
            BoostDiceManager.lastSelectedPowerUpDice.transform.Find("Image_DiceOnSprite").gameObject.SetActive(false);
            BoostDiceManager.instance.powerUpDiceButton.GetComponent<Image>().sprite = BoostDiceManager.instance.boostSpriteForPowerUpDice;
            BoostDiceManager.instance.powerUpDiceNameTextRef.text = string.Empty;
            BoostDiceManager.lastSelectedPowerUpDice = null;
            BoostDiceManager.isPowerUpDiceSelected = false;
            BoostDiceManager.indexNumberOfArrayToChoosePowerUpsArray = -1;
        }

        GamePlayManager.instance.DoTurnIndicatorAnimation(false);
    }

    /// <summary>
    /// Always asks the server to turn auto-move off (is_automove false). The progress bar shown
    /// below keeps running until ResponseChangeStatusOfAutoMove stops it.
    /// </summary>
    public void RequestChangeStatusOfAutoMove()
    {
        Debug.Log("RequestChangeStatusOfAutoMove");

        JSONObject dataobject = new JSONObject();
        dataobject.Add("room_id", ROOM_ID);
        dataobject.Add("peer_id", PEER_ID);
        dataobject.Add("user_id", USER_ID);
        dataobject.Add("is_automove", false);
        Debug.Log("Room Id = " + (ROOM_ID));
        Debug.Log("User Id = " + (USER_ID));
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_change_automove", dataobject.ToString());
        }

        GamePlayManager.instance.DoAutoMoveButtonClickProgressBarAnimation(true);
    }

    /// <summary>
    /// The server's is_automove value decides the branch. True sets the status to AUTO_PLAYING and
    /// disables the dice of the seat mapped from peer_id. False returns to PLAYING and stops the
    /// progress bar started by RequestChangeStatusOfAutoMove. myCurrentStatus is set in both cases,
    /// whichever peer_id arrives.
    /// </summary>
    public void ResponseChangeStatusOfAutoMove(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseChangeStatusOfAutoMove");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ResponseChangeStatusOfAutoMove DATA " + json.ToString());

        bool isautomove = json["is_automove"].AsBool;
        int peerId = json["peer_id"].AsInt;

        if (isautomove)
        {
            GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.AUTO_PLAYING;

            // GetPlayerId converts the server peer id into the local seat index that GetPlayer
            // expects.
            GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;

            GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(true);

            GamePlayManager.instance.StopMovableTokenAnimation();
        }
        else
        {
            GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.PLAYING;

            GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);

            GamePlayManager.instance.DoAutoMoveButtonClickProgressBarAnimation(false);
        }
    }

    public void SendChatMessageToTheServer(string messageString)
    {
        Debug.Log("SendChatMessageToTheServer");

        JSONObject dataobject = new JSONObject();
        dataobject.Add("room_id", ROOM_ID);
        dataobject.Add("peer_id", PEER_ID);
        // Percent-encoding keeps spaces, quotes and non-ASCII text intact inside the JSON; for
        // example "hi there" is sent as "hi%20there". ReceiveChatMessage reverses it with
        // UnescapeDataString.
        dataobject.Add("chat_message", Uri.EscapeDataString(messageString));
        Debug.Log("Room Id = " + (ROOM_ID));
        Debug.Log("User Id = " + (USER_ID));
        Debug.Log("MessageString = " + (messageString));
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_chat", dataobject.ToString());
        }
    }

    public void ReceiveChatMessage(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ReceiveChatMessage");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ReceiveChatMessage DATA " + json.ToString());
        int peerId = json["peer_id"].AsInt;
        string messageString = Uri.UnescapeDataString(json["chat_message"]);
        // The sender's seat is looked up to read its block flag, so the peer_id must map to a
        // seated player.
        bool isBlock = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>().isUserBlock;

        // A message is shown only when the chat preference equals 1 and the sender is not blocked;
        // otherwise it is dropped without notice. PlayerPrefs.GetInt returns 0 for a missing key,
        // so chat stays off until the preference is saved as 1.
        if (PlayerPrefs.GetInt(ChatManager.PREFS_CHATENABLESTATUS) == 1 && isBlock == false)
        {
            ChatManager.instance.DisplayReceivedChatMessage(peerId, messageString);
        }
    }

    public void SendChatEmojiToTheServer(int emojiId)
    {
        Debug.Log("SendChatEmojiToTheServer");

        JSONObject dataobject = new JSONObject();
        dataobject.Add("room_id", ROOM_ID);
        dataobject.Add("peer_id", PEER_ID);
        // Only the numeric emoji id is sent; the receiver's ChatManager turns it back into an
        // image.
        dataobject.Add("emoji_id", emojiId);
        Debug.Log("Room Id = " + (ROOM_ID));
        Debug.Log("User Id = " + (USER_ID));
        Debug.Log("emojiId = " + (emojiId));
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_emoji", dataobject.ToString());
        }
    }

    public void ReceiveChatEmoji(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ReceiveChatEmoji");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ReceiveChatEmoji DATA " + json.ToString());
        int peerId = json["peer_id"].AsInt;
        int emojiId = json["emoji_id"].AsInt;
        // Uses the same block and chat-preference filter as text messages.
        bool isBlock = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>().isUserBlock;

        if (PlayerPrefs.GetInt(ChatManager.PREFS_CHATENABLESTATUS) == 1 && isBlock == false)
        {
            ChatManager.instance.DisplayReceivedChatEmoji(peerId, emojiId);
        }
    }

    /// <summary>
    /// Unlike the other requests, the room id and user id come from PlayerPrefs rather than the
    /// static fields. The per-game boost limit from BoostDiceManager is sent along with the chosen
    /// booster and its diamond cost.
    /// </summary>
    public void RequestBoostDices(int boostedDiceId, int boostedDiceDiamondsValue)
    {
        Debug.Log("RequestBoostDices = boostedDiceId = " + boostedDiceId + " & boostedDiceDiamondsValue = " + boostedDiceDiamondsValue);

        JSONObject dataobject = new JSONObject();
        dataobject.Add("room_id", PlayerPrefs.GetString(PREFS_ROOM_ID));
        dataobject.Add("user_id", PlayerPrefs.GetString(PREFS_USERID));
        dataobject.Add("peer_id", PEER_ID);
        dataobject.Add("booster_id", boostedDiceId);
        dataobject.Add("booster_val", boostedDiceDiamondsValue);
        dataobject.Add("booster_pergame", BoostDiceManager.totalPowerUpDiceAllowToBoostPerGame);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_booster_dice", dataobject.ToString());
        }
    }

    public void ResponseBoostDices(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseBoostDices");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ResponseBoostDices DATA " + json.ToString());

        // Only a true status changes anything. The server's user_diamond string then replaces the
        // cached diamonds and the upper-panel label, so the client never computes the new balance
        // itself.
        bool isSuccess = json["status"].AsBool;
        string message = json["message"];

        if (isSuccess == true)
        {
            string userDiamond = json["user_diamond"];
            myData.userDiamonds = userDiamond;
            UIManager.instance.gamePlayParent.transform.Find("Canvas_GamePlay/Panel_UpperPanel/Image_DiamondBackPanel/Text_UserDiamonds").GetComponent<Text>().text = myData.userDiamonds;
        }
    }

    /// <summary>
    /// Coin balances are not changed here; the server reports new totals through
    /// ResponseGiftUpdateCoin and broadcasts the gift through ResponseReceiveGift.
    /// </summary>
    public void RequestSendGift(int receiverPeerId, int contentParentIndex, int contentGiftIndex, int giftCoinAmount)
    {
        Debug.Log("RequestSendGift == receiverPeerId = " + receiverPeerId + " & contentParentIndex = " + contentParentIndex + " & contentGiftIndex = " + contentGiftIndex);

        JSONObject dataobject = new JSONObject();
        dataobject.Add("user_id", PlayerPrefs.GetString(PREFS_USERID));
        dataobject.Add("room_id", ROOM_ID);
        dataobject.Add("sender_peer_id", PEER_ID);
        dataobject.Add("receiver_peer_id", receiverPeerId);
        dataobject.Add("content_parent_index", contentParentIndex);
        dataobject.Add("content_gift_index", contentGiftIndex);
        dataobject.Add("gift_coin_amount", giftCoinAmount);

        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("send_gift", dataobject.ToString());
        }
    }

    public void ResponseReceiveGift(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseReceiveGift");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ResponseReceiveGift DATA " + json.ToString());
        int senderPeerId = json["sender_peer_id"].AsInt;
        int receiverPeerId = json["receiver_peer_id"].AsInt;
        int contentParentIndex = json["content_parent_index"].AsInt;
        int contentGiftIndex = json["content_gift_index"].AsInt;
        // Blocking is checked against the sender, so gifts from a blocked player show no transfer
        // animation, even if they are sent to someone else.
        bool isBlock = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(senderPeerId)).GetComponent<PlayerManager>().isUserBlock;

        if (isBlock == false)
        {
            // The two content indexes identify the gift image; the sender and receiver peer ids
            // set where the transfer animation starts and ends.
            GiftManager.instance.SetGiftTransferImage(contentParentIndex, contentGiftIndex, senderPeerId, receiverPeerId);
        }
    }

    public void ResponseGiftUpdateCoin(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponseGiftUpdateCoin");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ResponseGiftUpdateCoin DATA " + json.ToString());
        bool isSuccess = json["status"].AsBool;
        string message = json["message"];

        if (isSuccess == true)
        {
            int peerId = json["peer_id"].AsInt;
            string userCoin = json["user_coin"];
            // roomPlayers is indexed directly by the peer id from the server, so that id must be a
            // valid key. The coin value is stored as the server's string.
            roomPlayers[peerId].userCoin = userCoin;
        }
    }

    /// <summary>
    /// The progress panel opened here is closed again by ResponsePreviousRoom when it is still
    /// active. isPlayerComeFirstTime is sent as is_find_from_starting and cleared by the response.
    /// </summary>
    public void RequestPreviousRoom()
    {
        Debug.Log("RequestPreviousRoom");

        JSONObject dataobject = new JSONObject();
        UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
        UIManager.instance.DoLoadingProgressAnimation("Finding Previous Room..", true);
        dataobject.Add("room_id", PlayerPrefs.GetString(PREFS_ROOM_ID));
        dataobject.Add("user_id", PlayerPrefs.GetString(PREFS_USERID));
        dataobject.Add("is_find_from_starting", isPlayerComeFirstTime);

        if (socketManagerRef != null)
        {
            Debug.Log("request_previous_room");
            socketManagerRef.Socket.Emit("request_previous_room", dataobject.ToString());
        }
    }

    /// <summary>
    /// On success, screen_flag selects what gets restored: 0 is gameplay, 1 is online matchmaking,
    /// 2 is friend matchmaking and 3 is the game-end screen. On failure, the UI is torn down, and
    /// any gameplay screen is replaced by a message dialogue.
    /// </summary>
    private void ResponsePreviousRoom(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Into ResponsePreviousRoom");
        JSONNode data = JSON.Parse(packet.ToString());
        JSONNode json = data[1];
        Debug.Log("ResponsePreviousRoom STRING = " + json.ToString());
        bool isSuccess = json["status"].AsBool;
        string message = json["message"];

        if (isSuccess == true)
        {
            UIManager.instance.DoLoadingProgressAnimation("Synchronising Data..", true);
            // Sets the UIManager flag to 1 before any restore path runs, which marks the screens
            // that follow as coming from a previous room.
            UIManager.isComeFromThePreviousRoom = 1;

            int screenFlag = json["screen_flag"].AsInt;

            // A lookup started from a main-menu play button with a non-zero flag does not restore
            // the old room. It leaves the old room and replays that button's action. A flag of 0
            // (a game in progress) falls through and is restored even in this case.
            if (MainMenuCanvas.isPreviousRoomRequestedFromTheOnlinePlayButton == true || MainMenuCanvas.isPreviousRoomRequestedFromTheFriendPlayButton == true)
            {
                if (screenFlag != 0)
                {
                    // Flag 3 is the game-end screen, so no leave request is sent and only the
                    // reset and button replay below apply.
                    if (screenFlag != 3)
                    {
                        string savedRoomId = PlayerPrefs.GetString(PREFS_ROOM_ID);
                        string savedToken = string.Empty;
                        // Only guest and Facebook logins have a saved token; any other login type
                        // leaves savedToken empty and skips the leave request.
                        if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == GUEST_LOGIN)
                        {
                            savedToken = PlayerPrefs.GetString(PREFS_AUTH_GUESTTOKEN);
                        }
                        else if (PlayerPrefs.GetInt(PREFS_LOGINWITH) == FACEBOOK_LOGIN)
                        {
                            savedToken = PlayerPrefs.GetString(PREFS_AUTH_FACEBOOKTOKEN);
                        }
                        if (savedRoomId != string.Empty && savedToken != string.Empty)
                        {
                            // Flag 1 leaves online matchmaking once ROOM_ID is set to the returned
                            // room's id.
                            if (screenFlag == 1)
                            {
                                ROOM_ID = json["data"]["_id"];
                                RemoveFromGameJoin();
                            }
                            else if (screenFlag == 2)
                            {
                                ROOM_ID = json["data"]["_id"];
                                ROOM_CODE_OF_FRIEND_ROOM = json["data"]["room_code"].AsInt.ToString();
                                // Finds the local user's seat in the friend room so PEER_ID is
                                // correct before leaving. For example, with userdata
                                // [{user_id:"x",index_id:0},{user_id:USER_ID,index_id:2}], PEER_ID
                                // becomes 2.
                                for (int i = 0; i < json["data"]["userdata"].Count; i++)
                                {
                                    string userId = json["data"]["userdata"][i]["user_id"];
                                    int indexId = json["data"]["userdata"][i]["index_id"].AsInt;
                                    if (userId == MultiPlayerManager.USER_ID)
                                    {
                                        PEER_ID = indexId;
                                    }
                                }
                                RequestForRemoveFromJoinedFriendRoom();
                            }
                        }
                    }

                    // The multiplayer data is reset before the button replays, so the new flow
                    // starts from a clean state. Both request flags are cleared only after the
                    // button call returns.
                    MultiPlayerManager.instance.ResetMultiPlayerData();
                    MultiPlayerManager.isPlayerComeFirstTime = false;

                    if (UIManager.instance.progressPanel.activeSelf == true)
                    {
                        UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                        UIManager.instance.CloseCurrentActivePanel(); //close progress panel
                    }

                    if (MainMenuCanvas.isPreviousRoomRequestedFromTheOnlinePlayButton == true)
                    {
                        MainMenuCanvas.instance.OnlinePlayButton();
                    }
                    else if (MainMenuCanvas.isPreviousRoomRequestedFromTheFriendPlayButton == true)
                    {
                        MainMenuCanvas.instance.PlayWithFriendsButton();
                    }

                    MainMenuCanvas.isPreviousRoomRequestedFromTheOnlinePlayButton = false;
                    MainMenuCanvas.isPreviousRoomRequestedFromTheFriendPlayButton = false;
                    // Returning here skips the restore branches below.
                    return;
                }
            }

            // Flag values outside 0 to 3 restore nothing, but the loading panels are still closed.
            if (screenFlag == 0) //user online play button(game-play-window)
            {
                SetPreviousRoomGamePlayingData(json["data"]);
            }
            else if (screenFlag == 1) //user online play button(match-making-window)
            {
                SetPreviousRoomMatchMakingOnlineData(json["data"]);
            }
            else if (screenFlag == 2) //user play with friends button(match-making-window)
            {
                SetPreviousRoomMatchMakingFriendData(json["data"]);
            }
            else if (screenFlag == 3) //user online play button(game-end-window)
            {
                SetPreviousRoomGameRecordData(json["data"]);
            }
            //close panel
            if (UIManager.instance.progressPanel.activeSelf == true)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel(); //close progress panel
            }
            // The logo panel is also hidden, so the restored screen is visible.
            if (UIManager.instance.plainPanelWithLogo.activeSelf == true)
            {
                UIManager.instance.plainPanelWithLogo.SetActive(false);
            }
            MultiPlayerManager.isPlayerComeFirstTime = false;
        }
        else
        {
            //close panel
            if (UIManager.instance.progressPanel.activeSelf == true)
            {
                UIManager.instance.DoLoadingProgressAnimation(string.Empty, false);
                UIManager.instance.CloseCurrentActivePanel(); //close progress panel
            }
            if (UIManager.instance.plainPanelWithLogo.activeSelf == true)
            {
                UIManager.instance.plainPanelWithLogo.SetActive(false);
            }
            // When gameplay is on screen, all panels close and the server's message is shown in a
            // dialogue. Its OK button gets the room-not-found listener. The turn indicator,
            // auto-move indicator and the current-turn player's timer are stopped.
            if (UIManager.instance.gamePlayParent.activeSelf == true)
            {
                UIManager.instance.CloseAllActivePanels();

                UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
                UIManager.instance.MessageDialogue(message);
                Button messageDialogueOkButton = UIManager.instance.messageDialoguePanel.transform.Find("Panel_PanelImage/Button_Ok").GetComponent<Button>();
                messageDialogueOkButton.onClick.AddListener(UIManager.instance.RoomNotFoundListenerForMessageDialogueOkButton);

                GamePlayManager.instance.DoTurnIndicatorAnimation(false);
                GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);
                // CURRENT_TURN_PEERID is mapped to a seat index so the timer of whoever held the
                // turn is stopped.
                TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(MultiPlayerManager.CURRENT_TURN_PEERID), 0.0f, 0.0f, false);
            }
            MultiPlayerManager.instance.ResetMultiPlayerData();
            MultiPlayerManager.isPlayerComeFirstTime = false;
            // On this path each flag is cleared before its button action runs, whereas the success
            // path clears them afterwards.
            if (MainMenuCanvas.isPreviousRoomRequestedFromTheOnlinePlayButton == true)
            {
                MainMenuCanvas.isPreviousRoomRequestedFromTheOnlinePlayButton = false;
                MainMenuCanvas.instance.OnlinePlayButton();
            }
            else if (MainMenuCanvas.isPreviousRoomRequestedFromTheFriendPlayButton == true)
            {
                MainMenuCanvas.isPreviousRoomRequestedFromTheFriendPlayButton = false;
                MainMenuCanvas.instance.PlayWithFriendsButton();
            }
        }
    }
}
