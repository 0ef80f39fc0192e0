/*
 * Runs this device's view of an online Ludo match: it maps server peers to board seats, reacts to
 * server messages for turn changes, dice, moves, leaving and winning, and plays each token move as
 * a tween, one step at a time. Moves never overlap: StartMakeTokenMoveCoroutine runs one
 * MakeTokenMove at a time, queues later ones in a static list, and MakeTokenMove starts the next
 * queued move when it ends. After a token lands, CheckTokenOnSameSquare compares board squares
 * across all seated players to stack or kill, and PutTokensTogether shrinks and offsets the
 * stacked tokens. SetMappingArray must run before any handler that takes a peer id, and
 * ResetGamePlayThings clears the shared state between games.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online match on this device. The server decides whose turn it is (current_turn) and relays the
/// other players' dice and moves; this class shows them, lets the local player roll and pick a token,
/// and plays every move step by step with kills, safe squares and tokens sharing a square.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If several of these components wake, the last one to wake is kept.
    /// </summary>
    public static GamePlayManager instance;

    [Header("Ludo Board")]
    public GameObject boardImage;

    [Header("Game Play Upper Panel References")]
    public Button backButtonOnUpperPanelInGamePlay;
    public Button friendGamePlayRequestButtonInGamePlay;
    public Button autoMoveButton;
    public Image autoMoveButtonProgressBar;

    [Header("Tokens Information")]
    public GameObject locationTypeTokenPrefab;
    public GameObject roundTypeTokenPrefab;
    /// <summary>
    /// A scratch list that CheckTokenOnSameSquare fills and PutTokensTogether reads. It is cleared
    /// at the start of every check, so it only ever holds the last square examined.
    /// </summary>
    public List<GameObject> tokensToPutTogetherList;

    [Header("All Player's Information")]
    public List<GameObject> allPlayers;
    /// <summary>
    /// Players still seated. PlayerLeftTheGame removes a player and ResetGamePlayThings empties the
    /// list. Square checks and turn changes look only at this list, not at allPlayers.
    /// </summary>
    public List<GameObject> playerOnBoard;

    [Header("Last 2 Dice Of The Local Player")]
    public int[] last2DiceValueArray = new int[] { -1, -1 };

    [HideInInspector]
    public PlayerStatus myCurrentStatus;
    [HideInInspector]
    public Coroutine myGameStartWaitingCoroutine;
    /// <summary>
    /// The seat of each peer (server slot): mappingArray[peerId] = playerId. Null until the room is known.
    /// </summary>
    [NonSerialized]
    public int[] mappingArray;

    /// <summary>
    /// The seat object named by the last current_turn. It is null between games.
    /// </summary>
    public static GameObject currentPlayerTurn;
    /// <summary>
    /// Decides which child sprites SetSortingLayerOfToken touches and whether the spinning chip is
    /// shown and hidden.
    /// </summary>
    public static OnlineGamePlayTokenType currentTokenType;
    public static List<TokenMoveCoroutineStorageQueue> tokenMoveCoroutineStorageQueueList = new List<TokenMoveCoroutineStorageQueue>();
    /// <summary>
    /// Non-null while a move is animating. It is static, so the move queue is shared by every
    /// instance.
    /// </summary>
    static Coroutine makeTokenMoveCoroutineRef;

    public enum PlayerStatus
    {
        PLAYING,
        LEFT,
        WIN,
        AUTO_PLAYING
    }

    public enum OnlineGamePlayTokenType
    {
        LOCATION_TYPE_TOKEN,
        ROUND_TYPE_TOKEN
    }

    /// <summary>
    /// Local path indices run from 0 to FINAL_POSITION. START_POSITION is the yard, and
    /// CIRCULAR_ROUND_LAST_POSITION is the parking index used in quick mode while the home path is
    /// locked.
    /// </summary>
    public const int START_POSITION = -1;
    public const int FINAL_POSITION = 56;
    public const int CIRCULAR_ROUND_LAST_POSITION = -2;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Handles the Escape key. With no panel open it asks for confirmation. With the game-over
    /// panel on top it closes it and goes to the main menu. Otherwise it closes the top panel,
    /// except the confirmation, progress and message panels, which stay open.
    /// </summary>
    void Update()
    {
        //======ANDROID BACK BUTTON ACTION=============
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (StackManager.stack.Count == 0)
            {
                UIManager.instance.OpenPanel(UIManager.instance.confirmationPanel);
            }
            else if (StackManager.instance.Peek() == UIManager.instance.gameOverPanelParent)
            {
                UIManager.instance.CloseCurrentActivePanel();
                UIManager.instance.BackToTheMainMenu();
            }
            else if (StackManager.instance.Peek() != UIManager.instance.confirmationPanel && StackManager.instance.Peek() != UIManager.instance.progressPanel && StackManager.instance.Peek() != UIManager.instance.messageDialoguePanel)
            {
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
    }

    /// <summary>
    /// playerId is a seat index into allPlayers, not a server peer id. Convert a peer id with
    /// GetPlayerId first.
    /// </summary>
    public GameObject GetPlayer(int playerId)
    {
        return allPlayers[playerId];
    }

    /// <summary>
    /// The local peer sits at seat 0 and the others follow in peer order; in a 2-player room the
    /// opponent sits across the board, at seat 2.
    /// </summary>
    public void SetMappingArray(int peerId, int roomSize)
    {
        Debug.Log("Into SetMappingArray = " + peerId + " & RoomSize = " + roomSize);
        mappingArray = new int[roomSize];
        for (int i = 0; i < roomSize; i++)
        {
            // Adding roomSize keeps the dividend non-negative, because C# % keeps the sign of the
            // dividend. Example with peerId 1 and roomSize 4: peer 0 gets (0-1+4)%4 = 3, peer 1
            // gets 0, peer 2 gets 1 and peer 3 gets 2.
            int seat = (i - peerId + roomSize) % roomSize;
            // In a 2-player room with peerId 1: peer 0 gets seat 1*2 = 2 and peer 1 gets seat 0.
            mappingArray[i] = roomSize == 2 ? seat * 2 : seat;
        }
    }

    /// <summary>
    /// Throws NullReferenceException while mappingArray is null, that is, before SetMappingArray or
    /// after ResetGamePlayThings.
    /// </summary>
    public int GetPlayerId(int peerId)
    {
        return mappingArray[peerId];
    }

    public GameObject GetToken(int playerId, int tokenId)
    {
        PlayerManager player = GetPlayer(playerId).GetComponent<PlayerManager>();
        // Returns null for a tokenId outside the seat's tokens. MakeTokenMove logs that case and
        // moves on to the next queued move.
        if (tokenId < 0 || tokenId >= player.myTokens.Count)
        {
            return null;
        }
        return player.myTokens[tokenId];
    }

    /// <summary>
    /// Turns a seat's local path index into a shared board square, so tokens of different seats can
    /// be compared. The yard and any other negative index give -1, which CheckTokenOnSameSquare
    /// treats as off the board.
    /// </summary>
    public int GetGlobalPosition(int playerId, int tokenPositionIndex, string callerTag)
    {
        // The parking index has no entry in the per-seat table, so each seat maps it to its own
        // fixed square. An unknown seat logs the problem and gives -1.
        if (tokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION)
        {
            switch (playerId)
            {
                case 0:
                    return 51;
                case 1:
                    return 12;
                case 2:
                    return 25;
                case 3:
                    return 38;
                default:
                    UIManager.instance.PrintCustomExceptionMessageForInformation("GamePlayManager", "GetGlobalPosition", callerTag, "Wrong PlayerId = " + playerId);
                    return -1;
            }
        }
        if (tokenPositionIndex >= 0)
        {
            return GlobalStorage.instance.tokensGlobalPosition[playerId][tokenPositionIndex];
        }
        return -1;
    }

    /// <summary>
    /// Where a token lands with this dice: out of the yard onto its start square, on from the
    /// quick mode's parking square, or round again in quick mode while the home path is locked.
    /// </summary>
    public int GetTokenReachPositionIndex(TokenHandler token, int diceValue)
    {
        // This raw sum is replaced below for a token in the yard, and adjusted for a parked token
        // and for a locked home path.
        int tokenMovePositionIndex = token.currentPositionIndex + diceValue;
        if (token.currentPositionIndex == START_POSITION)
        {
            tokenMovePositionIndex = 0;
        }
        if (token.currentPositionIndex == CIRCULAR_ROUND_LAST_POSITION)
        {
            // Leaving the parking index counts one step to reach 0. Example: a token at -2 with
            // dice 3 goes -2+3 = 1, then 2, which matches the steps 0, 1, 2 taken in
            // MakeTokenMove.
            tokenMovePositionIndex++;
        }
        if (MultiPlayerManager.onlineGamePlayMode == MultiPlayerManager.OnlineGamePlayMode.QUICK_MODE && !token.myPlayer.GetComponent<PlayerManager>().isAllowToEnterTokenIntoHomePath && tokenMovePositionIndex >= 51)
        {
            if (tokenMovePositionIndex == 51)
            {
                // Example: a token at 46 with dice 5 lands exactly on 51 and parks there instead.
                tokenMovePositionIndex = CIRCULAR_ROUND_LAST_POSITION;
            }
            else
            {
                // Wraps past the parking square back onto the start of the path. Example: a token
                // at 48 with dice 5 gives 5 - (51-48) - 1 = 1, passing 49, 50, parking and 0.
                tokenMovePositionIndex = diceValue - (51 - token.currentPositionIndex) - 1;
            }
        }
        return tokenMovePositionIndex;
    }

    /// <summary>
    /// The local player's tokens that this dice can move: one on the board that does not overshoot
    /// home, or one in the yard on a 6. One choice is played at once; several are offered.
    /// </summary>
    public void CheckMovableToken(int diceValue)
    {
        Debug.Log("Into CheckMovableToken = " + diceValue);
        List<GameObject> movableToken = new List<GameObject>();
        PlayerManager player = GetPlayer(0).GetComponent<PlayerManager>();
        for (int i = 0; i < player.myTokens.Count; i++)
        {
            TokenHandler token = player.myTokens[i].GetComponent<TokenHandler>();
            // A token on the path, including a parked one at -2, may move if it is not home and
            // index plus dice does not pass 56. This uses the raw sum, not
            // GetTokenReachPositionIndex.
            if (token.currentPositionIndex != START_POSITION && token.currentPositionIndex != FINAL_POSITION && (token.currentPositionIndex + diceValue) <= FINAL_POSITION)
            {
                movableToken.Add(token.gameObject);
            }
            else if (token.currentPositionIndex == START_POSITION && diceValue == 6)
            {
                movableToken.Add(token.gameObject);
            }
        }

        // With no candidates nothing is highlighted or tapped here.
        if (movableToken.Count == 0)
        {
            Debug.Log("No Movable Token, The Server Passes The Turn");
            return;
        }

        // Candidates all belong to the local seat, so equal local indices mean one square, and any
        // choice gives the same move. A single candidate also passes, because the loop never runs.
        // Example: four tokens in the yard on a 6.
        bool isAllOnSameSquare = true;
        for (int j = 1; j < movableToken.Count; j++)
        {
            if (movableToken[j].GetComponent<TokenHandler>().currentPositionIndex != movableToken[0].GetComponent<TokenHandler>().currentPositionIndex)
            {
                isAllOnSameSquare = false;
                break;
            }
        }

        if (isAllOnSameSquare)
        {
            // The first candidate is stored in DiceHandler and tapped for the player.
            DiceHandler.onlyOneMovableTokenRef = movableToken[0];
            movableToken[0].GetComponent<TokenHandler>().TokenTapped();
        }
        else
        {
            DoMovableTokenAnimation(movableToken);
        }
    }

    public void DoMovableTokenAnimation(List<GameObject> movableToken)
    {
        for (int i = 0; i < movableToken.Count; i++)
        {
            // Tokens shrunk by stacking are restored to full size so they can be seen and tapped.
            // The collider is turned on so the tap can register.
            movableToken[i].transform.localScale = Vector3.one;
            movableToken[i].GetComponent<BoxCollider2D>().enabled = true;
            GameObject animChip = movableToken[i].GetComponent<TokenHandler>().tokenAnimChip;
            if (currentTokenType == OnlineGamePlayTokenType.ROUND_TYPE_TOKEN)
            {
                animChip.SetActive(true);
            }
            // A loop count of -1 makes the spin repeat until StopMovableTokenAnimation cancels the
            // tween on the chip.
            LeanTween.rotateZ(animChip, 180f, .5f).setLoopCount(-1);
        }
    }

    /// <summary>
    /// Undoes the highlight on every local token, not only the highlighted ones. Colliders go off,
    /// chip tweens are cancelled, round-type chips are hidden and rotation is reset. It runs at
    /// each turn change.
    /// </summary>
    public void StopMovableTokenAnimation()
    {
        Debug.Log("Into StopMovableTokenAnimation");
        PlayerManager player = GetPlayer(0).GetComponent<PlayerManager>();
        for (int i = 0; i < player.myTokens.Count; i++)
        {
            GameObject tokenRef = player.myTokens[i];
            TokenHandler token = tokenRef.GetComponent<TokenHandler>();
            tokenRef.GetComponent<BoxCollider2D>().enabled = false;
            LeanTween.cancel(token.tokenAnimChip);
            if (currentTokenType == OnlineGamePlayTokenType.ROUND_TYPE_TOKEN)
            {
                token.tokenAnimChip.SetActive(false);
            }
            token.tokenAnimChip.transform.rotation = Quaternion.identity;
        }
    }

    public void StartMakeTokenMoveCoroutine(int playerId, int tokenId, int tokenToReachPositionIndex, int stepToMoveToken)
    {
        // A move that arrives while another is still playing waits its turn.
        if (makeTokenMoveCoroutineRef != null)
        {
            tokenMoveCoroutineStorageQueueList.Add(new TokenMoveCoroutineStorageQueue(playerId, tokenId, tokenToReachPositionIndex, stepToMoveToken, "StartMakeTokenMoveCoroutine"));
            return;
        }
        makeTokenMoveCoroutineRef = StartCoroutine(MakeTokenMove(playerId, tokenId, tokenToReachPositionIndex, stepToMoveToken));
    }

    public void ReceiveTokenMoveDataAndMakeMove(int peerId, int tokenId, int tokenLocalPosition, int diceValue, bool isAutoSend)
    {
        Debug.Log("Into ReceiveTokenMoveDataAndMakeMove = PeerId " + peerId + " TokenId " + tokenId + " Position " + tokenLocalPosition);
        // diceValue is used as the step count. tokenLocalPosition is the target local index sent
        // by the server.
        StartMakeTokenMoveCoroutine(GetPlayerId(peerId), tokenId, tokenLocalPosition, diceValue);
    }

    IEnumerator MakeTokenMove(int playerId, int tokenId, int tokenToReachPositionIndex, int stepToMoveToken)
    {
        GameObject tokenToMove = GetToken(playerId, tokenId);
        if (tokenToMove != null)
        {
            TokenHandler tokenObj = tokenToMove.GetComponent<TokenHandler>();
            PlayerManager player = tokenObj.myPlayer.GetComponent<PlayerManager>();
            int tempTokenPositionIndex = tokenObj.currentPositionIndex;
            int departedFrom = tokenObj.currentPositionIndex;
            // The target is stored before the animation, so any square check or kill during the
            // tween already sees this token at its destination.
            tokenObj.currentPositionIndex = tokenToReachPositionIndex;

            // A token leaving a stack is restored to full size and centred. Its old square is then
            // checked again without kills, so the tokens left behind are rearranged. The mover is
            // no longer counted there because its index has already changed.
            if (departedFrom != START_POSITION && tokenObj.isTokenTogetherOnSameSquare)
            {
                SetLayerAndTransformOfToken(tokenToMove, false, 1f, Vector3.zero, "TSL_9");
                CheckTokenOnSameSquare(GetGlobalPosition(playerId, departedFrom, "MakeTokenMove"), false, playerId);
            }

            yield return new WaitForSeconds(0.2f);
            // Drawn above every other token while it travels.
            SetSortingLayerOfToken(tokenToMove, "HighestLayer");

            // Takes at most stepToMoveToken hops and stops early once the target index is reached.
            for (int i = 0; i < stepToMoveToken && tempTokenPositionIndex != tokenToReachPositionIndex; i++)
            {
                // The step after the parking index is 0, the start of the path.
                tempTokenPositionIndex = tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION ? 0 : tempTokenPositionIndex + 1;
                // While the home path is locked in quick mode, a move whose target is below 51
                // passes through the parking square instead of index 51. Example: from 48 with
                // target -2, the steps are 49, 50 and then -2, which ends the loop.
                if (tempTokenPositionIndex == 51 && tokenToReachPositionIndex != 51 && tokenToReachPositionIndex < 51 && MultiPlayerManager.onlineGamePlayMode == MultiPlayerManager.OnlineGamePlayMode.QUICK_MODE && !player.isAllowToEnterTokenIntoHomePath)
                {
                    tempTokenPositionIndex = CIRCULAR_ROUND_LAST_POSITION;
                }
                if (tempTokenPositionIndex > FINAL_POSITION)
                {
                    break;
                }
                // The parking square's position comes from the shared board positions. Every other
                // step uses this seat's own path.
                Vector3 stepPosition = tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION
                    ? GlobalStorage.instance.globalPositions[GetGlobalPosition(playerId, CIRCULAR_ROUND_LAST_POSITION, "MakeTokenMove")]
                    : player.myLocalPath[tempTokenPositionIndex];
                // The parent is tweened, so the token's own local offset from stacking is kept.
                // Each 0.1s tween finishes inside the 0.2s wait before the next hop.
                LeanTween.moveLocal(tokenToMove.transform.parent.gameObject, stepPosition, 0.1f).setEase(LeanTweenType.linear);
                SoundManager.instance.PlaySound(SoundManager.instance.tokenMove);
                yield return new WaitForSeconds(0.2f);
                // A token leaving the yard makes a single hop onto index 0.
                if (departedFrom == START_POSITION)
                {
                    break;
                }
            }

            SetSortingLayerOfToken(tokenToMove, "TSL_9");
            BoardManager boardManager = new BoardManager();
            boardManager.SetTokenAtThePosition(playerId, tokenId, tokenToReachPositionIndex);

            // Only the landing square may kill. The departure check above passes false.
            CheckTokenOnSameSquare(GetGlobalPosition(playerId, tokenToReachPositionIndex, "MakeTokenMove"), true, playerId);
            if (tokenToReachPositionIndex == FINAL_POSITION)
            {
                SoundManager.instance.PlaySound(SoundManager.instance.tokenReachFinalPosition);
                EffectsManager.instance.PlayPlayerWinEffect(player.myTokensColor, tokenToMove.transform.position);
                if (playerId == 0)
                {
                    // Reaching home clears the local player's first stored dice value.
                    last2DiceValueArray[0] = -1;
                }
            }
        }
        else
        {
            UIManager.instance.PrintCustomExceptionMessageForInformation("GamePlayManager", "MakeTokenMove", "0", "Token Not Found, PlayerId = " + playerId + " & TokenId = " + tokenId);
        }

        // Cleared before dequeuing, so the next move starts at once instead of going back into the
        // queue. This also runs when the token was not found, so the queue never stalls.
        makeTokenMoveCoroutineRef = null;
        if (tokenMoveCoroutineStorageQueueList.Count > 0)
        {
            // Moves play in the order they arrived.
            TokenMoveCoroutineStorageQueue next = tokenMoveCoroutineStorageQueueList[0];
            tokenMoveCoroutineStorageQueueList.RemoveAt(0);
            StartMakeTokenMoveCoroutine(next.playerId, next.tokenId, next.tokenToReachPositionIndex, next.stepToMoveToken);
        }
    }

    /// <summary>
    /// A move stopped part way leaves the token where its tween left it, while currentPositionIndex
    /// already holds the target. All queued moves are dropped.
    /// </summary>
    public void StopCoroutineOfMakeTokenMove()
    {
        Debug.Log("Into StopCoroutineOfMakeTokenMove");
        if (makeTokenMoveCoroutineRef != null)
        {
            StopCoroutine(makeTokenMoveCoroutineRef);
        }
        makeTokenMoveCoroutineRef = null;
        tokenMoveCoroutineStorageQueueList.Clear();
    }

    /// <summary>
    /// Tokens on the moved token's square: the mover's own, and all on a safe square, stack up; an
    /// opponent's on any other square is sent home when killing is allowed. Returns true on a kill.
    /// </summary>
    public bool CheckTokenOnSameSquare(int movedTokenGlobalPosition, bool isAllowToKillToken, int playerId)
    {
        tokensToPutTogetherList.Clear();
        // An off-board square, such as the yard, does no grouping.
        if (movedTokenGlobalPosition == -1)
        {
            return false;
        }
        bool isTokenKilled = false;
        bool movedTokenAtSafePosition = GlobalStorage.instance.safePositionList.Contains(movedTokenGlobalPosition);
        for (int i = 0; i < playerOnBoard.Count; i++)
        {
            PlayerManager player = playerOnBoard[i].GetComponent<PlayerManager>();
            for (int j = 0; j < player.myTokens.Count; j++)
            {
                GameObject token = player.myTokens[j];
                int tokenGlobalPosition = GetGlobalPosition(player.playerId, token.GetComponent<TokenHandler>().currentPositionIndex, "CheckTokenOnSameSquare");
                if (tokenGlobalPosition != movedTokenGlobalPosition)
                {
                    continue;
                }
                if (player.playerId == playerId || movedTokenAtSafePosition)
                {
                    tokensToPutTogetherList.Add(token);
                }
                else if (isAllowToKillToken)
                {
                    Debug.Log("== Kill Token");
                    isTokenKilled = true;
                    // StartCoroutine runs KillToken up to its first yield at once, so the victim
                    // is already back at the yard index before the loop continues.
                    StartCoroutine(KillToken(token, playerId));
                }
            }
        }
        PutTokensTogether();
        return isTokenKilled;
    }

    IEnumerator KillToken(GameObject tokenToKill, int killerPlayerId)
    {
        TokenHandler tokenObj = tokenToKill.GetComponent<TokenHandler>();
        PlayerManager killer = GetPlayer(killerPlayerId).GetComponent<PlayerManager>();
        SoundManager.instance.PlaySound(SoundManager.instance.tokenKill);
        // A kill by the local player clears its first stored dice value.
        if (killerPlayerId == 0)
        {
            last2DiceValueArray[0] = -1;
        }
        // In quick mode the first kill opens the killer's home path.
        if (MultiPlayerManager.onlineGamePlayMode == MultiPlayerManager.OnlineGamePlayMode.QUICK_MODE && !killer.isAllowToEnterTokenIntoHomePath)
        {
            killer.isAllowToEnterTokenIntoHomePath = true;
            GameObject pathBlockParticle = Instantiate(UIManager.instance.pathBlockImageDestroyParticalPrefabRef, killer.myPathBlockImage.transform.position, Quaternion.identity);
            Destroy(pathBlockParticle, 1.5f);
            SoundManager.instance.PlaySound(SoundManager.instance.pathBlockImageDestroy);
            killer.myPathBlockImage.SetActive(false);
            new BoardManager().DoHomePathBlockImageRotateAnimation(killerPlayerId, false);
        }

        // A parked token walks back starting from 50, since its index is not on the path.
        int tempTokenPositionIndex = tokenObj.currentPositionIndex == CIRCULAR_ROUND_LAST_POSITION ? 50 : tokenObj.currentPositionIndex;
        // The state is reset before any yield, so later square checks and moves see the token in
        // the yard at once.
        tokenObj.currentPositionIndex = START_POSITION;
        tokenObj.isTokenTogetherOnSameSquare = false;
        PlayerManager owner = tokenObj.myPlayer.GetComponent<PlayerManager>();
        // Walks back down the owner's path to index 1 at 0.05s a hop. Example: from 20 that is 20
        // hops, about one second, before the final jump to its yard slot chosen by myId.
        for (int i = tempTokenPositionIndex; i > 0; i--)
        {
            LeanTween.moveLocal(tokenObj.transform.parent.gameObject, owner.myLocalPath[i], 0.05f);
            yield return new WaitForSeconds(0.05f);
        }
        LeanTween.moveLocal(tokenObj.transform.parent.gameObject, owner.myTokenInitialPosition[tokenObj.myId], 0.1f).setEaseOutBack();
        // Clears any stack scale or offset the victim had on the square it was killed on.
        SetLayerAndTransformOfToken(tokenToKill, false, 1f, Vector3.zero, "TSL_9");
    }

    void PutTokensTogether()
    {
        // A lone token is restored to full size, centred, on the base layer.
        if (tokensToPutTogetherList.Count == 1)
        {
            SetLayerAndTransformOfToken(tokensToPutTogetherList[0], false, 1f, Vector3.zero, "TSL_9");
        }
        else if (tokensToPutTogetherList.Count > 1)
        {
            // The tokens shrink more as the group grows. Two tokens give 1 - 2/13 ≈ 0.85, and four
            // give ≈ 0.69.
            float scaleValue = 1f - (tokensToPutTogetherList.Count / 13f);
            for (int i = 0; i < tokensToPutTogetherList.Count; i++)
            {
                try
                {
                    // The row is chosen by group size, starting with pairs at row 0, and the
                    // column by place in the group. Each token gets its own layer TSL_1, TSL_2 and
                    // so on, so they overlap in order.
                    SetLayerAndTransformOfToken(tokensToPutTogetherList[i], true, scaleValue, GlobalStorage.instance.TogetherAdjustmentPosition[tokensToPutTogetherList.Count - 2][i], "TSL_" + (i + 1));
                }
                catch (Exception e)
                {
                    // A missing row or entry is logged and that token keeps its previous
                    // transform. The rest of the group is still arranged.
                    UIManager.instance.PrintCustomExceptionMessageForInformation("GamePlayManager", "PutTokensTogether", "0", "TogetherAdjustmentPosition Array Is Out of Range, Count = " + tokensToPutTogetherList.Count + " & Exception e = " + e);
                }
            }
        }
    }

    public void SetLayerAndTransformOfToken(GameObject token, bool isTogether, float scale, Vector3 localPosition, string sortingLayer)
    {
        token.GetComponent<TokenHandler>().isTokenTogetherOnSameSquare = isTogether;
        token.transform.localScale = new Vector3(scale, scale, scale);
        // The position is relative to the parent that MakeTokenMove tweens, so Vector3.zero
        // centres the token on its square.
        token.transform.localPosition = localPosition;
        SetSortingLayerOfToken(token, sortingLayer);
    }

    void SetSortingLayerOfToken(GameObject token, string layerName)
    {
        token.transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
        token.transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
        if (currentTokenType == OnlineGamePlayTokenType.LOCATION_TYPE_TOKEN)
        {
            // On location-type tokens this holder sprite goes to Default at the base layer TSL_9
            // and otherwise follows the others.
            token.transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = layerName == "TSL_9" ? "Default" : layerName;
        }
        else
        {
            token.transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
            token.transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
        }
    }

    /// <summary>
    /// The server's current_turn: that player's dice is shown and their timer starts; the local
    /// player may tap the dice when the turn is theirs and they are not on auto move.
    /// </summary>
    public void ReceiveCurrentTurnAndChangeTheTurn(int currentTurnPeerId)
    {
        Debug.Log("Into ReceiveCurrentTurnAndChangeTheTurn = " + currentTurnPeerId);
        // Every seat's dice is hidden and its timer stopped before the new turn is shown.
        for (int i = 0; i < playerOnBoard.Count; i++)
        {
            playerOnBoard[i].transform.Find("DiceHandller").gameObject.SetActive(false);
            TimerManager.instance.DoTimerAnimation(playerOnBoard[i].GetComponent<PlayerManager>().playerId, 0f, 0f, false);
        }
        // Clears the local highlights left from the previous turn.
        StopMovableTokenAnimation();

        int playerId = GetPlayerId(currentTurnPeerId);
        currentPlayerTurn = GetPlayer(playerId);
        GameObject dice = currentPlayerTurn.transform.Find("DiceHandller").gameObject;
        dice.SetActive(true);
        dice.GetComponent<DiceHandler>().diceSprite.color = new Color(255f, 255f, 255f, 1f);
        TimerManager.instance.DoTimerAnimation(playerId, 1f, TimerManager.TIMER_LIMIT, true);

        // The dice is tappable only for the local peer while PLAYING. During AUTO_PLAYING it stays
        // visible but cannot be tapped.
        bool isMyTurn = currentTurnPeerId == MultiPlayerManager.PEER_ID && myCurrentStatus == PlayerStatus.PLAYING;
        dice.GetComponent<BoxCollider2D>().enabled = isMyTurn;
        DoTurnIndicatorAnimation(isMyTurn);
        if (isMyTurn)
        {
            SoundManager.instance.DoVibration();
        }
    }

    /// <summary>
    /// Another player's dice, or the server's roll for the local player on auto move.
    /// </summary>
    public void ReceiveDiceDataAndDoAnimation(int diceValue, int peerId)
    {
        Debug.Log("Into ReceiveDiceDataAndDoAnimation = " + diceValue + " & PeerId = " + peerId);
        GameObject player = GetPlayer(GetPlayerId(peerId));
        GameObject dice = player.transform.Find("DiceHandller").gameObject;
        dice.SetActive(true);
        if (peerId == MultiPlayerManager.PEER_ID)
        {
            // Only the local player's roll is stored in DiceHandler.diceValue.
            DiceHandler.diceValue = diceValue;
        }
        DiceHandler diceHandler = dice.GetComponent<DiceHandler>();
        // Runs on the dice's own component, so the animation belongs to that dice object rather
        // than to this manager.
        diceHandler.StartCoroutine(diceHandler.PlayDiceAnimation(diceValue, peerId, false));
    }

    public void DoTurnIndicatorAnimation(bool flag)
    {
        // The arrow belongs to seat 0, which SetMappingArray always gives to the local player.
        GameObject turnIndicatorArrow = GetPlayer(0).GetComponent<PlayerManager>().myTurnIndicatorArrowObj;
        Animation anim = turnIndicatorArrow.transform.Find("Image_ArrowTurnIndicator").GetComponent<Animation>();
        turnIndicatorArrow.SetActive(flag);
        if (flag)
        {
            anim.Play("GamePlayTurnIndicatorArrow");
        }
        else
        {
            anim.Stop("GamePlayTurnIndicatorArrow");
        }
    }

    /// <summary>
    /// While the server plays for the local player, a button offers to take the turns back.
    /// </summary>
    public void DoAutoMoveButtonIndicatorAnimation(bool flag)
    {
        autoMoveButton.gameObject.SetActive(flag);
        autoMoveButton.interactable = flag;
        // Cancelling and rescaling first stops repeated calls from stacking pulses, and a hidden
        // button is left at normal size.
        LeanTween.cancel(autoMoveButton.gameObject);
        autoMoveButton.transform.localScale = Vector3.one;
        if (flag)
        {
            LeanTween.scale(autoMoveButton.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f).setLoopCount(-1);
        }
    }

    public void DoAutoMoveButtonClickProgressBarAnimation(bool flag)
    {
        LeanTween.cancel(autoMoveButtonProgressBar.gameObject);
        autoMoveButtonProgressBar.gameObject.SetActive(flag);
        autoMoveButtonProgressBar.fillAmount = 0f;
        if (flag)
        {
            autoMoveButton.interactable = false;
            // Fills the bar over two seconds, with the button disabled from the start.
            LeanTween.value(autoMoveButtonProgressBar.gameObject, 0f, 1f, 2f).setOnUpdate((float value) =>
            {
                autoMoveButtonProgressBar.fillAmount = value;
            });
        }
    }

    public void ShowOrHideRequestButtonInGamePlay()
    {
        Debug.Log("Into ShowOrHideRequestButtonInGamePlay");
        // One child of the request list is not counted as a request. Example: 3 children show a
        // count of 2, and 1 child hides the button.
        int friendRequestCount = (UIManager.instance.friendRequestContentParentRef.transform.childCount - 1);
        friendGamePlayRequestButtonInGamePlay.gameObject.SetActive(friendRequestCount > 0);
        friendGamePlayRequestButtonInGamePlay.transform.Find("Image_FriendRequestCountBackImage/Text_NoOfRequests").GetComponent<Text>().text = (string.Empty + friendRequestCount);
    }

    /// <summary>
    /// While a seat waits for a player, its picture cycles through the avatars.
    /// </summary>
    public void StartDoMatchMakingAnimationCoroutine(PlayerManager player)
    {
        // Stopping any earlier coroutine first leaves at most one cycling animation for each seat.
        StopDoMatchMakingAnimationCoroutine(player);
        player.gameObject.SetActive(true);
        player.myProfileParent.SetActive(true);
        player.myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = "Searching...";
        SoundManager.instance.PlaySound(SoundManager.instance.matchingLoop);
        player.myMatchMakingAnimationCoroutine = StartCoroutine(DoMatchMakingAnimation(player));
    }

    IEnumerator DoMatchMakingAnimation(PlayerManager player)
    {
        RawImage profilePic = player.myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>();
        int avatarIndex = 0;
        while (true)
        {
            profilePic.texture = EditProfileManager.instance.allProfileAvatars[avatarIndex];
            // Wraps back to the first avatar. The loop runs until
            // StopDoMatchMakingAnimationCoroutine stops it.
            avatarIndex = (avatarIndex + 1) % EditProfileManager.instance.allProfileAvatars.Length;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void StopDoMatchMakingAnimationCoroutine(PlayerManager player)
    {
        if (player.myMatchMakingAnimationCoroutine != null)
        {
            StopCoroutine(player.myMatchMakingAnimationCoroutine);
            player.myMatchMakingAnimationCoroutine = null;
        }
    }

    /// <summary>
    /// After the game starts: the waiting panel goes, the emoji, chat (when on) and booster buttons are
    /// offered and, a moment later, leaving is allowed again.
    /// </summary>
    public IEnumerator DoWaitForSecondsAfterGameStartCall(bool isFromGameStart)
    {
        Debug.Log("Into DoWaitForSecondsAfterGameStartCall = " + isFromGameStart);
        UIManager.instance.waitingForPlayerPanel.SetActive(false);
        myCurrentStatus = PlayerStatus.PLAYING;
        PlayerManager me = GetPlayer(0).GetComponent<PlayerManager>();
        me.myProfileParent.transform.Find("Button_Emoji").GetComponent<Button>().interactable = true;
        // Chat is enabled only when the saved preference equals 1.
        if (PlayerPrefs.GetInt(ChatManager.PREFS_CHATENABLESTATUS) == 1)
        {
            me.myProfileParent.transform.Find("Button_Chat").GetComponent<Button>().interactable = true;
        }
        BoostDiceManager.instance.powerUpDiceButton.interactable = true;
        // The back button waits 2s after a real game start and 0.5s otherwise.
        yield return new WaitForSeconds(isFromGameStart ? 2f : 0.5f);
        backButtonOnUpperPanelInGamePlay.interactable = true;
        myGameStartWaitingCoroutine = null;
    }

    public void SetRoomInfoDataToRoomInfoPanel(int rankIndex, int coin)
    {
        // rankIndex is 0-based, so 0 fills the text object named Text_Rank1Coins.
        UIManager.instance.roomInfoPanel.transform.Find("Panel_RoomInfo/Text_Rank" + (rankIndex + 1) + "Coins").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(coin.ToString());
    }

    public void SetRoomCodeOnPlayWithFriends(string roomCode)
    {
        UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_RoomCode").GetComponent<Text>().text = roomCode;
    }

    public void PlayerLeftTheGame(int peerId)
    {
        Debug.Log("Into PlayerLeftTheGame = " + peerId);
        PlayerManager player = GetPlayer(GetPlayerId(peerId)).GetComponent<PlayerManager>();
        player.playerStatus = PlayerStatus.LEFT;
        // The leaver's tokens go back to the yard index and are hidden, so no square check matches
        // them again.
        for (int i = 0; i < player.myTokens.Count; i++)
        {
            player.myTokens[i].GetComponent<TokenHandler>().currentPositionIndex = START_POSITION;
            player.myTokens[i].transform.parent.gameObject.SetActive(false);
        }
        player.myProfileParent.transform.Find("Image_Left").gameObject.SetActive(true);
        player.myProfileParent.transform.Find("Image_ProfileBack").GetComponent<Button>().interactable = false;
        player.myProfileParent.transform.Find("Button_GiftBox").GetComponent<Button>().interactable = false;
        player.transform.Find("DiceHandller").gameObject.SetActive(false);
        TimerManager.instance.DoTimerAnimation(player.playerId, 0f, 0f, false);
        // Removing the seat keeps it out of later square checks and turn changes. Setting LEFT for
        // the local peer keeps its dice from being tapped.
        playerOnBoard.Remove(player.gameObject);
        if (peerId == MultiPlayerManager.PEER_ID)
        {
            myCurrentStatus = PlayerStatus.LEFT;
        }
    }

    public void PlayerWinTheGame(int peerId)
    {
        Debug.Log("Into PlayerWinTheGame = " + peerId);
        PlayerManager player = GetPlayer(GetPlayerId(peerId)).GetComponent<PlayerManager>();
        // A winner stays in playerOnBoard, unlike a leaver, so its tokens still count in square
        // checks.
        player.playerStatus = PlayerStatus.WIN;
        player.myProfileParent.transform.Find("Image_Win").gameObject.SetActive(true);
        player.transform.Find("DiceHandller").gameObject.SetActive(false);
        TimerManager.instance.DoTimerAnimation(player.playerId, 0f, 0f, false);
        if (peerId == MultiPlayerManager.PEER_ID)
        {
            myCurrentStatus = PlayerStatus.WIN;
            DoTurnIndicatorAnimation(false);
            DoAutoMoveButtonIndicatorAnimation(false);
        }
    }

    public void ResetGamePlayThings()
    {
        Debug.Log("Into ResetGamePlayThings");
        // Moves are stopped first so no coroutine touches tokens while they are being reset.
        StopCoroutineOfMakeTokenMove();
        if (myGameStartWaitingCoroutine != null)
        {
            MultiPlayerManager.instance.StopCoroutine(myGameStartWaitingCoroutine);
            myGameStartWaitingCoroutine = null;
        }
        tokensToPutTogetherList.Clear();
        GlobalChatManager.instance.ClearFriendListOfGlobalChat();
        DoTurnIndicatorAnimation(false);
        DoAutoMoveButtonIndicatorAnimation(false);
        DoAutoMoveButtonClickProgressBarAnimation(false);
        for (int i = 0; i < allPlayers.Count; i++)
        {
            PlayerManager player = allPlayers[i].GetComponent<PlayerManager>();
            StopDoMatchMakingAnimationCoroutine(player);
            // The loop index is passed as the seat id, because allPlayers is ordered by seat.
            TimerManager.instance.DoTimerAnimation(i, 0f, 0f, false);
            player.ResetPlayerThings();
        }
        currentPlayerTurn = null;
        playerOnBoard.Clear();
        // Peer-based handlers fail until SetMappingArray runs again for the next room.
        mappingArray = null;
        myCurrentStatus = PlayerStatus.PLAYING;
        last2DiceValueArray[0] = last2DiceValueArray[1] = -1;
    }
}
