/*
 * Runs a local game of Ludo. It starts the first turn and, after each dice roll, works out which
 * of the current player's four tokens may move. It animates the chosen token square by square,
 * settles captures and stacking on the landing square, and then passes the turn on, grants another
 * roll or ends the game. Static fields such as currentPlayerTurn, currentPlayerTurnIndex, the game
 * mode, the token type and the opponent kind are shared with the dice, token and computer-player
 * scripts. A move runs CheckMovableToken once OfflineDiceHandler.diceValue is set, then
 * MakeTokenMove (started by StartMakeTokenMoveCoroutine), CheckTokenOnSameSquare, and finally
 * ChangeTurn, DoCurrentPlayerTurnAgain or CheckGameOver. Positions are per-player path indices,
 * which GetGlobalPosition turns into shared board squares so that tokens of different players can
 * be compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts reach this manager through it; if more than one instance
    /// wakes, the last one to run Awake is kept.
    /// </summary>
    public static OfflineGamePlayManager instance;

    [Header("Ludo Board")]
    public GameObject offlineLudoBoard;
    public GameObject boardImage;
    public GameObject mainMenuParent;

    [Header("Offline Game Play Upper Panel References")]
    public Button friendGamePlayRequestButtonInOfflineGamePlay;

    [Header("Tokens Information")]
    public GameObject locationTypeTokenPrefab;
    public GameObject roundTypeTokenPrefab;
    /// <summary>
    /// Scratch list that each CheckTokenOnSameSquare call clears and refills and PutTokensTogether
    /// then reads, so its contents only describe the square from the latest check.
    /// </summary>
    public List<GameObject> tokensToPutTogetherList;

    [Header("All Player's Information")]
    public List<GameObject> allPlayers;
    /// <summary>
    /// Players still in the turn rotation. ChangeTurn cycles over this list, CheckGameOver removes
    /// winners from it, and CheckTokenOnSameSquare looks only at these players' tokens.
    /// </summary>
    public List<GameObject> playerOnBoard;
    /// <summary>
    /// Players in finishing order; CheckGameOver appends each winner and then the last player left,
    /// and slot i of the game-over panel shows entry i.
    /// </summary>
    public List<GameObject> winPlayerList; //Win player List

    [Header("Remove Player Confirmation Panel Reference")]
    public GameObject removePlayerConfirmationPanelRef;

    public static GameObject currentPlayerTurn;
    /// <summary>
    /// Index into playerOnBoard as advanced by ChangeTurn; CheckGameOver lowers it by one before
    /// removing a winner so the next increment lands on the right player.
    /// </summary>
    public static int currentPlayerTurnIndex;

    #region ENUMS

    public enum OfflineGamePlayWithLocalOrComputer { //enum for keeping track of the game type between our local user or the computer
        NOT_PLAYING,
        WITH_LOCAL_PLAYER,
        WITH_COMPUTER_PLAYER
    }

    public enum OfflineGamePlayMode { //enum for keeping track of the game play mode like classic mode , quick mode and also master mode 
        CLASSIC_MODE,
        QUICK_MODE,
        MASTER_MODE
    }

    public enum OfflineGamePlayTokenType { //enum for generalizing tokens type like location pin or round coin type
        LOCATION_TYPE_TOKEN,
        ROUND_TYPE_TOKEN
    }

    public enum PlayerStatus {
        PLAYING,
        LEFT,
        WIN,
        AUTO //for making a player move when he is playing with a automatic mode
    }

    #endregion
    #region CONSTANTS

    [Header("Constants")]
    public const int START_POSITION = -1;
    /// <summary>
    /// Last index of a player's own path; a move is allowed only if it ends at or before this
    /// index.
    /// </summary>
    public const int FINAL_POSITION = 56;
    /// <summary>
    /// Marker index used in quick mode for a token held on its player's last common square; the
    /// next step in MakeTokenMove wraps it to 0, and GetGlobalPosition maps it to a fixed square
    /// per player.
    /// </summary>
    public const int CIRCULAR_ROUND_LAST_POSITION = -2;

    #endregion

    public static OfflineGamePlayWithLocalOrComputer currentGamePlayWithLocalOrComputer;
    public static OfflineGamePlayMode offlineGamePlayMode;
    public static OfflineGamePlayTokenType currentTokenType;

    /// <summary>
    /// Chooses moves and rolls the dice for computer-controlled players; CheckMovableToken,
    /// ChangeTurn and DoCurrentPlayerTurnAgain hand it the turn.
    /// </summary>
    OfflineComputerPlayerLogicManager offlineComputerPlayerLogicManagerObj = new OfflineComputerPlayerLogicManager();
    /// <summary>
    /// Handle to the running MakeTokenMove, kept so StopMakeTokenMoveCoroutine can halt a move when
    /// the game is reset; it is null when no move is running.
    /// </summary>
    public static Coroutine makeTokenMoveCoroutineRef;

    private void Awake () {
        instance = this;
    }

    void Start () {

    }

    void Update () {

        //======ANDROID BACK BUTTON ACTION=============
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape (the Android back key) opens the confirmation panel when no panel is stacked.
            // On the game-over panel it closes it and returns to the main menu. Otherwise it
            // closes the top panel unless that is the confirmation, progress or message dialogue
            // panel, which stay open.
            if (StackManager.stack.Count == 0) {
                UIManager.instance.OpenPanel(UIManager.instance.confirmationPanel);
            } else if (StackManager.instance.Peek() == UIManager.instance.gameOverPanelParent) {
                UIManager.instance.CloseCurrentActivePanel();
                UIManager.instance.BackToTheMainMenu();
            } else if (StackManager.instance.Peek() != UIManager.instance.confirmationPanel && StackManager.instance.Peek() != UIManager.instance.progressPanel && StackManager.instance.Peek() != UIManager.instance.messageDialoguePanel) {
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
        //=======BACK BUTTON ACTION ENDS ==============
    }

    /// <summary>
    /// Shows or hide request button in offline game play.
    /// </summary>
    public void ShowOrHideRequestButtonInOfflineGamePlay() {
        // Shows the request button only when there is at least one request and writes the count on
        // its badge.
        Debug.Log("Into ShowOrHideRequestButtonInOfflineGamePlay");

        // The count is the parent's child count minus one: three children give 2, so the button
        // shows with "2"; a single child gives 0 and hides it.
        int friendRequestCount = (UIManager.instance.friendRequestContentParentRef.transform.childCount - 1);
        if (friendRequestCount > 0) {
            friendGamePlayRequestButtonInOfflineGamePlay.gameObject.SetActive(true);
        } else {
            friendGamePlayRequestButtonInOfflineGamePlay.gameObject.SetActive(false);
        }
        // The badge text is updated even when the button is hidden, so it never shows a stale
        // count when it reappears.
        friendGamePlayRequestButtonInOfflineGamePlay.transform.Find("Image_FriendRequestCountBackImage/Text_NoOfRequests").GetComponent<Text>().text = (string.Empty + friendRequestCount);
    }

    public void StartGame () {
        // Opens the game with allPlayers[0] and index 0, turning on its dice object, the dice
        // collider that takes taps, and its turn arrow.
        Debug.Log("GAME START");
        currentPlayerTurnIndex = 0;
        currentPlayerTurn = allPlayers[currentPlayerTurnIndex];
        currentPlayerTurn.transform.Find("DiceHandller").gameObject.SetActive(true);
        currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = true;
        DoTurnIndicatorAnimationForOfflineGamePlay(true, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
    }

    public void CheckMovableToken () {
        // Works out which of the current player's tokens can use OfflineDiceHandler.diceValue. A
        // token on the board can move if its index plus the dice stays within FINAL_POSITION; a
        // yard token needs a 6. For example, a token at 53 can move with a 3 (56) but not with a 4
        // (57).
        List<GameObject> movableToken = new List<GameObject>();
        OfflinePlayerManager player = currentPlayerTurn.GetComponent<OfflinePlayerManager>();
        // Assumes each player has exactly four tokens in myTokens.
        for (int i = 0; i < 4; i++) {
            OfflineTokenHandler token = player.myTokens[i].GetComponent<OfflineTokenHandler>();
            if (token.currentPositionIndex != START_POSITION && (token.currentPositionIndex + OfflineDiceHandler.diceValue) <= FINAL_POSITION) { //Check Is Token a Movable Token
                movableToken.Add(token.gameObject);
            } else if (token.currentPositionIndex == START_POSITION && OfflineDiceHandler.diceValue == 6) {
                movableToken.Add(token.gameObject);
            }
        }
        // With nothing to move, a 6 still earns another roll and any other value passes the turn,
        // both after 0.5 s through Invoke by method name.
        if (movableToken.Count == 0) {
            if (OfflineDiceHandler.diceValue == 6) {
                Invoke("DoCurrentPlayerTurnAgain", 0.5f);
            } else {
                Invoke("ChangeTurn", 0.5f);
            }
        } else if (movableToken.Count == 1) {
            // A single movable token is moved at once without asking the player.
            movableToken[0].GetComponent<OfflineTokenHandler>().TokenTapped();
        } else if (movableToken.Count > 1) {
            // If every movable token sits on the same index, any choice gives the same result, so
            // the first one is moved. For example, two yard tokens with a 6 both have index -1.
            bool isPositionIndexSame = true;
            for (int j = 1; j < movableToken.Count; j++) {
                if (movableToken[j].GetComponent<OfflineTokenHandler>().currentPositionIndex != movableToken[0].GetComponent<OfflineTokenHandler>().currentPositionIndex) {
                    isPositionIndexSame = false;
                    break;
                }
            }
            if (!isPositionIndexSame) {
                // When the choice matters, a computer player decides through its logic object,
                // while a human gets the tokens highlighted and made tappable.
                if (player.playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER) {
                    offlineComputerPlayerLogicManagerObj.CheckComputerTokenMovePosibilities(movableToken);
                } else {
                    DoMovableTokenAnimation(movableToken);
                }
            } else {
                movableToken[0].GetComponent<OfflineTokenHandler>().TokenTapped();
            }
        }
    }

    public void DoMovableTokenAnimation (List<GameObject> movableToken) {
        // Readies each movable token for tapping. It sets full scale, which undoes any stacked
        // shrink, and enables its collider. It spins its anim chip 180 degrees every 0.5 s in an
        // endless loop (loop count -1). The chip is switched on only for round tokens.
        for (int i = 0; i < movableToken.Count; i++) {
            movableToken[i].transform.localScale = Vector3.one;
            movableToken[i].GetComponent<BoxCollider2D>().enabled = true;
            GameObject animChip = movableToken[i].GetComponent<OfflineTokenHandler>().tokenAnimChip;
            if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
                animChip.SetActive(true);
            }
            LeanTween.rotateZ(animChip, 180f, .5f).setLoopCount(-1);
        }
    }

    public void StopMovableTokenAnimation () {
        // Undoes DoMovableTokenAnimation on all four of the current player's tokens, so it must
        // run while currentPlayerTurn is still the moving player.
        Debug.Log("Into StopMovableTokenAnimation");
        for (int i = 0; i < 4; i++) {
            GameObject tokenRef = currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTokens[i];
            tokenRef.GetComponent<BoxCollider2D>().enabled = false;
            LeanTween.cancel(tokenRef.GetComponent<OfflineTokenHandler>().tokenAnimChip);
            if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
                tokenRef.GetComponent<OfflineTokenHandler>().tokenAnimChip.SetActive(false);
            }
            tokenRef.GetComponent<OfflineTokenHandler>().tokenAnimChip.transform.rotation = new Quaternion(0, 0, 0, 0);
            // DoMovableTokenAnimation reset the scale of stacked tokens, so any stacked token not
            // yet home is stacked again by checking its square with captures disabled.
            if (tokenRef.GetComponent<OfflineTokenHandler>().isTokenTogetherOnSameSquare && tokenRef.GetComponent<OfflineTokenHandler>().currentPositionIndex != FINAL_POSITION) {
                int movedTokenGlobalPosition = GetGlobalPosition(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, tokenRef.GetComponent<OfflineTokenHandler>().currentPositionIndex);
                CheckTokenOnSameSquare(movedTokenGlobalPosition, false);
            }
        }
    }

    public void StartMakeTokenMoveCoroutine (int playerId, int tokenId, int tokenToReachPositionIndex, int stepToMoveToken) {
        Debug.Log("Into StartMakeTokenMove Coroutine");
        // Keeps the handle so the move can be stopped from StopMakeTokenMoveCoroutine.
        makeTokenMoveCoroutineRef = StartCoroutine(MakeTokenMove(playerId, tokenId, tokenToReachPositionIndex, stepToMoveToken));
    }

    public IEnumerator MakeTokenMove (int playerId, int tokenId, int tokenToReachPositionIndex, int stepToMoveToken) {
        Debug.Log("Into MakeTokenMove");
        // Moves one token stepToMoveToken squares towards tokenToReachPositionIndex, one step
        // every 0.2 s, and then settles captures, finishing and whose turn comes next.
        GameObject tokenToMove = GetToken(playerId, tokenId);
        OfflineTokenHandler tokenObj = tokenToMove.GetComponent<OfflineTokenHandler>();
        int tempTokenPositionIndex = tokenObj.currentPositionIndex;
        // The starting index decides whether this is a yard exit. A token leaving START_POSITION
        // breaks out of the step loop after the first step, so it goes only to index 0 whatever
        // stepToMoveToken is.
        int fromWhereTokenDepartedPositionIndexForCheckBreakLoopOrNot = tokenObj.currentPositionIndex;
        // The destination is stored before any animation, so square checks made during or after
        // the move already see the token at its target.
        tokenObj.currentPositionIndex = tokenToReachPositionIndex;

        // A token leaving a stack gets back its full size and normal layers. Its old square is
        // then checked again with captures disabled so the tokens left behind are rearranged
        // without it. The token itself is no longer counted there because its index has already
        // changed.
        if (tempTokenPositionIndex != START_POSITION && tokenObj.isTokenTogetherOnSameSquare) {
            tokenObj.isTokenTogetherOnSameSquare = false;
            tokenToMove.transform.localPosition = new Vector3(0, 0, 0);
            tokenToMove.transform.localScale = new Vector3(1, 1, 1);
            tokenToMove.transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_9");
            tokenToMove.transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_9");
            if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN) {
                tokenToMove.transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = ("Default");
            } else if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
                tokenToMove.transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_9");
                tokenToMove.transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_9");
            }
            int resetTokenGlobalPosition = GetGlobalPosition(playerId, tempTokenPositionIndex);
            CheckTokenOnSameSquare(resetTokenGlobalPosition, false);
        }

        yield return new WaitForSeconds(0.2f);

        // Draws the moving token above everything else while it travels; it goes back to TSL_9
        // after the loop.
        GiveTokenSortingLayerAtTokenMoveTime(tokenToMove, "HighestLayer");

        for (int i = 0; i < stepToMoveToken; i++) {
            // The quick-mode marker (-2) is followed by index 0, so a token held on its last
            // common square keeps circling the board.
            if (tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION) {
                tempTokenPositionIndex = 0;
            } else {
                tempTokenPositionIndex++;
            }
            Debug.Log("======> Moving Token tempTokenPositionIndex = " + tempTokenPositionIndex);
            // A step past FINAL_POSITION does not move the token or pause.
            if (tempTokenPositionIndex <= FINAL_POSITION) {
                if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
                    tokenToMove.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                }
                // In quick mode a player who has not captured yet may not enter the home path.
                // Instead of index 51 the token goes to the player's last common square and is
                // marked as CIRCULAR_ROUND_LAST_POSITION, so it keeps circling.
                if (tempTokenPositionIndex == 51 && offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE && GetPlayer(playerId).GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath == false) { //this condition is created for (50) to (0)(51) switching because every player has his own home path
                    Debug.LogError("Token Is Going To The 51 Posittion Index Into The Quick Mode");
                    int global = GetGlobalPosition(playerId, CIRCULAR_ROUND_LAST_POSITION);
                    LeanTween.moveLocal(tokenToMove.transform.parent.gameObject, GlobalStorage.instance.globalPositions[global], 0.1f).setEase(LeanTweenType.linear);
                    tempTokenPositionIndex = CIRCULAR_ROUND_LAST_POSITION;
                } else {
                    // Each player's myLocalPath is indexed by that player's own path index, and
                    // the parent object is what travels.
                    LeanTween.moveLocal(tokenToMove.transform.parent.gameObject, tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myLocalPath[tempTokenPositionIndex], 0.1f).setEase(LeanTweenType.linear);
                }
                if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN) {
                    Anim(tokenToMove.transform.parent.gameObject);
                    if (fromWhereTokenDepartedPositionIndexForCheckBreakLoopOrNot != START_POSITION) {
                        // The step effect is drawn on the square just left. In quick mode a token
                        // at the marker has just come from 50. Index 0 here can only follow the
                        // marker, because yard exits skip this block. Its effect uses the marker's
                        // global square, since the local path has no entry for -2. For example,
                        // player 2 gets global square 25.
                        int effectPos = tempTokenPositionIndex - 1;
                        bool changeCoordinateFlag = false;
                        if (offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE) {
                            if (tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION) {
                                effectPos = 50;
                            } else if (tempTokenPositionIndex == 0) {
                                effectPos = CIRCULAR_ROUND_LAST_POSITION;
                                changeCoordinateFlag = true;
                            }
                        }
                        Vector3 effectPosition;
                        if (changeCoordinateFlag) {
                            int globalCoordinate = GetGlobalPosition(playerId, effectPos);
                            effectPosition = GlobalStorage.instance.globalPositions[globalCoordinate];
                        } else {
                            effectPosition = tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myLocalPath[effectPos];
                        }
                        // Path and global positions are local to the board, so they are turned
                        // into world space before the effect is placed.
                        Vector3 instantiatePosition = offlineLudoBoard.transform.TransformPoint(effectPosition);
                        EffectsManager.instance.PlayPlayerStepEffect(tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myTokensColor, instantiatePosition);
                    }
                }
                SoundManager.instance.PlaySound(SoundManager.instance.tokenMove);
                yield return new WaitForSeconds(0.2f);
                // Ends the loop after the first step of a yard exit, as set up by the starting
                // index above.
                if (fromWhereTokenDepartedPositionIndexForCheckBreakLoopOrNot == START_POSITION) {
                    break;
                }
            }
        }

        GiveTokenSortingLayerAtTokenMoveTime(tokenToMove, "TSL_9");
        if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
            tokenToMove.transform.localScale = new Vector3(1, 1, 1);
        }
        int movedTokenGlobalPosition = GetGlobalPosition(tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().playerId, tokenObj.currentPositionIndex);
        // Checks the landing square with captures allowed; a true result means at least one
        // opposing token was sent home.
        bool isTokenKilled = CheckTokenOnSameSquare(movedTokenGlobalPosition, true);
        if (tokenObj.currentPositionIndex == FINAL_POSITION) {//Token reach at final position
            Debug.Log("Token Reached At FINAL_POSITION");
            SoundManager.instance.PlaySound(SoundManager.instance.tokenReachFinalPosition);
            Vector3 instaiatePosition = tokenToMove.transform.position;
            EffectsManager.instance.PlayPlayerWinEffect(tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myTokensColor, instaiatePosition);
            // Reaching home sets the first entry of last2DiceValueArray to -1, as a capture in
            // CheckTokenOnSameSquare also does.
            currentPlayerTurn.GetComponent<OfflinePlayerManager>().last2DiceValueArray[0] = -1;
            // When all four tokens are home, the player is marked as a winner and its remove
            // button is hidden; otherwise reaching home grants another roll.
            if (tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().CheckIsAllTokenAtFinalPosition()) {//If all token are at final position than player is winner and execute this block
                Debug.Log("==> " + tokenObj.myPlayer.name + " === WIN ===");
                currentPlayerTurn.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Image_Win").gameObject.SetActive(true);
                currentPlayerTurn.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
                if (offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE) {
                    // In quick mode all four tokens are placed at FINAL_POSITION again through a
                    // new OfflineBoardManager and set to full scale.
                    for (int i = 0; i < 4; i++) { //Again set the token at the game board end position because in the quick mode this values were changed
                        OfflineBoardManager boardObj = new OfflineBoardManager();
                        boardObj.SetTokenAtThePosition(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, i, FINAL_POSITION);
                        GameObject token = GetToken(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, i);
                        token.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                CheckGameOver();
            } else {
                DoCurrentPlayerTurnAgain();
            }
        } else { //Token Not Reached At Final Posiion
            Debug.Log("Token Not Reached At FINAL_POSITION So Into Else");
            // When a capture happened, the turn is not handed on here; the first KillToken grants
            // the extra roll once its animation ends.
            if (isTokenKilled == false && OfflineDiceHandler.diceValue != 6) {
                Invoke("ChangeTurn", 0.5f);
            } else if (isTokenKilled == false && OfflineDiceHandler.diceValue == 6) {
                Debug.Log("Token not Killed And Dice Is 6");
                DoCurrentPlayerTurnAgain();
            }
        }
        // Reached only when the move runs to its end; a stopped move is cleared by
        // StopMakeTokenMoveCoroutine instead.
        makeTokenMoveCoroutineRef = null;
    }

    public void StopMakeTokenMoveCoroutine () {
        Debug.Log("Into StopMakeTokenMoveCoroutine");
        // Halts a move in progress; with no move running it only clears the handle.
        if (makeTokenMoveCoroutineRef != null) {
            Debug.LogError("MakeTokenMoveCoroutine Is Stoped In OfflineGamePlay");
            StopCoroutine(makeTokenMoveCoroutineRef);
        }
        makeTokenMoveCoroutineRef = null;
    }

    public void GiveTokenSortingLayerAtTokenMoveTime (GameObject movingToken, string layerName) {
        Debug.Log("Into GiveTokenSortingLayerAtTokenMoveTime  = MovingToken = " + movingToken.name + " & LayerName = " + layerName);
        // Puts every visible part of a token on one sorting layer. The child names differ between
        // location-pin tokens (PlayerHolderBlack32) and round tokens (AnimChip and CenterIcon).
        movingToken.transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = (layerName);
        movingToken.transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = (layerName);
        if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN) {
            movingToken.transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = (layerName);
        } else if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
            movingToken.transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = (layerName);
            movingToken.transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = (layerName);
        }
    }

    private GameObject GetToken (int playerId, int tokenId) {
        // Looks up a token by player slot and token slot; both indices must be in range.
        return allPlayers[playerId].GetComponent<OfflinePlayerManager>().myTokens[tokenId];
    }

    // One clip serves the pulse of every step, so moves leave no clips behind.
    AnimationClip tokenPulseClip;

    public void Anim (GameObject goAnim) {
        // Pulses a token once. Its x and y scale go 1 to 1.3 to 1 over 0.1 s, the same time as one
        // step tween in MakeTokenMove.
        Animation anim = goAnim.GetComponent<Animation>();
        AnimationCurve zoomin;

        AnimationClip clip = tokenPulseClip != null ? tokenPulseClip : (tokenPulseClip = new AnimationClip());
        // The Animation component plays only legacy clips, so the clip is marked legacy before it
        // is added.
        clip.legacy = true;

        Keyframe[] keyFrames = new Keyframe[3];
        keyFrames[0] = new Keyframe(0, 1f);
        keyFrames[1] = new Keyframe(0.05f, 1.3f);
        keyFrames[2] = new Keyframe(0.1f, 1f);
        zoomin = new AnimationCurve(keyFrames);

        // The curves are set again on each call, which replaces the ones from the last call on the
        // shared clip, and the clip is added again before it plays.
        clip.SetCurve("", typeof(Transform), "localScale.x", zoomin);
        clip.SetCurve("", typeof(Transform), "localScale.y", zoomin);

        anim.AddClip(clip, clip.name);
        anim.Play(clip.name);
    }

    public bool CheckTokenOnSameSquare (int movedTokenGlobalPosition, bool isAllowToKillToken) {
        // Groups or captures the tokens on one global square. It scans all four tokens of every
        // player on the board and compares their global positions with movedTokenGlobalPosition.
        // It returns true when it captured at least one token.
        tokensToPutTogetherList.Clear();
        bool retVal = false;
        bool movedTokenAtSafePosition = CheckIsTokenAtSafePosition(movedTokenGlobalPosition);
        for (int i = 0; i < playerOnBoard.Count; i++) {
            for (int j = 0; j < 4; j++) {
                int playerId = playerOnBoard[i].GetComponent<OfflinePlayerManager>().playerId;
                GameObject token = playerOnBoard[i].GetComponent<OfflinePlayerManager>().myTokens[j];
                int tokenCurrentPositionIndex = token.GetComponent<OfflineTokenHandler>().currentPositionIndex;
                int tokenGlobalPosition = GetGlobalPosition(playerId, tokenCurrentPositionIndex);
                if (tokenGlobalPosition == movedTokenGlobalPosition) {
                    // The current player's tokens, including the mover, are always grouped. Other
                    // players' tokens are grouped only on a square in GlobalStorage's
                    // safePositionList. When captures are disabled, another player's token on any
                    // other square is neither grouped nor sent home.
                    if (playerOnBoard[i] == currentPlayerTurn || movedTokenAtSafePosition == true) {
                        tokensToPutTogetherList.Add(token);
                    } else if (isAllowToKillToken == true) { //Kill This Token Because The Token Is Comes To The Unsafe Place
                        Debug.Log("== Kill Token");
                        // Only the first capture of the move gives the extra turn.
                        StartCoroutine(KillToken(token, !retVal));
                        retVal = true;
                        currentPlayerTurn.GetComponent<OfflinePlayerManager>().last2DiceValueArray[0] = -1;
                    }
                }
            }
        }

        // After a capture the list usually holds only the mover, so PutTokensTogether gives it the
        // single-token layout.
        if (tokensToPutTogetherList.Count != 0) {
            PutTokensTogether();
        }

        return retVal;
    }

    public GameObject GetPlayer (int playerId) {
        return allPlayers[playerId];
    }

    public int GetGlobalPosition (int playerId, int tokenPositionIndex) {
        // Turns a player's path index into a shared board square. The quick-mode marker maps to a
        // fixed square per player (0 gives 51, 1 gives 12, 2 gives 25, 3 gives 38, any other id
        // gives -1). A yard token gives -1, and any other index is looked up in
        // tokensGlobalPosition[playerId][index].
        if (tokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION) {
            switch (playerId) {
                case 0:
                    return 51;
                case 1:
                    return 12;
                case 2:
                    return 25;
                case 3:
                    return 38;
                default:
                    return -1;
            }
        }
        if (tokenPositionIndex != START_POSITION) {
            return GlobalStorage.instance.tokensGlobalPosition[playerId][tokenPositionIndex];
        }
        return -1;
    }

    public bool CheckIsTokenAtSafePosition (int movedTokenCurrentIndex) {
        // Tests the global square number against GlobalStorage's safePositionList.
        return GlobalStorage.instance.safePositionList.Contains(movedTokenCurrentIndex);
    }


    IEnumerator KillToken (GameObject tokenToKill, bool isAllowToGiveTurnAgain) {
        // Sends a captured token back to its yard. It first marks it as START_POSITION, so square
        // checks made during the walk back already skip it. It then tweens it backwards along its
        // owner's path one square every 0.05 s and finally drops it into its yard slot.
        OfflineTokenHandler tokenObj = tokenToKill.GetComponent<OfflineTokenHandler>();
        SoundManager.instance.PlaySound(SoundManager.instance.tokenKill);
        // In quick mode a player's first capture opens its home path. It sets
        // isAllowToEnterTokenIntoHomePath, plays a particle that is destroyed after 1.5 s, hides
        // the block image and stops its rotation.
        if (offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE && currentPlayerTurn.GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath == false) {
            currentPlayerTurn.GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath = true;
            GameObject boardBlockPathParticle = Instantiate(UIManager.instance.pathBlockImageDestroyParticalPrefabRef, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myPathBlockImage.transform.position, Quaternion.identity);
            Destroy(boardBlockPathParticle, 1.5f);
            currentPlayerTurn.GetComponent<OfflinePlayerManager>().myPathBlockImage.SetActive(false);
            OfflineBoardManager boardObj = new OfflineBoardManager();
            boardObj.DoHomePathBlockImageRotateAnimation(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, false);
        }
        int tempTokenPositionIndex = tokenObj.currentPositionIndex;
        tokenObj.currentPositionIndex = START_POSITION;
        // The marker has no entry in the local path, so the walk back starts from 50
        // (FINAL_POSITION minus 6).
        if (tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION) {
            tempTokenPositionIndex = FINAL_POSITION - 6;
        }
        // Visits indices from the start index down to 1. For example, a token at 10 makes 10 steps
        // of 0.05 s before the 0.1 s move to its yard slot.
        for (int i = tempTokenPositionIndex; i > 0; i--) {
            LeanTween.moveLocal(tokenObj.transform.parent.gameObject, tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myLocalPath[i], 0.05f);
            yield return new WaitForSeconds(0.05f);
        }
        LeanTween.moveLocal(tokenObj.transform.parent.gameObject, tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myTokenInitialPosition[tokenObj.myId], 0.1f).setEaseOutBack();
        tokenToKill.transform.localScale = new Vector3(1f, 1f, 1f);
        tokenToKill.transform.localPosition = new Vector3(0, 0, 0);
        tokenObj.isTokenTogetherOnSameSquare = false;
        // Waits 0.5 s after the token lands before an extra roll is granted.
        yield return new WaitForSeconds(0.5f);
        if (isAllowToGiveTurnAgain) DoCurrentPlayerTurnAgain();
    }

    public void PutTokensTogether () {
        // Lays out the tokens that CheckTokenOnSameSquare gathered on one square. A lone token
        // gets normal size, a centred position, its stacked flag cleared and layer TSL_9; the
        // location-pin holder goes to Default.
        if (tokensToPutTogetherList.Count == 1) { //Only one Token On Same Position So Give Default Value
            tokensToPutTogetherList[0].transform.localScale = new Vector3(1, 1, 1);
            tokensToPutTogetherList[0].transform.localPosition = new Vector3(0, 0, 0);
            tokensToPutTogetherList[0].GetComponent<OfflineTokenHandler>().isTokenTogetherOnSameSquare = false;
            tokensToPutTogetherList[0].transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_9");
            tokensToPutTogetherList[0].transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_9");
            if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN) {
                tokensToPutTogetherList[0].transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = ("Default");
            } else if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
                tokensToPutTogetherList[0].transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
                tokensToPutTogetherList[0].transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
            }
        } else {
            // Stacked tokens shrink with the group size: 2 tokens give 1 - 2/13 ≈ 0.846 and 4 give
            // about 0.692.
            float scaleValue = (1f - (tokensToPutTogetherList.Count / 13f));
            for (int i = 0; i < tokensToPutTogetherList.Count; i++) {
                tokensToPutTogetherList[i].GetComponent<OfflineTokenHandler>().isTokenTogetherOnSameSquare = true;
                try {
                    tokensToPutTogetherList[i].transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
                    // The offset row is picked by group size starting at 2 (row 0 for two tokens),
                    // and token i takes entry i; each token also gets its own layer TSL_1, TSL_2
                    // and so on in list order.
                    tokensToPutTogetherList[i].transform.localPosition = GlobalStorage.instance.TogetherAdjustmentPosition[tokensToPutTogetherList.Count - 2][i];
                    tokensToPutTogetherList[i].transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_" + (i + 1));
                    tokensToPutTogetherList[i].transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = ("TSL_" + (i + 1));
                    if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN) {
                        tokensToPutTogetherList[i].transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                    } else if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN) {
                        tokensToPutTogetherList[i].transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                        tokensToPutTogetherList[i].transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                    }
                } catch (Exception e) {
                    UIManager.instance.PrintCustomExceptionMessageForInformation(
                           "OfflineGamePlayManager",
                           "PutTokensTogether",
                           "646",
                           "TogetherAdjustmentPosition Array Is Out of Range, tempTokensPutTogetherList.Count = " + tokensToPutTogetherList.Count + " & Exception e = " + e
                    );
                }
            }
        }
    }
    public void ChangeTurn () {
        // Passes the turn to the next player on the board. It does nothing when the offline game
        // panel is inactive, so a ChangeTurn scheduled before leaving the game has no effect.
        Debug.Log("Into Change Turn");
        if (UIManager.instance.offlineGamePlayParent.activeSelf) {
            currentPlayerTurn.transform.Find("DiceHandller").gameObject.SetActive(false);
            DoTurnIndicatorAnimationForOfflineGamePlay(false, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
            Debug.Log("BEFORE CURRENT TURN INDEX CHANGE = " + currentPlayerTurnIndex);
            currentPlayerTurnIndex++;
            Debug.Log("AFTER CURRENT TURN INDEX CHANGE = " + currentPlayerTurnIndex);
            // Wraps round the board list: with three players, index 2 goes to 3 and then back to
            // 0.
            if (currentPlayerTurnIndex >= playerOnBoard.Count) {
                currentPlayerTurnIndex = 0;
            }
            currentPlayerTurn = playerOnBoard[currentPlayerTurnIndex];
            currentPlayerTurn.transform.Find("DiceHandller").gameObject.SetActive(true);
            currentPlayerTurn.transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 1f);
            OfflinePlayerManager player = currentPlayerTurn.GetComponent<OfflinePlayerManager>();
            // A computer player's dice collider is turned off so it cannot be tapped, and the
            // computer logic rolls for it; a human player gets the collider, the turn arrow and a
            // vibration.
            if (currentGamePlayWithLocalOrComputer == OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER && player.playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER) {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;
                StartCoroutine(offlineComputerPlayerLogicManagerObj.TapDiceManuallyForComputer());
            } else {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = true;
                DoTurnIndicatorAnimationForOfflineGamePlay(true, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
                SoundManager.instance.DoVibration();
            }
            Debug.Log("CurrentPlayerTurn = " + currentPlayerTurn.name);
        }
    }

    void DoCurrentPlayerTurnAgain () { //Again Player Turn
        // Gives the same player another roll, with the same computer or human setup as ChangeTurn
        // but without moving the index. The null check skips the call when the game was reset
        // before a delayed call ran, since the reset clears currentPlayerTurn.
        Debug.Log("Into DoCurrentPlayerTurnAgain");
        if (currentPlayerTurn != null) {
            currentPlayerTurn.transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 1f);
            OfflinePlayerManager player = currentPlayerTurn.GetComponent<OfflinePlayerManager>();
            if (currentGamePlayWithLocalOrComputer == OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER && player.playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER) {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;
                StartCoroutine(offlineComputerPlayerLogicManagerObj.TapDiceManuallyForComputer());
            } else {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = true;
                DoTurnIndicatorAnimationForOfflineGamePlay(true, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
                SoundManager.instance.DoVibration();
            }
        }
    }

    void CheckGameOver () {
        Debug.Log("Into CheckGameOver");
        OfflinePlayerManager player = currentPlayerTurn.GetComponent<OfflinePlayerManager>();
        // Records the current player as the next finisher and takes it out of the rotation.
        winPlayerList.Add(player.gameObject);
        // Lowered before the removal so the increment in ChangeTurn lands on the player that moves
        // into the freed slot. For example, with [A, B, C] and B winning at 1, the index becomes
        // 0, the list becomes [A, C], and ChangeTurn picks index 1, which is C.
        currentPlayerTurnIndex--;
        playerOnBoard.Remove(currentPlayerTurn);
        if (playerOnBoard.Count > 1) {
            Invoke("ChangeTurn", 0.5f);
        } else {
            // With one player left, that player is added as the last finisher and the game-over
            // panel is filled.
            winPlayerList.Add(playerOnBoard[0]);
            Debug.Log("========================================");
            Debug.Log("GAME OVER");
            // Child i of Panel_GameOverPanel shows the name of winPlayerList[i], with the coin
            // image and amount hidden.
            for (int i = 0; i < winPlayerList.Count; i++) { //Here i used for winnerPlayer1.2.3.four
                Debug.Log("Win Player List of " + i + " = " + winPlayerList[i]);
                GameObject winnerPlayersInfoParent = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(i).gameObject;
                string playerName = winPlayerList[i].GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text;
                winnerPlayersInfoParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = playerName;
                winnerPlayersInfoParent.transform.Find("Image_Coin").gameObject.SetActive(false);
                winnerPlayersInfoParent.transform.Find("Text_CoinAmount").gameObject.SetActive(false);
                winnerPlayersInfoParent.SetActive(true);
                RawImage profileImageRef = winnerPlayersInfoParent.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
                UserManager.instance.SetFacebookUserDp(string.Empty, profileImageRef, 2);
            }
            // All open panels are closed before the game-over panel opens, and the first-place
            // backdrop starts its animation.
            UIManager.instance.CloseAllActivePanels();
            UIManager.instance.OpenPanel(UIManager.instance.gameOverPanelParent);
            GameObject firstPlayer_Info_BackRotationImage = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_FirstPlayerWinInfo/Image_BackRotationImage").gameObject;
            UIManager.instance.DoWinnerPlayerBackChipAnimation(true, firstPlayer_Info_BackRotationImage);
        }
    }

    public void DoTurnIndicatorAnimationForOfflineGamePlay (bool flag, GameObject turnIndicatorArrow) {
        // True shows the turn arrow and plays its animation; false stops the animation and hides
        // the arrow.
        Debug.Log("Into DoTurnIndicatorAnimationForOfflineGamePlay = " + flag);
        Animation anim = turnIndicatorArrow.transform.Find("Image_ArrowTurnIndicator").GetComponent<Animation>();
        if (flag == true) {
            turnIndicatorArrow.SetActive(true);
            anim.Play("OfflineGamePlayTurnIndicatorArrow");
        } else {
            turnIndicatorArrow.SetActive(false);
            anim.Stop("OfflineGamePlayTurnIndicatorArrow");
        }
    }

    /// <summary>
    /// Opens the remove player confirmationpanel.
    /// </summary>
    public void OpenRemovePlayerConfirmationPanel (int playerId) {
        // Shows the player's name in the message and wires the Yes button to remove that player
        // from play.
        Debug.Log("Into OpenRemovePlayerConfirmationpanel");
        Text text_Message = removePlayerConfirmationPanelRef.transform.Find("Panel_RemoveConfirmationDialogue/Text_Message").GetComponent<Text>();
        string playerName = allPlayers[playerId].GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text;
        text_Message.text = "Are you sure you want to remove " + playerName;

        Button buttonYes = removePlayerConfirmationPanelRef.transform.Find("Panel_RemoveConfirmationDialogue/Button_Yes").GetComponent<Button>();
        // Clearing the old listeners first keeps earlier panels' player ids from firing as well.
        buttonYes.onClick.RemoveAllListeners();
        buttonYes.onClick.AddListener(() => {
            allPlayers[playerId].GetComponent<OfflinePlayerManager>().RemovePlayerFromTheGamePlay();
            UIManager.instance.CloseCurrentActivePanel();
            // After a removal the remove buttons are checked again, because the board may now be
            // down to two players.
            CheckPlayerOnTheBoardForRemoveButtonPerformance();
        });
        UIManager.instance.OpenPanel(removePlayerConfirmationPanelRef);

    }

    /// <summary>
    /// Checks the player on the board for remove button performance.
    /// </summary>
    public void CheckPlayerOnTheBoardForRemoveButtonPerformance () {
        // With two or fewer players left, every remaining player's remove button is hidden.
        if (playerOnBoard.Count <= 2) {
            for (int i = 0; i < playerOnBoard.Count; i++) {
                playerOnBoard[i].GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets the offline game play things.
    /// </summary>
    public void ResetOfflineGamePlayThings () {
        // Returns this manager to its pre-game state. The move coroutine is stopped first so a
        // running move cannot keep changing tokens after the reset.
        Debug.Log("Into ResetOfflineGamePlayThings");

        //Clear All the Coroutine Related To the GamePlay .....
        StopMakeTokenMoveCoroutine();  //in this make token move coroutine when player left the game while play this is work fine this is created for debugging when already move token detected .....

        //Clear All the lists ....
        winPlayerList.Clear();
        tokensToPutTogetherList.Clear();

        //Clear the global chat friend list ...
        GlobalChatManager.instance.ClearFriendListOfGlobalChat();

        //ResetFriend Win Profile Parent ....
        for (int i = 0; i < 4; i++) {
            Debug.Log("Reset GameOver Panel = " + i);
            // Hides the four result slots that CheckGameOver fills.
            GameObject winnerPlayersInfoParentForReset = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(i).gameObject;
            winnerPlayersInfoParentForReset.SetActive(false);
        }

        //Reseting the token and player positions and other stuffs accordingly to offline game play...
        for (int i = 0; i < allPlayers.Count; i++) { //Here allPlayers.Count is 4
            OfflinePlayerManager player = allPlayers[i].GetComponent<OfflinePlayerManager>();
            // Players whose token list is empty are skipped.
            if (player.myTokens.Count != 0) {
                player.ResetOfflinePlayerThings();
            }
        }

        currentPlayerTurnIndex = 0;
        // A null turn makes any pending DoCurrentPlayerTurnAgain do nothing.
        currentPlayerTurn = null;
        playerOnBoard.Clear();
        // Puts OfflineBoardManager's static boardSpriteIndex and playerSize back to 0 and 2.
        OfflineBoardManager.boardSpriteIndex = 0;
        OfflineBoardManager.playerSize = 2;
    }
}
