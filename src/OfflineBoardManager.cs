/*
 * Sets up the offline board before play. SetBoard applies the board sprite chosen by the static
 * boardSpriteIndex and scales the board to the screen's aspect ratio. It then places playerSize
 * players, giving each start slots, a path, a colour, human or computer mode, four new tokens and
 * profile labels, and the game starts once all seats are done. Both statics must be set before
 * SetBoard runs. Tokens are placed through SetTokenAtThePosition, which finds players by playerId
 * in allPlayers, and quick mode blocks each placed player's home path with a looping rotation.
 */
using UnityEngine;

public class OfflineBoardManager
{
    /// <summary>
    /// Number of seats filled by InitializePlayerOnBoard; with 2, the second seat takes
    /// allPlayers[2] rather than allPlayers[1].
    /// </summary>
    public static int playerSize=2;
    /// <summary>
    /// Picks the board sprite and is also the colour index of the first seat; the colour counter
    /// only wraps when it reaches exactly 4.
    /// </summary>
    public static int boardSpriteIndex;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// The sprite and scale are applied before players are placed, and InitializePlayerOnBoard ends
    /// with StartGame, so the request-button and chat refresh below happen after the game has
    /// started.
    /// </summary>
    public void SetBoard()
    {
        Debug.Log("Into SetBoard");
        OfflineGamePlayManager.instance.boardImage.GetComponent<SpriteRenderer>().sprite =GlobalStorage.instance.differentBoardSprites[boardSpriteIndex];
        ScreenAdaption();
        InitializePlayerOnBoard(playerSize);
        // The UI refresh only happens while the offline gameplay panel is active, and the global
        // chat friend list is rebuilt only for Facebook logins.
        if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            OfflineGamePlayManager.instance.ShowOrHideRequestButtonInOfflineGamePlay();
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
        // Height over width; the float cast keeps the division from being done in integers.
        float screenResolutionRatio = (float)Screen.height / Screen.width;
        Debug.Log("RATIO = " + screenResolutionRatio);
        Debug.Log("Calculatde value =" + (1.779167 / screenResolutionRatio));
        // The constant divided by the ratio: a 1080x1920 screen (ratio 1.7778) scales by about
        // 1.0008, while a taller 1080x2340 screen (ratio 2.1667) scales by about 0.821, so taller
        // screens shrink the board uniformly.
        float fScaleMultiplier = 1.779167f /screenResolutionRatio;
        // GameObject.Find only searches active objects by name, so an active object called
        // "OfflineLudoBoard" must exist when this runs.
        GameObject.Find("OfflineLudoBoard").transform.localScale = new Vector3(fScaleMultiplier,fScaleMultiplier,fScaleMultiplier);
    }

    public void InitializePlayerOnBoard(int playerSize)
    {
        Debug.Log("Into InitializePlayerOnBoard");
        // Colours start at the board index and advance one step per seat.
        int currentColourIndex = boardSpriteIndex;
        // Each pass appends one player to playerOnBoard and then reads playerOnBoard[i], which is
        // that player only if the list was empty on entry.
        for (int i = 0; i < playerSize; i++)
        {
            Debug.Log("Player = " + i);
            // Seat mapping: with 4 players, seats 0 to 3 take allPlayers[0] to allPlayers[3]; with
            // 2, seat 0 takes allPlayers[0] and seat 1 takes allPlayers[2], skipping
            // allPlayers[1].
            if(playerSize ==2 && i==1)
            {
                OfflineGamePlayManager.instance.playerOnBoard.Add(OfflineGamePlayManager.instance.allPlayers[i+1]);
            }
            else
            {
                OfflineGamePlayManager.instance.playerOnBoard.Add(OfflineGamePlayManager.instance.allPlayers[i]);
            }
            OfflinePlayerManager tempPlayer = OfflineGamePlayManager.instance.playerOnBoard[i].GetComponent<OfflinePlayerManager>();

            // Start slots and path are looked up by the player's own playerId, not by seat number.
            tempPlayer.myTokenInitialPosition = GlobalStorage.instance.playerInitialPositions[tempPlayer.playerId];
            tempPlayer.myLocalPath = GlobalStorage.instance.playersPathPositions[tempPlayer.playerId];

            // In a two-player game the second seat skips a colour to match the skipped player.
            // Example with boardSpriteIndex 1: seat 0 gets colour 1 and the counter becomes 2;
            // seat 1 bumps it to 3 and takes colour 3. With four players the colours run 1, 2, 3,
            // 0.
            if (playerSize == 2 && i==1)
            {
                currentColourIndex = currentColourIndex + 1;
                if(currentColourIndex==4)
                {
                    currentColourIndex = 0;
                }
                tempPlayer.myTokensColor = GlobalStorage.instance.playersColors[currentColourIndex];
                tempPlayer.myProfileParent.transform.Find("Image_DiceHandlerBackImage").GetComponent<UnityEngine.UI.Image>().sprite = GlobalStorage.instance.diceHolderBackGroundSpritesForOfflineGamePlayMode[currentColourIndex];

            }
            else
            {
                tempPlayer.myTokensColor = GlobalStorage.instance.playersColors[currentColourIndex];
                tempPlayer.myProfileParent.transform.Find("Image_DiceHandlerBackImage").GetComponent<UnityEngine.UI.Image>().sprite = GlobalStorage.instance.diceHolderBackGroundSpritesForOfflineGamePlayMode[currentColourIndex];

            }


            
            // Advance for the next seat, wrapping 4 back to 0 so the colour arrays are read at
            // indices 0 to 3.
            currentColourIndex++;

            if (currentColourIndex == 4)
            {
                currentColourIndex = 0;
            }

            //playerID = i means first player is a local player  else computer 
            // set player mode for computer or local player

            if (OfflineGamePlayManager.currentGamePlayWithLocalOrComputer == OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER && i!=0)
            {
                tempPlayer.playerMode = OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER;
            }
            else
            {
                tempPlayer.playerMode = OfflinePlayerManager.OfflinePlayerMode.LOCAL_PLAYER;
            }

            //Remove Button setActiove false if playerSize==2
            if(OfflineGamePlayManager.currentGamePlayWithLocalOrComputer == OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_LOCAL_PLAYER)
            {
                if (playerSize != 2)
                {
                    tempPlayer.myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(true);
                }
                else
                {
                    tempPlayer.myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
                }
            }
            else
            {
                tempPlayer.myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
            }

                // Tokens are created after the colour is set, since each token's colour dot copies
                // myTokensColor.
                InitializeTokenToPlayer(tempPlayer);

            tempPlayer.gameObject.SetActive(true);
            tempPlayer.myProfileParent.SetActive(true);
            // Must follow the mode assignment above, because the profile labels are chosen from
            // playerMode.
            SetPlayerProfileOnTheBoard(tempPlayer.gameObject, i);
        }

        // Called once, after every seat is set up.
        OfflineGamePlayManager.instance.StartGame();
    }

    /// <summary>
    /// Builds four tokens for one player; the player's colour, playerId and start slots must
    /// already be set.
    /// </summary>
    public void InitializeTokenToPlayer(OfflinePlayerManager playerObj)
    {
        Debug.Log("Into InitializeTokenToPlayer = "+playerObj.gameObject.name);
        for (int i = 0; i < 4; i++)
        {
            GameObject tempObject;
            if (OfflineGamePlayManager.currentTokenType == OfflineGamePlayManager.OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN)
            {
                tempObject = Object.Instantiate(OfflineGamePlayManager.instance.locationTypeTokenPrefab, playerObj.myTokenParent.transform);
            }
            else
            {
                tempObject = Object.Instantiate(OfflineGamePlayManager.instance.roundTypeTokenPrefab, playerObj.myTokenParent.transform);

            }
            tempObject.name = playerObj.name + "_Token" + i;
            // The handler sits on the prefab's first child: that child goes into myTokens, while
            // the prefab root is what SetTokenAtThePosition moves.
            tempObject.transform.GetChild(0).name = "Token " + i + "_Sprite";

            OfflineTokenHandler tempToken = tempObject.transform.GetChild(0).GetComponent<OfflineTokenHandler>();
            tempToken.myId = i;
            tempToken.transform.Find("ColorDot").GetComponent<SpriteRenderer>().color = playerObj.myTokensColor;
            tempToken.myPlayer = playerObj.gameObject;
            // Added before positioning, because SetTokenAtThePosition reads myTokens[tokenId]; the
            // list index matches myId only when myTokens was empty beforehand.
            playerObj.myTokens.Add(tempToken.gameObject);
            //Set Initial Position at the start
           SetTokenAtThePosition(playerObj.playerId, tempToken.myId, OfflineGamePlayManager.START_POSITION);
            tempObject.SetActive(true);
        }
    }

    //player id, token id and position index
    public void SetTokenAtThePosition(int playerId, int tokenId, int tokenPositionIndex)
    {
        // Players are looked up in allPlayers by playerId, not in playerOnBoard, and tokens by
        // their position in myTokens; the token's parent, the instantiated prefab root, is what
        // moves.
        Debug.Log("Into SetTokenAtThePosition");

        OfflinePlayerManager tempOfflinePlayerManager = OfflineGamePlayManager.instance.allPlayers[playerId].GetComponent<OfflinePlayerManager> ();
        var tempToken = tempOfflinePlayerManager.GetComponent<OfflinePlayerManager>().myTokens[tokenId].GetComponent<OfflineTokenHandler>();
        // START_POSITION puts the token on its own home slot, indexed by token id; any other value
        // is taken as an index into the player's own path.
        if (tokenPositionIndex == OfflineGamePlayManager.START_POSITION)
        {
            tempToken.transform.parent.localPosition = tempOfflinePlayerManager.myTokenInitialPosition[tempToken.myId];
            tempToken.currentPositionIndex = OfflineGamePlayManager.START_POSITION;
        }
        else
        {
            tempToken.transform.parent.localPosition = tempOfflinePlayerManager.myLocalPath[tokenPositionIndex];
            tempToken.currentPositionIndex = tokenPositionIndex;
        }
    }

    //players profile set on the board acc to the board
    public void SetPlayerProfileOnTheBoard(GameObject playerObj, int indexNo)
    {
        // Three label cases. A computer seat shows "Computer n" using the zero-based seat, so seat
        // 1 shows "Computer 1". The human against the computer shows "You" with no visibility
        // changes. In local play the seats show "Player 1" upward.
        Debug.Log("Into SetPlayerProfileOnTheBoard");
        if (playerObj.GetComponent<OfflinePlayerManager>().playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER)
        {
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").gameObject.SetActive(false);
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_ComputerName").gameObject.SetActive(true);
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_ComputerName").GetComponent<UnityEngine.UI.Text>().text = "Computer " + (indexNo);
        }
        else if(OfflineGamePlayManager.currentGamePlayWithLocalOrComputer == OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER)
        {
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<UnityEngine.UI.Text>().text ="You";
        }
        else
        {
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_ComputerName").gameObject.SetActive(false);
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").gameObject.SetActive(true);
            playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<UnityEngine.UI.Text>().text = "Player " + (indexNo + 1);
        }

        playerObj.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Image_DiceHandlerBackImage").gameObject.SetActive(true);

        // The home-path block is keyed by playerId, not by seat index.
        int tempIndex = playerObj.GetComponent<OfflinePlayerManager>().playerId;
        // Set Active/Deactive pathBlockImage of this player
        SetHomePathBlockImageActiveOrDeactiveForOfflineGamePlayMode(tempIndex);
    }

    /*
    Set Active/Deactive pathBlockImage of this player if game mode is QUICK_MODE then ActiveBlockImageAndSetFlagToFalse  and do Rotate animations 
    else DeactiveBlockImageAndSetFlagToTrue
    */
    public void SetHomePathBlockImageActiveOrDeactiveForOfflineGamePlayMode(int playerId)
    {
        // Quick mode bars the home path and starts the block image spinning; any other mode opens
        // the path, hides the image and stops the spin.
        Debug.Log("Into SetHomePathBlockImageActiveOrDeactiveForOfflineGamePlayMode");
        OfflinePlayerManager tempOfflinePlayerManager = OfflineGamePlayManager.instance.GetPlayer(playerId).GetComponent<OfflinePlayerManager>();

        if (OfflineGamePlayManager.offlineGamePlayMode == OfflineGamePlayManager.OfflineGamePlayMode.QUICK_MODE)
        {
            Debug.Log("INTO IF QUICK_MODE");
            tempOfflinePlayerManager.isAllowToEnterTokenIntoHomePath = false;
            tempOfflinePlayerManager.myPathBlockImage.SetActive(true);

            DoHomePathBlockImageRotateAnimation(playerId, true);

        }
        else
        {
            Debug.Log("INTO ELSE");
            tempOfflinePlayerManager.isAllowToEnterTokenIntoHomePath = true;
            tempOfflinePlayerManager.myPathBlockImage.SetActive(false);

            DoHomePathBlockImageRotateAnimation(playerId, false);
        }
    }

    /// <summary>
    /// When true, this starts a 180-degree Z rotation over one second that repeats without end
    /// (loop count -1). When false, it cancels every LeanTween on the image and resets it to
    /// identity rotation.
    /// </summary>
    public void DoHomePathBlockImageRotateAnimation(int playerId, bool flag)
    {
        Debug.Log("DoHomePathBlockImageRotateAnimation = "+flag);
        if (flag)
        {
            GameObject tempGameObject = OfflineGamePlayManager.instance.GetPlayer(playerId).GetComponent<OfflinePlayerManager>().myPathBlockImage;
            LeanTween.rotateZ(tempGameObject, 180, 1).setLoopCount(-1);
        }
        else
        {
            GameObject tempGameObject = OfflineGamePlayManager.instance.GetPlayer(playerId).GetComponent<OfflinePlayerManager>().myPathBlockImage;

            LeanTween.cancel(tempGameObject);
            tempGameObject.transform.rotation = Quaternion.identity;

        }
    }
}
