/*
 * Rebuilds the client's multiplayer state from server room data, covering three cases: a game in
 * progress, an online match still in matchmaking, and a friend room still waiting for players. It
 * also handles the end-of-game record and the leave and win requests over Socket.IO. Each restore
 * method parses a JSON room payload into the room fields, rebuilds roomPlayers and finds the local
 * player's PEER_ID by matching user ids. If the board is not yet shown it calls
 * SetGameBoardInPreviousRoom, then places the players. The game-play restore then brings back
 * token positions, left and win states, auto-move, the current turn, the timer and the dice.
 * Requests emit the room id, user id and sometimes peer id; responses read element 1 of the parsed
 * packet array as their payload.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public partial class MultiPlayerManager : MonoBehaviour
{
    //SET PREVIOUS GAME DATA
    public void SetPreviousRoomGamePlayingData(JSONNode previouseRoomData)
    {
        Debug.Log("Into SetPreviousGamePlayingData = " + previouseRoomData.ToString());

        // The token data is read up front but used only after the players are placed. The outer
        // index is the server peer index and the inner index is the token number, and each value
        // is a position index handed to SetTokenAtThePosition.
        JSONNode allPlayerTokensData = previouseRoomData["tokendata"];

        //Make The Game Mode
        onlineGamePlayMode = (OnlineGamePlayMode)previouseRoomData["game_mode"].AsInt;

        //STOP TOKEN REMAING MOVE COURUTINE
        if (!isPlayerComeFirstTime && isOnlineGamePlayOnGoing)
        {
            // A restore during a running online game stops the token-move coroutine first, so
            // queued moves do not animate on top of the positions restored below.
            GamePlayManager.instance.StopCoroutineOfMakeTokenMove();
        }
        // The queue is cleared on every restore, first entry included, so no move stored from
        // earlier state is replayed after the tokens are placed.
        GamePlayManager.tokenMoveCoroutineStorageQueueList.Clear();
        //SET ROOM ID
        ROOM_ID = previouseRoomData["_id"];
        // The room id is kept both in ROOM_ID and in player prefs under PREFS_ROOM_ID. Each
        // restore method in this class writes the same key.
        PlayerPrefs.SetString(PREFS_ROOM_ID, ROOM_ID);

        //Get Room Coin Amount
        int roomCoinAmount = previouseRoomData["room_coin"].AsInt;
        // SetGameBoardInPreviousRoom writes this same static again when the board is built on
        // first entry.
        MainMenuCanvas.selectedRoomAmount = roomCoinAmount;

        //ASSIGN ROOM SIZE
        int myTokenColorIndex = 0;
        // The flag chooses which of the two play flags is set to true. Neither flag is set to
        // false here, so a value set earlier remains as it was.
        bool isPlayWithFriend = previouseRoomData["with_friend"];

        if (isPlayWithFriend)
        {
            isPlayWithCreatedRoomFriend = true;
        }
        else
        {
            isPlayWithOnlineFriend = true;
        }
        // ROOM_SIZE and BoardManager.playerSize are kept equal. SetGameBoardInPreviousRoom may set
        // playerSize again from its own argument.
        ROOM_SIZE = previouseRoomData["room_size"].AsInt;
        BoardManager.playerSize = ROOM_SIZE;


        // Get Remain Power Up Dice's Counter Value
        BoostDiceManager.remainPowerUpDicesCounter = previouseRoomData["remain_booster_dicecount"];

        //ASSIGN ALL DATA IN ROOM__PLAYERS
        roomPlayers = new List<RoomPlayers>();
        // The loop index i is the position in the server's userdata array, and PEER_ID is taken
        // from this same index. Peers are therefore identified by userdata order, not by position
        // in roomPlayers.
        for (int i = 0; i < previouseRoomData["userdata"].Count; i++)
        {
            //GET ALL DATA IN LOCAL VARIABLES
            string userId = previouseRoomData["userdata"][i]["user_id"].Value;
            // Names arrive percent-encoded, so "A%20B" becomes "A B".
            string userName = Uri.UnescapeDataString(previouseRoomData["userdata"][i]["user_name"].Value);
            string userLevel = previouseRoomData["userdata"][i]["user_level"].Value;
            string userCoin = previouseRoomData["userdata"][i]["user_coin"].Value;
            string userTotalGamePlay = previouseRoomData["userdata"][i]["total_gameplay"].Value;
            string userWinGame = previouseRoomData["userdata"][i]["win_game"].Value;
            string userWin2PlayerGame = previouseRoomData["userdata"][i]["win_2play_game"].Value;
            string userWin4PlayerGame = previouseRoomData["userdata"][i]["win_4play_game"].Value;
            string userLoginType = previouseRoomData["userdata"][i]["login_type"].Value;
            string appVersion = previouseRoomData["userdata"][i]["app_version"].Value;
            // The status is compared later with GamePlayManager.PlayerStatus.LEFT and WIN to mark
            // players who already left or won.
            int playerStatus = previouseRoomData["userdata"][i]["player_status"].AsInt;
            //GET DP OF USER USED IN GAME PLAY
            int userDpId = previouseRoomData["userdata"][i]["user_dp_id"].AsInt;

            //ONLY USED FOR WINNING PROCESS IN 4 PLAYER OFFLINE
            bool isAnyTokenKilled = previouseRoomData["userdata"][i]["is_anytoken_killed"].AsBool;

            //TO PREVENT CREATING DUPLICATE PLAYER LIST
            bool isContinueForAddingRoomPlayerInTheList = true;
            // This scan checks only the players added so far in this call, because roomPlayers was
            // just replaced with a new empty list.
            for (int j = 0; j < roomPlayers.Count; j++)
            {
                if (roomPlayers[j].userID == userId)
                {
                    // A repeated user_id is dropped, so roomPlayers can end up shorter than userdata.
                    isContinueForAddingRoomPlayerInTheList = false;
                    break;
                }
            }

            //ASSIGN ALL DATA IN ROOM_PLAYERS
            if (isContinueForAddingRoomPlayerInTheList)
            {
                // The constructor takes the level after the win counters and the login type, which
                // is not the order in which the fields are read above.
                roomPlayers.Add(new RoomPlayers(userId, userName, userCoin, userTotalGamePlay, userWinGame, userWin2PlayerGame, userWin4PlayerGame, userLevel, userLoginType, appVersion, playerStatus, userDpId, isAnyTokenKilled));
            }


            //CHECK IS THIS PLAYER IS YOU
            if (userId == PlayerPrefs.GetString(PREFS_USERID))
            {
                
               // The local player is found by comparing with the user id stored under
               // PREFS_USERID. If no entry matches, PEER_ID keeps its earlier value and
               // myTokenColorIndex stays 0.
               PEER_ID = i;
                // This color index becomes BoardManager.boardSpriteIndex when the board is built.
                myTokenColorIndex = previouseRoomData["userdata"][i]["user_token_color"].AsInt;
            
            }
        }



        //HANDLE BOARD SCREEN SETTING
        if (isPlayerComeFirstTime)
        {
            // In friend rooms any size other than 2 is laid out as 4; for example, a room_size of
            // 3 gives a four-seat board. Online rooms pass ROOM_SIZE unchanged.
            if (isPlayWithFriend)
            {
                if (ROOM_SIZE == 2)
                {
                    SetGameBoardInPreviousRoom(PEER_ID, 2, myTokenColorIndex, previouseRoomData["room_coin"]);
                }
                else
                {
                    SetGameBoardInPreviousRoom(PEER_ID, 4, myTokenColorIndex, previouseRoomData["room_coin"]);
                }
            }
            else
            {
                SetGameBoardInPreviousRoom(PEER_ID, ROOM_SIZE, myTokenColorIndex, previouseRoomData["room_coin"]);
            }

            //PUT PLAYER ON BOARD
            for (int i = 0; i < roomPlayers.Count; i++)
            {
                // Every player in roomPlayers, the local one included, is placed by list index,
                // and their gift and profile buttons are set.
                boardManager.PutPlayerOnToTheBoard(i);
                boardManager.SetInteractableOfGiftAndProfileButtonOfPlayers(i);
            }
        }
        else
        {
            // This branch runs when the board already exists from matchmaking but the game had not
            // started locally, so the waiting screen is turned into the game.
            if (!isOnlineGamePlayOnGoing)
            {

                if (isPlayWithFriend)
                {
                    //Set Mapping Array in the GamePlayManager Class
                    if (ROOM_SIZE == 2)
                    {
                        // A friend room's waiting board is built with four seats, so the mapping
                        // is rebuilt here with the size actually played.
                        GamePlayManager.instance.SetMappingArray(PEER_ID, 2);
                    }
                    else
                    {
                        GamePlayManager.instance.SetMappingArray(PEER_ID, 4);
                    }

                    // Seats 1 to 3 are hidden and seat 0, the local player, is left alone. The
                    // seats that are really used are shown again by PutPlayerOnToTheBoard below.
                    for (int i = 1; i < 4; i++)
                    {
                        GamePlayManager.instance.allPlayers[i].GetComponent<PlayerManager>().myProfileParent.SetActive(false);
                        GamePlayManager.instance.allPlayers[i].SetActive(false);
                    }
                    // The game is already running, so the Start button is disabled and greyed, the
                    // room code is blanked with dashes and the room-code panel is closed.
                    UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable = false;
                    UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame/Image_DisableButtonImage").gameObject.SetActive(true);
                    GamePlayManager.instance.SetRoomCodeOnPlayWithFriends("- - - - -");
                    UIManager.instance.createdTableRoomCodePanel.SetActive(false);
                }
                else
                {
                    //COLOSE WAITING PANEL
                    UIManager.instance.waitingForPlayerPanel.SetActive(false);
                }

                // Only the other players are placed, because the local player's seat was already
                // set up when the board was first built.
                for (int i = 0; i < roomPlayers.Count; i++)
                {
                    if (i != PEER_ID)
                    {

                        if (!isPlayWithFriend)
                        {
                            // Online seats were showing the matchmaking animation started by the
                            // matchmaking restore. That animation and the sound are stopped before
                            // the real player is put in the seat.
                            SoundManager.instance.StopSound();
                            PlayerManager playerRef = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(i)).GetComponent<PlayerManager>();

                            GamePlayManager.instance.StopDoMatchMakingAnimationCoroutine(playerRef);
                        }

                        boardManager.PutPlayerOnToTheBoard(i);
                        boardManager.SetInteractableOfGiftAndProfileButtonOfPlayers(i);



                    }
                }
            }
        }

        // These flags are set after the board is set up, so a later restore takes the
        // non-first-time path and stops the token coroutine.
        isOnlineGamePlayOnGoing = true;
        isGameStartMethodAlreadyCalledFromTheServerSide = true;

        //PUT TOKENS ON CURRENT POSITION
        for (int i = 0; i < allPlayerTokensData.Count; i++)
        {
            // GetPlayerId turns the server peer index into a local seat, so peer i's tokens land
            // on the seat given by the mapping that SetMappingArray built.
            int playerId = GamePlayManager.instance.GetPlayerId(i);
            for (int j = 0; j < allPlayerTokensData[i].Count; j++)
            {
                int tokenPositionIndex = allPlayerTokensData[i][j];
                Debug.Log("===> playerId = " + playerId + " & tokenIndex = " + j + " & tokenPositionIndex = " + tokenPositionIndex);
                boardManager.SetTokenAtThePosition(playerId, j, tokenPositionIndex);
            }
            // Each peer that has token data gets its dice hidden and its timer reset to full
            // without running. The current turn's timer is started again further down.
            GamePlayManager.instance.GetPlayer(playerId).transform.Find("DiceHandller").gameObject.SetActive(false);
            TimerManager.instance.DoTimerAnimation(playerId, 1f, TimerManager.TIMER_LIMIT, false);
        }

        //CHECK IS ANY PLAYER PLAYING STATE IS LEFT AND WIN
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            // Here the roomPlayers index is passed as the peer index to PlayerLeftTheGame and
            // PlayerWinTheGame.
            if (roomPlayers[i].playerStatus == (int)GamePlayManager.PlayerStatus.LEFT)
            {
                GamePlayManager.instance.PlayerLeftTheGame(i);
            }
            else if (roomPlayers[i].playerStatus == (int)GamePlayManager.PlayerStatus.WIN)
            {
                GamePlayManager.instance.PlayerWinTheGame(i);
            }
        }

        // IF Game is Playn on the QUICK MODE then change all active slider's color
        if (onlineGamePlayMode == OnlineGamePlayMode.QUICK_MODE)
        {
            for (int i = 0; i < roomPlayers.Count; i++)
            {
                // In QUICK_MODE the home path block images are switched on or off for each placed
                // player.
                boardManager.SetHomePathBlockImageActiveOrDeactiveForOnlineGamePlayMode(i);
            }
        }

        //CHECK TOKEN IS OVERLAPPING OR NOT
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            int playerId = GamePlayManager.instance.GetPlayerId(i);
            // Four token slots are checked for each player, and a slot whose GetToken returns null
            // is skipped.
            for (int j = 0; j < 4; j++)
            {
                GameObject currentToken = GamePlayManager.instance.GetToken(playerId, j);
                if (currentToken != null)
                {
                    int tokenPositionIndex = currentToken.GetComponent<TokenHandler>().currentPositionIndex;
                    Debug.Log("===> playerId = " + playerId + " & tokenIndex = " + j + " & tokenPositionIndex = " + tokenPositionIndex);
                    int tokenPosition = GamePlayManager.instance.GetGlobalPosition(playerId, tokenPositionIndex, "2534");
                    // When GetGlobalPosition returns -1, no overlap check is done; instead the
                    // token's layer and transform are reset with a scale of 1 and a zero offset.
                    if (tokenPosition != -1)
                    {
                        GamePlayManager.instance.CheckTokenOnSameSquare(tokenPosition, false, playerId);
                    }
                    else
                    {
                        GamePlayManager.instance.SetLayerAndTransformOfToken(currentToken, false, 1f, Vector3.zero, "TSL_9");
                    }
                }

            }
        }

        // The turn and auto-move indicators are cleared before the auto-move state and the turn
        // are restored, so only the restored state turns them back on.
        GamePlayManager.instance.DoTurnIndicatorAnimation(false);
        GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);

        //CHECK IS CURRENT PLAYER IS AUTO MOVE OR NOT
        if (!isPlayerWinTheGameAndWatchingGamePlay)
        {
            // This part is skipped for a player who already won and is watching, so their WIN
            // status set by ResponseWinGame is kept.
            bool isAutoMove = previouseRoomData["is_automove"].AsBool;

            if (isAutoMove)
            {

                GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.AUTO_PLAYING;
                // In auto-move the local dice collider is disabled, so the dice cannot be tapped
                // while the server plays for this player.
                GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(PEER_ID)).transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;
                GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(true);

            }
            else
            {
                GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.PLAYING;

            }
        }


        // The turn is taken from the server as a peer index and turned into the local seat object
        // through GetPlayerId.
        int currentTurnPeerId = previouseRoomData["current_turn_peerid"];
        CURRENT_TURN_PEERID = currentTurnPeerId;
        GamePlayManager.currentPlayerTurn = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(currentTurnPeerId));
        GamePlayManager.instance.ReceiveCurrentTurnAndChangeTheTurn(currentTurnPeerId);
        float turnStartTime = previouseRoomData["current_timer_time"].AsFloat;
        // The remaining turn time divided by the limit gives the starting fill of the timer. For
        // example, 15 with a limit of 30 gives 0.5, and the animation then runs for 15 seconds.
        float turnElapsedTime = turnStartTime / TimerManager.TIMER_LIMIT;
        // The first call resets that seat's timer to full without running; the second starts it
        // from the computed fraction.
        TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(currentTurnPeerId), 1f, TimerManager.TIMER_LIMIT, false);
        TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(currentTurnPeerId), turnElapsedTime, turnStartTime, true);

        //SET CURRENT DICE STATE
        if (previouseRoomData["current_dice_value"].AsInt > 0)
        {
            // A value above 0 means the dice was already rolled this turn. Value v shows sprite
            // v-1, so 1 shows sprite 0.
            DiceHandler.diceValue = previouseRoomData["current_dice_value"].AsInt;
            GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(currentTurnPeerId)).transform.Find("DiceHandller/DiceSprite").GetComponent<SpriteRenderer>().sprite = GlobalStorage.instance.diceNormalSprites[DiceHandler.diceValue - 1];
            // The rolled dice is faded to half alpha and its collider disabled, so the same turn
            // cannot roll again.
            GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(currentTurnPeerId)).transform.Find("DiceHandller").GetComponent<DiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255.0f, 255.0f, 255.0f, 0.5f);
            GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(currentTurnPeerId)).transform.Find("DiceHandller").GetComponent<BoxCollider2D>().enabled = false;
            GamePlayManager.instance.DoTurnIndicatorAnimation(false);
        }

        //ASSIGN PLAYER SHOWN STATE BUTTONS AS INTERECTABLE TRUE
        GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_Emoji").GetComponent<Button>().interactable = true;
        GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_GiftBox").GetComponent<Button>().interactable = true;

        // The chat button is enabled only when the chat pref equals 1; otherwise it is left as it
        // was.
        if (PlayerPrefs.GetInt(ChatManager.PREFS_CHATENABLESTATUS) == 1)
        {
            GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_Chat").GetComponent<Button>().interactable = true;
        }
        GamePlayManager.instance.backButtonOnUpperPanelInGamePlay.interactable = true;
        // The back button and the flag that allows it for the user are both turned on after a
        // restore.
        isEnableOrDisableBackButtonForTheUser = true;


        //UPDATE POWER UP DICE DATA
        if (!isPlayerWinTheGameAndWatchingGamePlay)
        {
            // The button is enabled only when at least one power-up dice remains. With 0 it is
            // left as it was, while the label still shows, for example, "0 Left".
            if (BoostDiceManager.remainPowerUpDicesCounter > 0)
            {
                BoostDiceManager.instance.powerUpDiceButton.interactable = true;
            }
            BoostDiceManager.instance.remainPowerUpDicesCounterTextRef.text = BoostDiceManager.remainPowerUpDicesCounter + " Left";
        }

    }

    //SET PREVIOUS ROOM DATA IN THE MATCH MAKING
    public void SetPreviousRoomMatchMakingOnlineData(JSONNode jsonData)
    {
        // The log casts the node to string, whereas the other methods call ToString().
        Debug.Log("Into SetPreviousRoomMatchMakingOnlineData = " + (string)jsonData);

        //Make The Game Mode
        onlineGamePlayMode = (OnlineGamePlayMode)jsonData["game_mode"].AsInt;

        //SET ROOM ID
        ROOM_ID = jsonData["_id"];
        PlayerPrefs.SetString(PREFS_ROOM_ID, ROOM_ID);
        // The online matchmaking restore always marks the match as an online-friend match and
        // takes the room size from the payload.
        ROOM_SIZE = jsonData["room_size"].AsInt;
        BoardManager.playerSize = ROOM_SIZE;
        isPlayWithOnlineFriend = true;

        //SHOW WAITING FOR PLAYER PANEL
        UIManager.instance.waitingForPlayerPanel.SetActive(true);
        // The waiting panel is shown first, and its text is set on each restore.
        UIManager.instance.waitingForPlayerPanel.transform.Find("Text_WaitingForPlayer").GetComponent<Text>().text = "Waiting For Player";

        // USER ALL RELEVANT DATA
        int myTokenColorIndex = 0;
        // The coin amount is used only when the board is built below.
        int roomCoinAmount = jsonData["room_coin"].AsInt;

        //ASSIGN ALL DATA IN ROOM__PLAYERS
        roomPlayers = new List<RoomPlayers>();
        // Parsing and duplicate-skipping work as in the game-play restore. PEER_ID is again the
        // userdata index, but here the local player is matched against USER_ID.
        for (int i = 0; i < jsonData["userdata"].Count; i++)
        {
            //GET ALL DATA IN LOCAL VARIABLES
            string userId = jsonData["userdata"][i]["user_id"].Value;
            string userName = Uri.UnescapeDataString(jsonData["userdata"][i]["user_name"].Value);
            string userLevel = jsonData["userdata"][i]["user_level"].Value;
            string userCoin = jsonData["userdata"][i]["user_coin"].Value;
            string userTotalGamePlay = jsonData["userdata"][i]["total_gameplay"].Value;
            string userWinGame = jsonData["userdata"][i]["win_game"].Value;
            string userWin2PlayerGame = jsonData["userdata"][i]["win_2play_game"].Value;
            string userWin4PlayerGame = jsonData["userdata"][i]["win_4play_game"].Value;
            string userLoginType = jsonData["userdata"][i]["login_type"].Value;
            string appVersion = jsonData["userdata"][i]["app_version"].Value;
            int playerStatus = jsonData["userdata"][i]["player_status"].AsInt;

            //GET DP OF TE USER
            int userDpId = jsonData["userdata"][i]["user_dp_id"].AsInt;

            //ONLY USED FOR WINNING PROCESS IN 4 PLAYER OFFLINE
            bool isAnyTokenKilled = jsonData["userdata"][i]["is_anytoken_killed"].AsBool;

            //TO PREVENT CREATING DUPLICATE PLAYER LIST
            bool isContinueForAddingRoomPlayerInTheList = true;
            for (int j = 0; j < roomPlayers.Count; j++)
            {
                if (roomPlayers[j].userID == userId)
                {
                    isContinueForAddingRoomPlayerInTheList = false;
                    break;
                }
            }

            //ASSIGN ALL DATA IN ROOM_PLAYERS
            if (isContinueForAddingRoomPlayerInTheList)
            {
                roomPlayers.Add(new RoomPlayers(userId, userName, userCoin, userTotalGamePlay, userWinGame, userWin2PlayerGame, userWin4PlayerGame, userLevel, userLoginType, appVersion, playerStatus, userDpId, isAnyTokenKilled));
            }


            //CHECK IS THIS PLAYER IS YOU
            if (userId == USER_ID)
            {
                // PEER_ID is the userdata index, not the index in roomPlayers.
                PEER_ID = i;
                myTokenColorIndex = jsonData["userdata"][i]["user_token_color"].AsInt;
                Debug.Log("YOUR PEER ID = " + PEER_ID);
            }
        }

        //IF ITS FIRST ENTERIN TO THE GAME
        if (UIManager.instance.mainMenuCanvasParent.activeSelf && !isOnlineGamePlayOnGoing)
        {
            SetGameBoardInPreviousRoom(PEER_ID, ROOM_SIZE, myTokenColorIndex, roomCoinAmount);

            // Seats 1 to ROOM_SIZE-1 start the matchmaking animation. For example, ROOM_SIZE 4
            // animates seats 1, 2 and 3, which the loop below stops again for seats that already
            // have a player.
            for (int i = 1; i < ROOM_SIZE; i++)
            {
                PlayerManager playerRef = GamePlayManager.instance.playerOnBoard[i].GetComponent<PlayerManager>();
                GamePlayManager.instance.StartDoMatchMakingAnimationCoroutine(playerRef);
            }
        }

        //PUT PLAYER ON BOARD
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            // For each known player other than the local one, the sound and that seat's
            // matchmaking animation are stopped. Every known player, self included, is then
            // placed.
            if (PEER_ID != i)
            {
                SoundManager.instance.StopSound();
                PlayerManager playerRef = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(i)).GetComponent<PlayerManager>();
                GamePlayManager.instance.StopDoMatchMakingAnimationCoroutine(playerRef);
            }
            boardManager.PutPlayerOnToTheBoard(i);
        }

    }
    public void SetPreviousRoomMatchMakingFriendData(JSONNode jsonData)
    {
        Debug.Log("Into SetPreviousRoomMatchMakingFriendData = " + jsonData.ToString());

        //Make The Game Mode
        onlineGamePlayMode = (OnlineGamePlayMode)jsonData["game_mode"].AsInt;

        //SET ROOM ID
        ROOM_ID = jsonData["_id"];
        PlayerPrefs.SetString(PREFS_ROOM_ID, ROOM_ID);

        // The friend-room waiting screen is always laid out with four seats, whatever room size
        // the room will be played at.
        isPlayWithCreatedRoomFriend = true;
        ROOM_SIZE = 4;

        // USER ALL RELEVANT DATA
        int myTokenColorIndex = 0;
        int roomCoinAmount = jsonData["room_coin"].AsInt;
        // The code goes through AsInt before becoming text, so "00123" would be shown as "123".
        ROOM_CODE_OF_FRIEND_ROOM = jsonData["room_code"].AsInt.ToString();
        // This is the peer index of the seat that gets the Start button; the other seats see the
        // waiting message.
        int gameStartButtonRefPeerId = jsonData["game_start_button_indexid"].AsInt;

        //CREATE ROOM PLAYERS DATA LIST(ASSIGN NULL WHERE THE USER IS JOIN OR INVITED)
        roomPlayers = new List<RoomPlayers>(4);
        // Four null slots are inserted so players can be stored by seat. A seat nobody occupies
        // stays null.
        roomPlayers.Insert(0, null);
        roomPlayers.Insert(1, null);
        roomPlayers.Insert(2, null);
        roomPlayers.Insert(3, null);

        //ASSIGN ALL DATA IN ROOM__PLAYERS
        for (int i = 0; i < jsonData["userdata"].Count; i++)
        {
            Debug.Log("For Loop i = " + i);
            Debug.Log("UserData of " + i + " count is " + jsonData["userdata"][i].Count);
            // An empty object in userdata stands for an empty seat and is skipped.
            if (jsonData["userdata"][i].Count != 0)
            {
                Debug.Log("Add Data Into Room Players");
                //GET ALL DATA IN LOCAL VARIABLES
                string userId = jsonData["userdata"][i]["user_id"].Value;
                string userName = Uri.UnescapeDataString(jsonData["userdata"][i]["user_name"].Value);
                string userLevel = jsonData["userdata"][i]["user_level"].Value;
                string userCoin = jsonData["userdata"][i]["user_coin"].Value;
                string userTotalGamePlay = jsonData["userdata"][i]["total_gameplay"].Value;
                string userWinGame = jsonData["userdata"][i]["win_game"].Value;
                string userWin2PlayerGame = jsonData["userdata"][i]["win_2play_game"].Value;
                string userWin4PlayerGame = jsonData["userdata"][i]["win_4play_game"].Value;
                string userLoginType = jsonData["userdata"][i]["login_type"].Value;
                string appVersion = jsonData["userdata"][i]["app_version"].Value;
                int playerStatus = jsonData["userdata"][i]["player_status"].AsInt;
                int userDpId = jsonData["userdata"][i]["user_dp_id"].AsInt;

                //ONLY USED FOR WINNING PROCESS IN 4 PLAYER OFFLINE
                bool isAnyTokenKilled = jsonData["userdata"][i]["is_anytoken_killed"].AsBool;

                // index_id gives the seat. A value outside 0 to 3 makes the assignment below throw
                // ArgumentOutOfRangeException.
                int indexId = jsonData["userdata"][i]["index_id"].AsInt;


                // No duplicate check is made here: a later entry with the same index_id replaces
                // the earlier one.
                roomPlayers[indexId] = new RoomPlayers(userId, userName, userCoin, userTotalGamePlay, userWinGame, userWin2PlayerGame, userWin4PlayerGame, userLevel, userLoginType, appVersion, playerStatus, userDpId, isAnyTokenKilled);

                //CHECK IS THIS PLAYER IS YOU
                if (userId == USER_ID)
                {
                    // Here PEER_ID is the seat's index_id, not the loop index as in the other two
                    // restore methods.
                    PEER_ID = indexId;
                    myTokenColorIndex = jsonData["userdata"][i]["user_token_color"].AsInt;
                    Debug.Log("YOUR PEER ID = " + PEER_ID);
                }
            }


        }

        //IF ITS FIRST ENTERIN TO THE GAME
        if (UIManager.instance.mainMenuCanvasParent.activeSelf && !isOnlineGamePlayOnGoing)
        {
            SetGameBoardInPreviousRoom(PEER_ID, ROOM_SIZE, myTokenColorIndex, roomCoinAmount);
            // On first entry the room-code panel is opened and shows the room code.
            UIManager.instance.createdTableRoomCodePanel.SetActive(true);
            GamePlayManager.instance.SetRoomCodeOnPlayWithFriends(ROOM_CODE_OF_FRIEND_ROOM);

        }

        //PUT PLAYER ON BOARD
        for (int i = 0; i < roomPlayers.Count; i++)
        {
            if (roomPlayers[i] != null)
            {
                // An occupied seat is placed on the board, and its invite button is hidden.
                boardManager.PutPlayerOnToTheBoard(i);

                int playerIdOfClickButton = GamePlayManager.instance.GetPlayerId(i);
                Debug.Log("BUTTON ID = " + playerIdOfClickButton);
                // Local seat 0 belongs to the local player and has no invite button to hide.
                if (playerIdOfClickButton != 0)
                {
                    UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_InvitePlayerAt_" + playerIdOfClickButton).gameObject.SetActive(false);
                }
            }
            else
            {
                // An empty seat keeps a null slot. Its seat object is hidden, its picture is reset
                // to the default, its name is cleared, its profile is hidden and its invite button
                // is shown.
                roomPlayers.RemoveAt(i);
                roomPlayers.Insert(i, null);
                GameObject player = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(i));
                player.SetActive(false);
                player.GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>().texture = UIManager.instance.defaultDpForUser;
                player.GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = string.Empty;
                player.GetComponent<PlayerManager>().myProfileParent.SetActive(false);
                int playerIdOfClickButton = GamePlayManager.instance.GetPlayerId(i);
                UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_InvitePlayerAt_" + playerIdOfClickButton).gameObject.SetActive(true);
            }
        }

        // Only the peer whose index equals game_start_button_indexid sees the Start button; every
        // other peer sees the waiting message.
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
        // This is called after the Start button's visibility has been set on every restore.
        CheckFriendRoomGameStartButtonHaveToEnableOrDisable();



    }

    //SET GAME BOARD IN PREVIOUS ROOM
    public void SetGameBoardInPreviousRoom(int peerId, int roomSize, int tokenColorIndex, int roomCoin)
    {
        Debug.Log("Into SetGameBoardInPreviousRoom => peerId = " + peerId + " & roomSize = " + roomSize + " & tokenColorIndex = " + tokenColorIndex + " & roomCoin = " + roomCoin);
        // These three statics are set before SetBoard runs. They overwrite any values set earlier
        // by the caller.
        BoardManager.playerSize = roomSize;
        BoardManager.boardSpriteIndex = tokenColorIndex;
        MainMenuCanvas.selectedRoomAmount = roomCoin;

        // The main menu is hidden and its invite animation stopped before the game-play view is
        // shown.
        UIManager.instance.mainMenuCanvasParent.SetActive(false);
        MainMenuCanvas.instance.DoInviteButtonPlusIconAnimation(false);

        // The daily-bonus and share button animations are stopped only when those buttons are
        // active.
        if (UIManager.instance.dailyBonusButtonOnMainMenu.activeSelf)
        {
            MainMenuCanvas.instance.DoDailyBonusButtonAnimation(false);
        }

        if (UIManager.instance.facebookShareLinkAndEarnButtonInMainMenuRef.activeSelf)
        {
            MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(false);
        }

        UIManager.instance.gamePlayParent.SetActive(true);

        // The seat mapping for this peer and size is built, and then the board is set up in that
        // order.
        GamePlayManager.instance.SetMappingArray(peerId, roomSize);
        boardManager.SetBoard();

        //SET USER NAME
        GamePlayManager.instance.allPlayers[0].GetComponent<PlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = myData.userName;


    }

    //SET PREVIOUS GAME RECORD DATA
    public void SetPreviousRoomGameRecordData(JSONNode jsonData)
    {
        Debug.Log("Into SetPreviousRoomGameRecordData = " + jsonData.ToString());


        // The game-over panel is filled only while the game-play view is active; in every case
        // ResetMultiPlayerData runs at the end.
        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            // All four result slots are hidden and the panel sprite restored, so slots left over
            // from an earlier game do not show.
            for (int i = 0; i < 4; i++)
            {
                Debug.Log("Reset GameOver Panel = " + i);
                GameObject panelRef = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(i).gameObject;
                panelRef.SetActive(false);
            }
            UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetComponent<Image>().sprite = UIManager.instance.gameOverPanelOriginalSpriteRef;

            // Result i fills game-over slot i in the order the server sends, through
            // SetUserProfileDataToGameOverPanel.
            for (int i = 0; i < jsonData.Count; i++)
            {


                // USER ALL RELEVANT DATA
                int peerId = jsonData[i]["peer_id"].AsInt;
                int playerRank = jsonData[i]["player_rank"].AsInt;
                string userId = jsonData[i]["user_id"];
                string userName = Uri.UnescapeDataString(jsonData[i]["user_name"]);
                string userWinCoin = jsonData[i]["winning_coin"];
                int userDpId = jsonData[i]["user_dp_id"].AsInt;



                UIManager.instance.SetUserProfileDataToGameOverPanel(i, userName, userWinCoin, userId, userDpId);



            }

            // All other panels are closed before the game-over panel opens, and the first-place
            // rotation effect is started.
            UIManager.instance.CloseAllActivePanels();
            UIManager.instance.OpenPanel(UIManager.instance.gameOverPanelParent);
            GameObject winnerBackEffectImageRef = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_FirstPlayerWinInfo/Image_BackRotationImage").gameObject;
            UIManager.instance.DoWinnerPlayerBackChipAnimation(true, winnerBackEffectImageRef);
            // The current turn's seat timer is reset to full, and after the indicators are cleared
            // it is set to zero.
            TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(CURRENT_TURN_PEERID), 1f, TimerManager.TIMER_LIMIT, false);

            GamePlayManager.instance.DoTurnIndicatorAnimation(false);
            GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);

            // The watching flag is cleared, so a later game-play restore again sets auto-move and
            // power-up state.
            isPlayerWinTheGameAndWatchingGamePlay = false;

            GamePlayManager.instance.DoTurnIndicatorAnimation(false);
            GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);
            TimerManager.instance.DoTimerAnimation(GamePlayManager.instance.GetPlayerId(CURRENT_TURN_PEERID), 0f, 0f, false);
        }
        // Room state is reset whether or not the panel was shown.
        ResetMultiPlayerData();
    }


    #region PLAYER RELATED METHODS REQUEST AND RESPONCE

    //REQUEST TO LEAVE GAME JOIN
    public void RemoveFromGameJoin()
    {
        // Sends leave_request_join with the room and user ids only. Nothing is sent when
        // socketManagerRef is null, and local data is not reset here.
        Debug.Log("RemoveFromGameJoin");
        JSONObject data = new JSONObject();
        data.Add("room_id", ROOM_ID);
        data.Add("user_id", USER_ID);
        Debug.Log("Room Id = " + ROOM_ID);
        Debug.Log("User Id = " + USER_ID);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("leave_request_join", data.ToString());
        }
    }

    //REQUEST TO LEAVE GAME PLAY
    public void RequestLeaveGamePlay()
    {
        // Sends request_leave_game with room, user and peer ids, then resets local data even when
        // no socket was available.
        Debug.Log("RequestLeaveGamePlay");
        JSONObject data = new JSONObject();
        data.Add("room_id", ROOM_ID);
        data.Add("user_id", USER_ID);
        data.Add("peer_id", PEER_ID);
        Debug.Log("Room Id = " + ROOM_ID);
        Debug.Log("User Id = " + USER_ID);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_leave_game", data.ToString());
        }
        ResetMultiPlayerData();
    }

    //RESPONCE TO LEAVE GAME PLAY
    private void ResponseLeaveGamePlay(Socket socket, Packet packet, params object[] args)
    {
        // The peer_id in the server's payload is marked as having left through PlayerLeftTheGame.
        Debug.Log("Into ResponseLeaveGamePlay");
        var data = JSON.Parse(packet.ToString());
        var jsonData = data[1];
        Debug.Log("ResponseLeaveGamePlay DATA " + jsonData.ToString());
        int peerId = jsonData["peer_id"].AsInt;
        GamePlayManager.instance.PlayerLeftTheGame(peerId);
    }

    //REQUEST TO WIN GAME LEAVE
    public void RequestWinGameLeave()
    {
        // Sends request_win_leave with room, user and peer ids, then resets local data whether or
        // not the emit happened.
        Debug.Log("RequestWinGameLeave");
        JSONObject data = new JSONObject();
        data.Add("room_id", ROOM_ID);
        data.Add("user_id", USER_ID);
        data.Add("peer_id", PEER_ID);
        Debug.Log("Room Id = " + ROOM_ID);
        Debug.Log("User Id = " + USER_ID);
        if (socketManagerRef != null)
        {
            socketManagerRef.Socket.Emit("request_win_leave", data.ToString());
        }


        ResetMultiPlayerData();
    }
    //@RESPONCE
    private void ResponseWinGame(Socket socket, Packet packet, params object[] args)
    {
        // Nothing happens unless the payload's status is true.
        Debug.Log("Into ResponseWinGame");
        var data = JSON.Parse(packet.ToString());
        var jsonData = data[1];
        Debug.Log("ResponseWinGame DATA " + jsonData.ToString());
        bool status = jsonData["status"].AsBool;
        if (status)
        {
            UIManager.instance.winnerPanelParent.transform.Find("Panel_WinnerPanel").GetComponent<Image>().sprite = UIManager.instance.winnerPanelOriginalSpriteRef;
            int listCountData = jsonData["winner_list"].Count;
            // The last entry in winner_list is read as the peer whose win produced this response.
            int peerIdOfStartedTheWinRequest = jsonData["winner_list"][listCountData - 1]["peer_id"].AsInt;

            // The winner panel is filled only on the client whose peer made the win request; every
            // client still runs PlayerWinTheGame below.
            if (peerIdOfStartedTheWinRequest == PEER_ID)
            {


                // The container is chosen by the number of winners: with 2 winners it is child 1
                // of the panel.
                GameObject currnetWinUserContainerPanel = UIManager.instance.winnerPanelParent.transform.Find("Panel_WinnerPanel").GetChild(listCountData - 1).gameObject;
                for (int i = 0; i < jsonData["winner_list"].Count; i++)
                {

                    // USER ALL RELEVANT DATA
                    int peerId = jsonData["winner_list"][i]["peer_id"].AsInt;
                    int playerRank = jsonData["winner_list"][i]["player_rank"].AsInt;
                    string userId = jsonData["winner_list"][i]["user_id"];
                    string userName = Uri.UnescapeDataString(jsonData["winner_list"][i]["user_name"]);
                    string userWinCoin = jsonData["winner_list"][i]["winning_coin"];
                    int userDpId = jsonData["winner_list"][i]["user_dp_id"].AsInt;

                    // The local player's own entry opens the winner panel and marks them as won.
                    if (peerId == PEER_ID)
                    {

                        UIManager.instance.CloseAllActivePanels();
                        UIManager.instance.OpenPanel(UIManager.instance.winnerPanelParent);

                        GameObject targetPlayerBackgroundPanel;
                        // With one winner, the container itself is the local player's panel.
                        // Otherwise each entry has the child of its place in the list, the local
                        // player's (the last entry) included.
                        if (listCountData == 1)
                        {
                            targetPlayerBackgroundPanel = currnetWinUserContainerPanel;
                        }
                        else
                        {
                            targetPlayerBackgroundPanel = currnetWinUserContainerPanel.transform.GetChild(i).gameObject;
                        }

                        UIManager.instance.SetUserProfileDataToWinnerPanel(targetPlayerBackgroundPanel, userName, userWinCoin, userId, userDpId);
                        // Status WIN and the watching flag make a later game-play restore skip the
                        // auto-move and power-up updates.
                        GamePlayManager.instance.myCurrentStatus = GamePlayManager.PlayerStatus.WIN;


                        isPlayerWinTheGameAndWatchingGamePlay = true;

                        GameObject winnerBackEffectImageRef = targetPlayerBackgroundPanel.transform.Find("Image_BackRotationImage").gameObject;
                        UIManager.instance.DoWinnerPlayerBackChipAnimation(true, winnerBackEffectImageRef);

                        currnetWinUserContainerPanel.SetActive(true);
                    }
                    else
                    {
                        // Other winners fill child i of the same container.
                        GameObject targetPlayerBackgroundPanel = currnetWinUserContainerPanel.transform.GetChild(i).gameObject;
                        UIManager.instance.SetUserProfileDataToWinnerPanel(targetPlayerBackgroundPanel, userName, userWinCoin, userId, userDpId);
                    }

                    // Only the first entry in winner_list is checked for first rank.
                    if (i == 0)
                    {
                        if (userId == USER_ID)
                        {
                            isUserIsWinAtFirstRank = true;
                        }
                    }

                }

            }

            // PlayerWinTheGame runs for every successful response, with the peer that made the
            // request.
            GamePlayManager.instance.PlayerWinTheGame(peerIdOfStartedTheWinRequest);


        }
    }


    #endregion
}
