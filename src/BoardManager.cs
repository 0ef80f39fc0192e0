/*
 * Builds the board for a match and keeps each seat's visuals in line with room state. SetBoard
 * applies the board sprite chosen by the static boardSpriteIndex and scales the board to the
 * screen. It then seats playerSize players; each seat gets a color counted from boardSpriteIndex
 * and four new tokens, placed through SetTokenAtThePosition, which turns a path index into a local
 * position. The peer-id methods read MultiPlayerManager.instance.roomPlayers to show, finish or
 * label a seat, ending with the home-path block image and its spin tween. Most state lives in
 * GamePlayManager, GlobalStorage and each seat's PlayerManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class BoardManager
{
    /// <summary>
    /// Seat count used by SetBoard. A value of 2 takes the two-player branches, which skip a seat
    /// and a color; any other value fills seats and colors in order.
    /// </summary>
    public static int playerSize = 2;
    /// <summary>
    /// Chooses the board sprite and is also the first seat's color index. The wrap-at-4 checks keep
    /// the running index in 0–3 only when this starts in that range.
    /// </summary>
    public static int boardSpriteIndex = 0;

    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// Set the board according to trhe board index received from server
    /// </summary>
    public void SetBoard()
    {
        Debug.Log("Into SetBoard");
        // The order matters: sprite, then scale, then seating, so every seat is built on the board
        // as it will be shown.
        GamePlayManager.instance.boardImage.GetComponent<SpriteRenderer>().sprite = (GlobalStorage.instance.differentBoardSprites[boardSpriteIndex]);
        ScreenAdaption();
        InitializePlayerOnBoard(BoardManager.playerSize);
        // Empties the shared queue of stored token-move coroutines once the new seats are in
        // place.
        GamePlayManager.tokenMoveCoroutineStorageQueueList.Clear();
        // The request button and the global chat friend list are refreshed only while the gameplay
        // parent is active. The chat list is cleared and redrawn only for Facebook logins.
        if (UIManager.instance.gamePlayParent.activeSelf == true)
        {
            GamePlayManager.instance.ShowOrHideRequestButtonInGamePlay();

            //Also active Global chat scrollview for Facebook Login user 
            if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
            {
                GlobalChatManager.instance.ClearFriendListOfGlobalChat();
                GlobalChatManager.instance.DrawUIOfFriendListInGamePlayForGlobalChat();
            }
        }
    }

    public void ScreenAdaption()
    {
        Debug.Log("Screen resolution calculation started");
        // Height over width. For example, 2340×1080 gives about 2.1667, and 1.779167 / 2.1667 ≈
        // 0.821, so the board shrinks on taller screens. The scale is exactly 1 when the ratio
        // equals the constant.
        float screenResolutionRatio = (float)Screen.height / Screen.width;
        Debug.Log("RATIO = " + screenResolutionRatio);
        Debug.Log("Calculatde value =" + (1.779167 / screenResolutionRatio));
        float scalevalue = 1.779167f / screenResolutionRatio;
        // Transform.Find returns null if no child is named "LudoBoard", and then setting
        // localScale throws.
        UIManager.instance.gamePlayParent.transform.Find("LudoBoard").transform.localScale = new Vector3(scalevalue, scalevalue, scalevalue);
    }

    /// <summary>
    /// Initialize the player on board.
    /// 1. Add the player in PlayerOnBoard List.
    /// 2. Set his token's position color.
    /// 3. Set the token to the players
    /// </summary>
    public void InitializePlayerOnBoard(int playerSize)
    {
        Debug.Log("Into InitializePlayerOnBoard");
        // Running color index. It starts at boardSpriteIndex and advances once per seat, plus once
        // more for the second seat in two-player mode.
        int diceProfileAndTokenColorIndex = BoardManager.boardSpriteIndex;
        for (int playerIndex = 0; playerIndex < playerSize; playerIndex++)
        {
            // In two-player mode the second seat uses allPlayers[2], not allPlayers[1], so the two
            // players sit at indexes 0 and 2.
            if (playerSize == 2 && playerIndex == 1)
            {
                GamePlayManager.instance.playerOnBoard.Add(GamePlayManager.instance.allPlayers[playerIndex + 1]);
            }
            else
            {
                GamePlayManager.instance.playerOnBoard.Add(GamePlayManager.instance.allPlayers[playerIndex]);
            }



            // Remote seats have their profile shown here only for online-friend games that are not
            // created-room games.
            if (playerIndex != 0 && MultiPlayerManager.isPlayWithOnlineFriend == true && MultiPlayerManager.isPlayWithCreatedRoomFriend == false)
            {
                GamePlayManager.instance.playerOnBoard[playerIndex].GetComponent<PlayerManager>().myProfileParent.SetActive(true);
            }

            // This reads playerOnBoard[playerIndex] right after the Add, which assumes the list
            // was empty when the loop started.
            PlayerManager player = GamePlayManager.instance.playerOnBoard[playerIndex].GetComponent<PlayerManager>();
            player.playerStatus = GamePlayManager.PlayerStatus.PLAYING;
            // Start spots and path come from GlobalStorage and are indexed by the seat's playerId,
            // not by the loop index.
            player.myTokenInitialPosition = GlobalStorage.instance.playerInitialPositions[player.playerId];
            player.myLocalPath = GlobalStorage.instance.playersPathPositions[player.playerId];
            //2 Player Mode
            if (playerSize == 2 && playerIndex == 1)
            {
                // Skips one extra color so the second player takes the color two steps on. For
                // example, with boardSpriteIndex 3, seat 0 gets color 3, the index wraps to 0, and
                // this step moves it to 1 for seat 1.
                diceProfileAndTokenColorIndex++;
                if (diceProfileAndTokenColorIndex == 4)
                {
                    diceProfileAndTokenColorIndex = 0;
                }
                player.myTokensColor = GlobalStorage.instance.playersColors[diceProfileAndTokenColorIndex];
                player.myProfileParent.transform.Find("Image_DiceHandlerBackImage").GetComponent<Image>().sprite = GlobalStorage.instance.diceHolderBackGroundSprites[diceProfileAndTokenColorIndex];
            }
            //4 Player Mode
            else
            {
                player.myTokensColor = GlobalStorage.instance.playersColors[diceProfileAndTokenColorIndex];
                player.myProfileParent.transform.Find("Image_DiceHandlerBackImage").GetComponent<Image>().sprite = GlobalStorage.instance.diceHolderBackGroundSprites[diceProfileAndTokenColorIndex];

                //Set emoji button's and chat button's sprite only for first player
                if (playerIndex == 0)
                {
                    player.myProfileParent.transform.Find("Button_Emoji").GetComponent<Image>().sprite = GlobalStorage.instance.emojiButtonBackGroundSprites[diceProfileAndTokenColorIndex];
                    player.myProfileParent.transform.Find("Button_Chat").GetComponent<Image>().sprite = GlobalStorage.instance.chatButtonBackGroundSprites[diceProfileAndTokenColorIndex];
                }

            }
            // Advances to the next color and wraps 4 back to 0. In four-player mode, starting at
            // 2, this gives colors 2, 3, 0, 1.
            diceProfileAndTokenColorIndex++;
            if (diceProfileAndTokenColorIndex == 4)
            {
                diceProfileAndTokenColorIndex = 0;
            }
            // Tokens are created after myTokensColor is set, because InitializeTokenToPlayer reads
            // it to tint each token's ColorDot.
            InitializeTokenToPlayer(player);
        }
    }

    /// <summary>
    /// 1. Clear the player's token list.
    /// 2. Now create token accourding to the Location Type or Round Type
    /// 3. Final token gameobject will be a child of myTokenParent.
    /// 4. Setting the token's position and Color and passing player data to the Token and Also
    /// 5. Add them in myTokens and playerParent.
    /// </summary>    
    public void InitializeTokenToPlayer(PlayerManager playerObj)
    {
        // This only empties the list. Token GameObjects already under myTokenParent are not
        // destroyed here.
        playerObj.myTokens.Clear();
        // Always four tokens per player, with ids 0–3 matching the indexes into
        // myTokenInitialPosition.
        for (int index = 0; index < 4; index++)
        {
            GameObject token;
            // The prefab depends on the current token type. Both prefabs are expected to carry the
            // TokenHandler on child 0 with a "ColorDot" child.
            if (GamePlayManager.currentTokenType == GamePlayManager.OnlineGamePlayTokenType.LOCATION_TYPE_TOKEN)
            {
                token = GameObject.Instantiate(GamePlayManager.instance.locationTypeTokenPrefab, playerObj.myTokenParent.transform);
            }
            else
            {
                token = GameObject.Instantiate(GamePlayManager.instance.roundTypeTokenPrefab, playerObj.myTokenParent.transform);
            }
            token.name = playerObj.name + "_Token" + index;
            token.transform.GetChild(0).name = "Token " + index + "_Sprite";
            // The handler sits on the sprite child. The instantiated root is its parent, which is
            // what SetTokenAtThePosition moves, while myTokens stores the child.
            TokenHandler tokenHandler = token.transform.GetChild(0).GetComponent<TokenHandler>();
            tokenHandler.myId = index;
            tokenHandler.transform.Find("ColorDot").GetComponent<SpriteRenderer>().color = playerObj.myTokensColor;
            tokenHandler.myPlayer = playerObj.gameObject;
            playerObj.myTokens.Add(tokenHandler.gameObject);
            // New tokens are placed at START_POSITION, which puts each one on its own entry in the
            // player's initial positions.
            SetTokenAtThePosition(playerObj.playerId, tokenHandler.myId, GamePlayManager.START_POSITION);
            token.SetActive(true);
        }
    }

    public void SetTokenAtThePosition(int playerId, int tokenId, int tokenPositionIndex)
    {
        Debug.Log("Into SetTokenAtThePosition = " + playerId + " Token Id = " + tokenId);
        PlayerManager player = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>();
        GameObject tokenGameObject = GamePlayManager.instance.GetToken(playerId, tokenId);

        // The current call stack is captured so the out-of-range report below can show which
        // caller passed the bad index.
        string STACK_TRACE_MESSAGE = "STACK TRACE MESSAGE!";
        StackTrace trace = new StackTrace();
        STACK_TRACE_MESSAGE = trace.ToString();


        if (tokenGameObject != null)
        {
            TokenHandler tokenHandler = tokenGameObject.GetComponent<TokenHandler>();

            // An index past FINAL_POSITION is only reported here. Execution continues, and the
            // index is clamped further down unless it is START_POSITION.
            if (tokenPositionIndex > GamePlayManager.FINAL_POSITION)
            {
                UIManager.instance.PrintCustomExceptionMessageForInformation("BoardManager", "SetTokenAtThePosition", "215", "TOKEN POSITION INDEX Which Passed In Parameter Is Greater Then 56, PlayerId = " + playerId + " & TokenId = " + tokenId + " & tokenPositionIndex = " + tokenPositionIndex
                + " & ISONLINEGAMEPLAYONGOING = " + MultiPlayerManager.isOnlineGamePlayOnGoing + " \n & STACK TRACE ==> " + STACK_TRACE_MESSAGE);


            }

            // Start placement uses the token's id, not the path, so the four tokens land on four
            // separate start spots.
            if (tokenPositionIndex == GamePlayManager.START_POSITION)
            {
                tokenHandler.transform.parent.localPosition = player.myTokenInitialPosition[tokenHandler.myId];
                tokenHandler.currentPositionIndex = tokenPositionIndex;
            }
            else
            {
                // Clamps an over-range index so the myLocalPath lookup below stays on the final
                // spot.
                if (tokenPositionIndex > GamePlayManager.FINAL_POSITION)
                {
                    tokenPositionIndex = GamePlayManager.FINAL_POSITION;
                }
                // This one index is placed from the shared global positions, through
                // GetGlobalPosition, instead of the player's own path.
                if (tokenPositionIndex == GamePlayManager.CIRCULAR_ROUND_LAST_POSITION)
                {
                    int globalPoistionIndex = GamePlayManager.instance.GetGlobalPosition(playerId, tokenPositionIndex, "246");
                    tokenHandler.transform.parent.localPosition = GlobalStorage.instance.globalPositions[globalPoistionIndex];
                    tokenHandler.currentPositionIndex = tokenPositionIndex;
                }
                else
                {
                    // Any other index is used directly on myLocalPath, so it must be a valid index
                    // into that path. A negative value other than START_POSITION would throw.
                    tokenHandler.transform.parent.localPosition = player.myLocalPath[tokenPositionIndex];
                    tokenHandler.currentPositionIndex = tokenPositionIndex;
                }
            }
        }
        else
        {
            // With no token found, nothing is moved and the token's currentPositionIndex keeps its
            // old value.
            UIManager.instance.PrintCustomExceptionMessageForInformation("BoardManager", "SetTokenAtThePosition", "222", "tokenGameObject Is Null ");
        }
    }

    /// <summary>
    /// Active the player and show it's details and set down him on the board.
    /// </summary>
    public void PutPlayerOnToTheBoard(int peerId)
    {
        // The peer id is first mapped to a player id to find the seat object. roomPlayers itself
        // is indexed by peer id.
        GameObject playerObject = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId));
        Debug.Log("PutPlayerOnToTheBoard Puted Player = " + playerObject.name + "Peer Id = " + peerId);
        // Only a peer still in Default status is shown. LEFT and WINNER peers go to the leave or
        // win handling instead, and any other status does neither.
        if (MultiPlayerManager.instance.roomPlayers[peerId].playerStatus == MultiPlayerManager.PlayerStatus.Default)
        {
            playerObject.SetActive(true);
        }
        else if (MultiPlayerManager.instance.roomPlayers[peerId].playerStatus == MultiPlayerManager.PlayerStatus.LEFT)
        {
            GamePlayManager.instance.PlayerLeftTheGame(peerId);
        }
        else if (MultiPlayerManager.instance.roomPlayers[peerId].playerStatus == MultiPlayerManager.PlayerStatus.WINNER)
        {
            GamePlayManager.instance.PlayerWinTheGame(peerId);
        }
        // Profile data is set for every status, including players who have left or won.
        SetPlayerProfileDataOnBoard(peerId);
    }

    /// <summary>
    /// Set new players data on to the board
    /// </summary>    
    public void SetPlayerProfileDataOnBoard(int peerId)
    {
        Debug.Log("Into SetPlayerProfileDataOnBoard = " + peerId);
        int playerId = GamePlayManager.instance.GetPlayerId(peerId);
        PlayerManager player = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>();
        player.myProfileParent.SetActive(true);

        //Setting Player Profile Pic
        if (MultiPlayerManager.instance.roomPlayers[peerId].loginType == "Guest")
        {
            if (MultiPlayerManager.instance.roomPlayers[peerId].userDpIndex < EditProfileManager.instance.allProfileAvatars.Length)
            {
                player.myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>().texture = EditProfileManager.instance.allProfileAvatars[MultiPlayerManager.instance.roomPlayers[peerId].userDpIndex];
            }
            else
            {

                player.myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>().texture = UIManager.instance.defaultDpForUser;
            }
        }
        else if (MultiPlayerManager.instance.roomPlayers[peerId].loginType == "Facebook")
        {
            // The default picture is set first so the seat shows something until SetFacebookUserDp
            // changes it. Login types other than Guest and Facebook leave the picture unchanged.
            RawImage profilePicReference = player.myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>();
            profilePicReference.texture = UIManager.instance.defaultDpForUser;
            UserManager.instance.SetFacebookUserDp(MultiPlayerManager.instance.roomPlayers[peerId].userID, profilePicReference, MultiPlayerManager.instance.roomPlayers[peerId].userDpIndex);
        }

        //SetPlayer Name
        player.myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = MultiPlayerManager.instance.roomPlayers[peerId].userName;

        //SetInteractable of Profile Button
        if (peerId != MultiPlayerManager.PEER_ID && MultiPlayerManager.instance.roomPlayers[peerId].playerStatus == MultiPlayerManager.PlayerStatus.Default)
        {
            player.myProfileParent.transform.Find("Image_ProfileBack").GetComponent<Button>().interactable = true;
        }


        // For the local peer the profile button is always enabled, while the undo-dice button is
        // disabled and its timer is hidden.
        if (peerId == MultiPlayerManager.PEER_ID)
        {
            player.myProfileParent.transform.Find("Image_ProfileBack").GetComponent<Button>().interactable = true;
            player.myProfileParent.transform.Find("Button_UndoDice").GetComponent<Button>().interactable = false;
            player.myProfileParent.transform.Find("Button_UndoDice/Image_UndoTimer").gameObject.SetActive(false);
        }

        //Set Homepath block image's active or deactive according to online game play mode(Quick,Tournment)
        SetHomePathBlockImageActiveOrDeactiveForOnlineGamePlayMode(peerId);
    }


    /// <summary>
    /// Set Homepath block image's active or deactive according to online game play mode(Quick,Tournment)
    /// </summary>    
    public void SetHomePathBlockImageActiveOrDeactiveForOnlineGamePlayMode(int peerId)
    {
        Debug.Log("Into SetHomePathBlockImageActiveOrDeactiveForOnlineGamePlayMode");
        int playerId = GamePlayManager.instance.GetPlayerId(peerId);
        // In quick mode the home-path permission comes from room data. The block image and its
        // spin are shown exactly when entry is not allowed.
        if (MultiPlayerManager.onlineGamePlayMode == MultiPlayerManager.OnlineGamePlayMode.QUICK_MODE)
        {
            bool flag = MultiPlayerManager.instance.roomPlayers[peerId].isAllowTokenToEnterIntoHomePath;
            GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAllowToEnterTokenIntoHomePath = flag;
            GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myPathBlockImage.SetActive(!flag);
            DoHomePathBlockImageRotateAnimation(playerId, !flag);
        }
        else   //For Tournment Mode
        {
            GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAllowToEnterTokenIntoHomePath = false;
            GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myPathBlockImage.SetActive(false);
            DoHomePathBlockImageRotateAnimation(playerId, false);
        }
    }


    /// <summary>
    ///Do Home path block image rotate animation
    /// </summary>   
    public void DoHomePathBlockImageRotateAnimation(int playerId, bool flag)
    {
        Debug.Log("DoHomePathBlockImageRotateAnimation = " + flag);
        if (flag == true)
        {
            GameObject myPathBlockImage = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myPathBlockImage;
            // Running tweens are cancelled and the rotation is reset first, so repeated calls
            // don't stack spins or start from a tilted angle.
            LeanTween.cancel(myPathBlockImage);
            myPathBlockImage.transform.rotation = Quaternion.identity;
            // Turns the image 180° around Z every second, with a loop count of -1 so it repeats
            // until cancelled.
            LeanTween.rotateZ(myPathBlockImage, (180), 1).setLoopCount(-1);
        }
        else
        {
            GameObject myPathBlockImage = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myPathBlockImage;
            LeanTween.cancel(myPathBlockImage);
            myPathBlockImage.transform.rotation = Quaternion.identity;
        }
    }


    /// <summary>
    /// Set Interactable of Gift and Profile Button Of Players if any player left the game. 
    /// </summary>    
    public void SetInteractableOfGiftAndProfileButtonOfPlayers(int peerId)
    {
        Debug.Log("Into SetInteractableOfGiftAndProfileButtonOfPlayers = " + peerId);
        PlayerManager player = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>();
        //Set profile and gift buttons interactable if player is still in the game
        if (MultiPlayerManager.instance.roomPlayers[peerId].playerStatus == MultiPlayerManager.PlayerStatus.Default)
        {
            player.myProfileParent.transform.Find("Image_ProfileBack").GetComponent<Button>().interactable = true;
            player.myProfileParent.transform.Find("Button_GiftBox").GetComponent<Button>().interactable = true;
        }
    }
}
