/*
 * Runs the turn loop of a Ludo tutorial board. A dice tap rolls 1 to 6, PlayDiceAnimation shows
 * the roll and then calls CheckMovableToken, which passes the turn, lets a human or the computer
 * pick a token, or calls TokenTapped on a token itself. MakeTokenMove steps a token along its
 * owner's local path, and CheckTokenOnSameSquare then stacks or captures tokens on the landing
 * square; the result chooses between ChangeTurn, DoCurrentPlayerTurnAgain and CheckGameOver. Turn
 * state sits in static fields shared through the instance set in Awake, and per-player indexes run
 * from -1 (at start) to 56, mapped to shared board squares by GetGlobalPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialGamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; if more than one of these components wakes, the last one to wake
    /// is the one every caller reaches.
    /// </summary>
    public static TutorialGamePlayManager instance;

    public enum OfflineGamePlayWithLocalOrComputer
    {
        NOT_PLAYING,
        WITH_LOCAL_PLAYER,
        WITH_COMPUTER_PLAYER
    }

    public enum OfflineGamePlayMode
    {
        CLASSIC_MODE,
        QUICK_MODE,
        MASTER_MODE
    }

    public enum OfflineGamePlayTokenType
    {
        LOCATION_TYPE_TOKEN,
        ROUND_TYPE_TOKEN
    }

    public enum PlayerStatus
    {
        PLAYING,
        LEFT,
        WIN,
        AUTO
    }

    [Header("Ludo Board")]

    public GameObject tutorialLudoBoard;

    public GameObject boardImage;
    public GameObject mainMenuParent;

    [Header("Offline Game Play Upper Panel References")]

    public Button friendGamePlayRequestButtonInOfflineGamePlay;

    [Header("Tokens Information")]

    public GameObject locationTypeTokenPrefab;


    public GameObject roundTypeTokenPrefab;


    /// <summary>
    /// Scratch list refilled on every CheckTokenOnSameSquare call with the tokens that share one
    /// square, then laid out by PutTokensTogether; it holds nothing between calls that matters.
    /// </summary>
    public List<GameObject> tokensToPutTogetherList;

    [Header("All Player's Information")]

    public List<GameObject> allPlayers;


    /// <summary>
    /// Players still in the game, in turn order. ChangeTurn cycles through this list and
    /// CheckGameOver removes winners from it, while allPlayers keeps every seat and is indexed by
    /// playerId.
    /// </summary>
    public List<GameObject> playerOnBoard;


    /// <summary>
    /// Finishing order: CheckGameOver appends each player as they bring all tokens home, and the
    /// last player left is appended at the end, so index i fills the i-th slot of the game-over
    /// panel.
    /// </summary>
    public List<GameObject> winPlayerList;

    [Header("Remove Player Confirmation Panel Reference")]
    public GameObject removePlayerConfirmationPanelRef;

    /// <summary>
    /// The player whose turn it is, shared statically so token, dice and computer-player code can
    /// read it; ResetOfflineGamePlayThings sets it back to null.
    /// </summary>
    public static GameObject currentPlayerTurn;

    /// <summary>
    /// StartGame sets it as an index into allPlayers, while ChangeTurn and CheckGameOver treat it
    /// as an index into playerOnBoard.
    /// </summary>
    public static int currentPlayerTurnIndex = 0;

    [Header("Constants")]

    public const int START_POSITION = -1;

    /// <summary>
    /// Last index of a player's local path; a token counts as finished here, and CheckMovableToken
    /// refuses any roll that would take a token past it.
    /// </summary>
    public const int FINAL_POSITION = 56;    

    /// <summary>
    /// Marker index for the square a quick-mode token is parked on when it may not yet enter its
    /// home path; it is not an index into myLocalPath, so GetGlobalPosition gives it a fixed square
    /// per player and the move loop wraps it to 0.
    /// </summary>
    public const int CIRCULAR_ROUND_LAST_POSITION = -2;

    public static OfflineGamePlayWithLocalOrComputer currentGamePlayWithLocalOrComputer;

    public static OfflineGamePlayMode offlineGamePlayMode;

    public static OfflineGamePlayTokenType currentTokenType;

    /// <summary>
    /// The latest roll kept for choosing the dice face sprite once the roll animation ends.
    /// </summary>
    private int diceValue;

    /// <summary>
    /// Plain object, not a component, that chooses a token and taps the dice for computer players.
    /// </summary>
    private OfflineComputerPlayerLogicManager offlineComputerPlayerLogicManagerObj = new OfflineComputerPlayerLogicManager();

    public SpriteRenderer diceSprite;

    /// <summary>
    /// The four tokens CheckMovableToken tests against the current roll.
    /// </summary>
    public GameObject[] myTokens;

    /// <summary>
    /// Handle to the running MakeTokenMove coroutine, so a reset can stop a move part-way;
    /// MakeTokenMove clears it when it finishes.
    /// </summary>
    public static Coroutine makeTokenMoveCoroutineRef;

    private void Awake()
    {
        // Set before any Start runs, so other components can use instance from their own Start.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DiceTapped()
    {
        // Random.Range with int bounds excludes the upper bound, giving 1 to 6. CheckMovableToken and
        // the token move read the roll from OfflineDiceHandler.
        OfflineDiceHandler.diceValue = diceValue = Random.Range(1, 7);
        // Roll is stored both here (for the face sprite) and in OfflineDiceHandler (for move
        // checks) before the animation starts, so both agree.
        Debug.Log("Dice Value = " + diceValue);
        StartCoroutine(PlayDiceAnimation());
    }

    /// <summary>
    /// Plays the dice roll animation frame by frame, then shows the rolled face and hands control
    /// to CheckMovableToken; the move logic only runs after the animation ends.
    /// </summary>
    IEnumerator PlayDiceAnimation()
    {
        Debug.Log("Into PlayDiceAnimation");
        SoundManager.instance.PlaySound(SoundManager.instance.rollDice);
        // Starts each roll from the same base scale so repeated rolls do not drift in size.
        diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(0.2250386f, 0.2250386f, 0.2250386f);
        for (int i = 0; i < GlobalStorage.instance.diceAnimSprites.Length; i++)
        {
            diceSprite.sprite = GlobalStorage.instance.diceAnimSprites[i];

            Vector3 tempChangeScalevalue = diceSprite.gameObject.GetComponent<Transform>().localScale;
            float scaleValue = 0.02f;
            // Frames 0 to 3 grow the dice by 0.02 each and later frames shrink it by 0.02, giving
            // a pulse; the scale is forced back to the base value after the loop, so the frame
            // count need not balance the two halves.
            if (i <= 3)
            {
                diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(tempChangeScalevalue.x + scaleValue, tempChangeScalevalue.y + scaleValue, tempChangeScalevalue.z + scaleValue);
            }
            else
            {
                diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(tempChangeScalevalue.x - scaleValue, tempChangeScalevalue.y - scaleValue, tempChangeScalevalue.z - scaleValue);
            }

            yield return new WaitForSeconds(0.05f);
        }
        diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(0.2250386f, 0.2250386f, 0.2250386f);
        // Face sprites are zero-based: a roll of 4 shows diceNormalSprites[3].
        diceSprite.sprite = GlobalStorage.instance.diceNormalSprites[diceValue - 1];
        diceSprite.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 0.5f);

        CheckMovableToken();
    }

    /// <summary>
    /// Decides what a roll allows. A token on the board may move if its index plus the roll stays
    /// within 56, so a token at 53 with a roll of 4 (57) is stuck; a token at start may leave only
    /// on a 6. With none movable, a 6 still gives another roll and anything else passes the turn
    /// after half a second.
    /// </summary>
    public void CheckMovableToken()
    {
        List<GameObject> canMoveTokenList = new List<GameObject>();
        OfflinePlayerManager currentTurnPlayer = currentPlayerTurn.GetComponent<OfflinePlayerManager>();

        for (int i = 0; i < 4; i++)
        {
            OfflineTokenHandler tokenObj = myTokens[i].GetComponent<OfflineTokenHandler>();

            if (tokenObj.currentPositionIndex != START_POSITION && tokenObj.currentPositionIndex + OfflineDiceHandler.diceValue <= FINAL_POSITION)
            {
                canMoveTokenList.Add(tokenObj.gameObject);
            }
            else if (tokenObj.currentPositionIndex == START_POSITION && OfflineDiceHandler.diceValue == 6)
            {
                canMoveTokenList.Add(tokenObj.gameObject);
            }
        }

        if (canMoveTokenList.Count == 0)
        {
            // Both branches go through Invoke by method name, so renaming DoCurrentPlayerTurnAgain
            // or ChangeTurn silently stops the delayed call.
            if (OfflineDiceHandler.diceValue == 6)
            {
                Invoke("DoCurrentPlayerTurnAgain", 0.5f);
            }
            else
            {
                Invoke("ChangeTurn", 0.5f);
            }
        }
        else if (canMoveTokenList.Count == 1)
        {
            // With exactly one legal token there is nothing to choose, so it is tapped without
            // waiting for the player.
            canMoveTokenList[0].GetComponent<OfflineTokenHandler>().TokenTapped();
        }
        else if (canMoveTokenList.Count > 1) //Token to move is morethan 1
        {
            // When every movable token sits on the same index, moving any of them ends the same
            // way, so the first one is tapped instead of asking for a choice.
            bool isPositionIndexSame = true;

            //Condition to check all the positionIndex is same or not
            for (int i = 1; i < canMoveTokenList.Count; i++)
            {
                if (canMoveTokenList[i].GetComponent<OfflineTokenHandler>().currentPositionIndex != canMoveTokenList[0].GetComponent<OfflineTokenHandler>().currentPositionIndex)
                {
                    isPositionIndexSame = false;
                    break;
                }
            }

            if (!isPositionIndexSame)
            {
                //Computer player To select the movable token
                if (currentTurnPlayer.playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER)
                {
                    offlineComputerPlayerLogicManagerObj.CheckComputerTokenMovePosibilities(canMoveTokenList);
                }
                else
                {
                    //Local Player Movable Token Animation
                    DoMovableTokenAnimation(canMoveTokenList);
                }               
            }
            else
            {
                canMoveTokenList[0].GetComponent<OfflineTokenHandler>().TokenTapped();
            }
        }
    }

    //StartGame....
    public void StartGame()
    {
        Debug.Log("GAME START");
        currentPlayerTurnIndex = 0;
        currentPlayerTurn = allPlayers[currentPlayerTurnIndex];
        currentPlayerTurn.transform.Find("DiceHandller").gameObject.SetActive(true);
        currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = true;        
        DoTurnIndicatorAnimationForOfflineGamePlay(true, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
    }

    /// <summary>
    /// Marks the given tokens as choosable: resets their scale (a stacked token is shrunk, so this
    /// enlarges it), enables their colliders so taps reach them, shows the chip on round tokens and
    /// spins it with a LeanTween rotation that loops without end.
    /// </summary>
    public void DoMovableTokenAnimation(List<GameObject> movableToken)
    {
        for (int i = 0; i < movableToken.Count; i++)
        {
            movableToken[i].transform.localScale = Vector3.one;
            movableToken[i].GetComponent<BoxCollider2D>().enabled = true;

            GameObject tokenAnimChipRef = movableToken[i].GetComponent<OfflineTokenHandler>().tokenAnimChip;

            if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
            {
                tokenAnimChipRef.SetActive(true);
            }

            // setLoopCount(-1) keeps the spin running until StopMovableTokenAnimation cancels the
            // tween on this same object.
            LeanTween.rotateZ(tokenAnimChipRef, 180.0f, 0.5f).setLoopCount(-1);           
        }
    }

    /// <summary>
    /// Undoes DoMovableTokenAnimation for all four tokens of the current player, whichever were
    /// marked, by disabling taps, cancelling the spin and squaring the chip's rotation.
    /// </summary>
    public void StopMovableTokenAnimation()
    {
        Debug.Log("Into StopMovableTokenAnimation");

        for (int p = 0; p < 4; p++)
        {
            GameObject tokenRef = currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTokens[p];
            tokenRef.GetComponent<BoxCollider2D>().enabled = false;
            LeanTween.cancel(tokenRef.GetComponent<OfflineTokenHandler>().tokenAnimChip);

            if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
            {
                tokenRef.GetComponent<OfflineTokenHandler>().tokenAnimChip.SetActive(false);
            }
            tokenRef.GetComponent<OfflineTokenHandler>().tokenAnimChip.transform.rotation = Quaternion.identity;

            // DoMovableTokenAnimation reset stacked tokens to full scale, so any token still
            // sharing a square (and not finished) has its square laid out again; the kill flag is
            // false so no capture happens here.
            if (tokenRef.GetComponent<OfflineTokenHandler>().isTokenTogetherOnSameSquare && tokenRef.GetComponent<OfflineTokenHandler>().currentPositionIndex != FINAL_POSITION)
            {
                int tokenGlobalPosition = GetGlobalPosition(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, tokenRef.GetComponent<OfflineTokenHandler>().currentPositionIndex);
                CheckTokenOnSameSquare(tokenGlobalPosition, false);
            }
        }
    }

    /// <summary>
    /// Keeps a handle to the move coroutine so StopMakeTokenMoveCoroutine can interrupt it.
    /// </summary>
    public void StartMakeTokenMoveCoroutine(int playerId , int tokenId , int tokenToReachPositionIndex, int stepToMoveToken)
    {
        Debug.Log("Into StartMakeTokenMove Coroutine");
        makeTokenMoveCoroutineRef = StartCoroutine(MakeTokenMove(playerId, tokenId, tokenToReachPositionIndex, stepToMoveToken));
    }

    /// <summary>
    /// Moves one token to tokenToReachPositionIndex, animating stepToMoveToken squares, then
    /// settles captures, stacking, finishing and whose turn comes next. The target index is written
    /// at once, before the animation, so collision checks during the move already see the token at
    /// its destination.
    /// </summary>
    public IEnumerator MakeTokenMove(int playerId , int tokenId , int tokenToReachPositionIndex, int stepToMoveToken)
    {
        Debug.Log("Into MakeTokenMove");
        GameObject tokenToMove = GetToken(playerId, tokenId);
        OfflineTokenHandler tokenObj = tokenToMove.GetComponent<OfflineTokenHandler>();


        // Index the walk starts from; it is stepped forward each loop pass and used only for the
        // animation.
        int tempTokenPositionIndex = tokenObj.currentPositionIndex;
        //This fromWhereTokenDepartedPositionIndex Number Will be used to check if token Depart From ==> -1(Start), Then Animation And Delay(for huge Numbers animation) Starts From 1st Position Of The Border
        int fromWhereTokenDepartedPositionIndexForCheckBreakLoopOrNot = tokenObj.currentPositionIndex;
        tokenObj.currentPositionIndex = tokenToReachPositionIndex;

        // Leaving a stacked square: the token is restored to full size and its normal sorting
        // layers, and the tokens left behind are laid out again on their old square without any
        // capture.
        if (tempTokenPositionIndex != START_POSITION && tokenObj.isTokenTogetherOnSameSquare)
        {
            tokenObj.isTokenTogetherOnSameSquare = false;

            tokenToMove.transform.localPosition = Vector3.zero;
            tokenToMove.transform.localScale = Vector3.one;

            //Making token sorting lyer To its Default value
            tokenToMove.transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
            tokenToMove.transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";

            if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN)
            {
                tokenToMove.transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
            else if(currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
            {
                tokenToMove.transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
                tokenToMove.transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
            }

            // Uses the departure index, since currentPositionIndex already holds the destination.
            int resetTokenGlobalPosition = GetGlobalPosition(playerId, tempTokenPositionIndex);
            CheckTokenOnSameSquare(resetTokenGlobalPosition, false);
        }

        yield return new WaitForSeconds(0.2f);

        // Raises the moving token above every other token for the whole walk; the layer goes back
        // to TSL_9 after the loop.
        GiveTokenSortingLayerAtTokenMoveTime(tokenToMove, "HighestLayer");

        // One pass per square. A token leaving start breaks out after its first square, so only
        // that one step is shown whatever stepToMoveToken is.
        for (int moveValue = 0; moveValue < stepToMoveToken; moveValue++)
        {
            //-2 is just a temp value.
            if (tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION)
            {
                tempTokenPositionIndex = 0;
            }
            else
            {
                tempTokenPositionIndex = tempTokenPositionIndex +   1;
            }

            Debug.Log("======> Moving Token tempTokenPositionIndex = " + tempTokenPositionIndex);

            //Move The Token
            if (tempTokenPositionIndex <= FINAL_POSITION)
            {
                if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
                {
                    //Changing Token Size From Normal To on Requirement Basis.
                    tokenToMove.transform.localScale = new Vector3(1.2F, 1.2f, 1.2f);
                }

                //Changing Token Path For Quick Mode
                if (tempTokenPositionIndex == 51 && offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE && !GetPlayer(playerId).GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath)
                {
                    Debug.LogError("Token Is Going To The 51 Posittion Index Into The Quick Mode");
                    int tempStartPositionGlobalPath = GetGlobalPosition(playerId, CIRCULAR_ROUND_LAST_POSITION);
                    LeanTween.moveLocal(tokenToMove.transform.parent.gameObject, GlobalStorage.instance.globalPositions[tempStartPositionGlobalPath], 0.1f).setEase(LeanTweenType.linear);
                    tempTokenPositionIndex = CIRCULAR_ROUND_LAST_POSITION;
                }
                else
                {
                    // Moves the parent holder, not the token itself, because the token's own local
                    // position is used for stacking offsets inside that holder.
                    LeanTween.moveLocal(tokenToMove.transform.parent.gameObject, tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myLocalPath[tempTokenPositionIndex], 0.1f).setEase(LeanTweenType.linear);
                }
                //Token Path Change Ended


                //Token Animation and Giving Gfx In Between the move
                if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN)
                {
                    Anim(tokenToMove.transform.parent.gameObject);

                    // A step effect is played on the square just left; it is skipped for a token
                    // leaving start, which has no square behind it.
                    if (fromWhereTokenDepartedPositionIndexForCheckBreakLoopOrNot != START_POSITION)
                    {
                        int tempStepMove = tempTokenPositionIndex - 1;

                        bool isAllowToMoveSteamOnGlobalPosition = false;
                        // Quick mode has two special previous squares: standing on the parked
                        // marker the square left was 50, and standing on 0 after a wrap the square
                        // left was the parked square, which is only reachable through global
                        // positions.
                        if (offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE)
                        {
                            if (tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION)
                            {
                                tempStepMove = 50;
                            }                            
                            else if (tempTokenPositionIndex == 0)
                            {
                                tempStepMove = CIRCULAR_ROUND_LAST_POSITION;
                                isAllowToMoveSteamOnGlobalPosition = true;
                            }
                        }

                        Vector3 stepMovePositionRef;

                        if (isAllowToMoveSteamOnGlobalPosition)
                        {
                            int tempStartPositionGlobalPath = GetGlobalPosition(playerId, tempStepMove);
                            stepMovePositionRef = GlobalStorage.instance.globalPositions[tempStartPositionGlobalPath];
                        }
                        else
                        {
                            stepMovePositionRef = tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myLocalPath[tempStepMove];
                        }

                        

                        // Path entries are local to the board, so they are turned into world space
                        // before the effect is placed.
                        Vector3 stepMoveEffectWorldPosition = tutorialLudoBoard.transform.TransformPoint(stepMovePositionRef);

                        EffectsManager.instance.PlayPlayerStepEffect(tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myTokensColor, stepMoveEffectWorldPosition);
                    }
                }
                //Token Animation ended

                SoundManager.instance.PlaySound(SoundManager.instance.tokenMove);
                yield return new WaitForSeconds(0.2f);
                // Leaving start shows one step; the target index was already set, so the token
                // ends where the caller asked.
                if (fromWhereTokenDepartedPositionIndexForCheckBreakLoopOrNot == START_POSITION)
                {
                    break;
                } 
            }
        }
       

        GiveTokenSortingLayerAtTokenMoveTime(tokenToMove, "TSL_9");

        if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
        {
            tokenToMove.transform.localScale = Vector3.one;
        }

        // Landing square as a shared board square, so tokens of all players can be compared.
        int movedTokenGlobalPosition = GetGlobalPosition(tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().playerId, tokenObj.currentPositionIndex);

        // Captures are allowed only here, at the end of a real move; the returned flag tells
        // whether an opponent was sent home.
        bool isTokenKilled = CheckTokenOnSameSquare(movedTokenGlobalPosition, true);
        // Reaching 56 always keeps the turn with this player unless all their tokens are home, in
        // which case CheckGameOver decides who plays next.
        if (tokenObj.currentPositionIndex == FINAL_POSITION)
        {
            Debug.Log("Token Reached At FINAL_POSITION");

            SoundManager.instance.PlaySound(SoundManager.instance.tokenReachFinalPosition);
            Vector3 playerWinEffectWorldPosition = tokenToMove.transform.position;

            EffectsManager.instance.PlayPlayerWinEffect(tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myTokensColor, playerWinEffectWorldPosition);

            //Resetting The Last2DiceValue
            currentPlayerTurn.GetComponent<OfflinePlayerManager>().last2DiceValueArray[0] = -1;

            if (tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().CheckIsAllTokenAtFinalPosition())
            {
                Debug.Log("==> " + tokenObj.myPlayer.name + " === WIN ===");
                currentPlayerTurn.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Image_Win").gameObject.SetActive(true);
                currentPlayerTurn.GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);

                // In quick mode one finished player counts as fully home, so all four tokens are
                // pushed to the final index and drawn at full size.
                if (offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        OfflineBoardManager boardObj = new OfflineBoardManager();
                        boardObj.SetTokenAtThePosition(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, i, FINAL_POSITION);

                        GetToken(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, i).transform.localScale = Vector3.one;
                    }
                }

                CheckGameOver();
            }
            else
            {
                DoCurrentPlayerTurnAgain();
            }
        }
        else
        {            
            Debug.Log("Token Not Reached At FINAL_POSITION So Into Else");
            //Don't change turn if token is killed or score 6(As if key dice Value Is 6, Then token Also Move In Its Distance==>From 51 To 56)
            if (!isTokenKilled && OfflineDiceHandler.diceValue != 6)
            {
                Invoke("ChangeTurn", 0.5f);
            }
            else if (!isTokenKilled && OfflineDiceHandler.diceValue == 6)
            {
                Debug.Log("Token not Killed And Dice Is 6");
                DoCurrentPlayerTurnAgain();
            }

        }
        // Cleared last so StopMakeTokenMoveCoroutine does not try to stop a coroutine that has
        // already finished.
        makeTokenMoveCoroutineRef = null;
    }

    /// <summary>
    /// Stops a move in progress, if any, and clears the handle either way; the token keeps whatever
    /// index, position and layers it had when stopped.
    /// </summary>
    public void StopMakeTokenMoveCoroutine()
    {
        Debug.Log("Into StopMakeTokenMoveCoroutine");
        if (makeTokenMoveCoroutineRef != null)
        {
            Debug.LogError("MakeTokenMoveCoroutine Is Stoped In OfflineGamePlay");
            StopCoroutine(makeTokenMoveCoroutineRef);            
        }

        makeTokenMoveCoroutineRef = null;
    }

    /// <summary>
    /// Sets the same sorting layer on the token's shared sprites and on the sprites that only its
    /// token type has.
    /// </summary>
    public void GiveTokenSortingLayerAtTokenMoveTime(GameObject movingToken, string layerName)
    {
        Debug.Log("Into GiveTokenSortingLayerAtTokenMoveTime  = MovingToken = " + movingToken.name + " & LayerName = " + layerName);
        movingToken.transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
        movingToken.transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = layerName;

        if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN)
        {
            movingToken.transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
        }
        else if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
        {
            movingToken.transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
            movingToken.transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = layerName;
        }
    }

    /// <summary>
    /// playerId is a position in allPlayers and tokenId a position in that player's myTokens.
    /// </summary>
    private GameObject GetToken(int playerId, int tokenId)
    {
        return allPlayers[playerId].GetComponent<OfflinePlayerManager>().myTokens[tokenId];
    }

    // One clip serves the pulse of every step, so moves leave no clips behind.
    AnimationClip tokenPulseClip;

    /// <summary>
    /// Plays a short pulse on the given object: x and y scale go 1 to 1.3 and back to 1 over 0.1
    /// seconds, one pulse per step of a move. The curves are written onto the one shared clip on
    /// every call and the clip is added to the Animation by its name before playing.
    /// </summary>
    public void Anim(GameObject goAnim)
    {
        Animation anim = goAnim.GetComponent<Animation>();
        AnimationCurve curve;
        AnimationClip clip = tokenPulseClip != null ? tokenPulseClip : (tokenPulseClip = new AnimationClip());
        clip.legacy = true;
        var Keyframes = new Keyframe[3];
        Keyframes[0] = new Keyframe(0.0f, 1.0f);
        Keyframes[1] = new Keyframe(0.05f, 1.3f);
        Keyframes[2] = new Keyframe(0.1f, 1.0f);
        curve = new AnimationCurve(Keyframes);
        clip.SetCurve(string.Empty, typeof(Transform), "localScale.x", curve);
        clip.SetCurve(string.Empty, typeof(Transform), "localScale.y", curve);
        anim.AddClip(clip, clip.name);
        anim.Play(clip.name);
    }

    /// <summary>
    /// Lays out or captures every token on one board square. Tokens of the current player, and
    /// every token when the square is safe, are gathered and stacked; opponents' tokens on an
    /// unsafe square are captured when isAllowToKillToken is true and left alone otherwise. Returns
    /// true if at least one capture started.
    /// </summary>
    public bool CheckTokenOnSameSquare(int movedTokenGlobalPosition, bool isAllowToKillToken)
    {
        tokensToPutTogetherList.Clear();
        bool isTokenKilled = false;
        bool isTokenAtSafePosition = CheckIsTokenAtSafePosition(movedTokenGlobalPosition);
        for (int i = 0; i < playerOnBoard.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                int playerId = playerOnBoard[i].GetComponent<OfflinePlayerManager>().playerId;
                GameObject token = playerOnBoard[i].GetComponent<OfflinePlayerManager>().myTokens[j];
                int tokenPositionIndex = token.GetComponent<OfflineTokenHandler>().currentPositionIndex;

                // A token at start maps to -1, so it matches no real board square.
                if (GetGlobalPosition(playerId, tokenPositionIndex) == movedTokenGlobalPosition)
                {
                    //putting all token on same square into list
                    if (playerOnBoard[i] == currentPlayerTurn || isTokenAtSafePosition)
                    {
                        tokensToPutTogetherList.Add(token);
                    }
                    else if(isAllowToKillToken)
                    {
                        Debug.Log("== Kill Token");
                        // Only the first capture of the move gives the extra turn.
                        StartCoroutine(KillToken(token, !isTokenKilled));
                        isTokenKilled = true;

                        // A capture also resets the first of this player's last two rolls.
                        currentPlayerTurn.GetComponent<OfflinePlayerManager>().last2DiceValueArray[0] = -1;
                    }
                }
            }
        }

        // The list includes the moving token itself, so a single entry means the square is no
        // longer shared and that token is restored to normal.
        if (tokensToPutTogetherList.Count != 0)
        {
            PutTokensTogether();
        }
        return isTokenKilled;
    }

    public GameObject GetPlayer(int playerId)
    {
        return allPlayers[playerId];
    }

    /// <summary>
    /// Turns a player's local index into a shared board square. The parked marker -2 maps to one
    /// fixed square per player, start maps to -1, and any other index is looked up in that player's
    /// row of tokensGlobalPosition; a playerId outside 0 to 3 with the parked marker also gives -1.
    /// </summary>
    public int GetGlobalPosition(int playerId, int tokenPositionIndex)
    {
        if (tokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION)
        {
            switch (playerId)
            {
                case 0: return 51;
                case 1: return 12;
                case 2: return 25;
                case 3: return 38;
            }
        }
        else if (tokenPositionIndex != START_POSITION)
        {
            return GlobalStorage.instance.tokensGlobalPosition[playerId][tokenPositionIndex];
        }

        return -1;
    }

    /// <summary>
    /// Safe squares are given as shared board squares, so the caller must pass a global position.
    /// </summary>
    public bool CheckIsTokenAtSafePosition(int movedTokenCurrentIndex)
    {
        return GlobalStorage.instance.safePositionList.Contains(movedTokenCurrentIndex);
    }


    /// <summary>
    /// Sends a captured token back to its start by walking it backwards along its owner's local
    /// path, then, when isAllowToGiveTurnAgain, gives the capturing player another turn.
    /// </summary>
    IEnumerator KillToken(GameObject tokenToKill, bool isAllowToGiveTurnAgain)
    {
        OfflineTokenHandler tokenObj = tokenToKill.GetComponent<OfflineTokenHandler>();
        SoundManager.instance.PlaySound(SoundManager.instance.tokenKill);
        //Unlock 51 Number
        if (offlineGamePlayMode == OfflineGamePlayMode.QUICK_MODE && !currentPlayerTurn.GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath)
        {
            currentPlayerTurn.GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath = true;

            //Playing destroy particle effect
            GameObject pathBlockImageDestroyParticalEffectRef = Instantiate(UIManager.instance.pathBlockImageDestroyParticalPrefabRef, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myPathBlockImage.transform.position, Quaternion.identity);
            Destroy(pathBlockImageDestroyParticalEffectRef, 1.5f);


            //Hiding the path block image object
            currentPlayerTurn.GetComponent<OfflinePlayerManager>().myPathBlockImage.SetActive(false);

            OfflineBoardManager boardObj = new OfflineBoardManager();
            //Playing HomePath UnHideAnimation
            boardObj.DoHomePathBlockImageRotateAnimation(currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId, false);
        }

        int tempTokenPositionIndex = tokenObj.currentPositionIndex;
        tokenObj.currentPositionIndex = START_POSITION;

        // The parked marker is not a path index, so the walk back starts from 50, the square it
        // follows.
        if (tempTokenPositionIndex == CIRCULAR_ROUND_LAST_POSITION)
        {
            tempTokenPositionIndex = 50;
        }

        // Walks back one square per 0.05 seconds down to index 1, then a final tween puts the
        // token on its own yard slot.
        for (int tokenPos = tempTokenPositionIndex; tokenPos > 0; tokenPos--)
        {
            LeanTween.moveLocal(tokenObj.transform.parent.gameObject, tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myLocalPath[tokenPos], 0.05f);
            yield return new WaitForSeconds(0.05f);
        }

        LeanTween.moveLocal(tokenObj.transform.parent.gameObject, tokenObj.myPlayer.GetComponent<OfflinePlayerManager>().myTokenInitialPosition[tokenObj.myId], 0.1f).setEaseOutBack();
        tokenToKill.transform.localScale = Vector3.one;
        // The token is reset inside its holder to full size and no offset, because it may have
        // been shrunk and offset while stacked.
        tokenToKill.transform.localPosition = Vector3.zero;
        tokenObj.isTokenTogetherOnSameSquare = false;
        yield return new WaitForSeconds(0.5f);


        if (isAllowToGiveTurnAgain)
            DoCurrentPlayerTurnAgain();
    }

    /// <summary>
    /// Lays out the tokens gathered by CheckTokenOnSameSquare. A lone token goes back to full size,
    /// no offset and its normal sorting layers.
    /// </summary>
    public void PutTokensTogether()
    {
        if (tokensToPutTogetherList.Count == 1)
        {
            tokensToPutTogetherList[0].transform.localScale = Vector3.one;
            tokensToPutTogetherList[0].transform.localPosition = Vector3.zero;
            tokensToPutTogetherList[0].GetComponent<OfflineTokenHandler>().isTokenTogetherOnSameSquare = false;

            //Making token sorting lyer To its Default value
            tokensToPutTogetherList[0].transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
            tokensToPutTogetherList[0].transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";

            if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN)
            {
                tokensToPutTogetherList[0].transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
            else if(currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
            {
                tokensToPutTogetherList[0].transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
                tokensToPutTogetherList[0].transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_9";
            }
        }
        else
        {
            // More tokens means a smaller scale: two tokens get 1 - 2/13, about 0.85, four get
            // about 0.69.
            float initialScaleValue = 1 - tokensToPutTogetherList.Count / 13.0f;
            for (int i = 0; i < tokensToPutTogetherList.Count; i++)
            {
                tokensToPutTogetherList[i].GetComponent<OfflineTokenHandler>().isTokenTogetherOnSameSquare = true;

                try
                {
                    tokensToPutTogetherList[i].transform.localScale = new Vector3(initialScaleValue, initialScaleValue, initialScaleValue);
                    // Offsets come from a table with one row per stack size starting at two, so
                    // row count - 2 and column i; the per-index layers TSL_1, TSL_2 and so on keep
                    // later tokens drawn in order.
                    tokensToPutTogetherList[i].transform.localPosition = GlobalStorage.instance.TogetherAdjustmentPosition[tokensToPutTogetherList.Count - 2][i];

                    //Sorting token on the  position 
                    tokensToPutTogetherList[i].transform.Find("location").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                    tokensToPutTogetherList[i].transform.Find("ColorDot").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);

                    if (currentTokenType == OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN)
                    {
                        tokensToPutTogetherList[i].transform.Find("PlayerHolderBlack32").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                    }
                    else if (currentTokenType == OfflineGamePlayTokenType.ROUND_TYPE_TOKEN)
                    {
                        tokensToPutTogetherList[i].transform.Find("AnimChip").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                        tokensToPutTogetherList[i].transform.Find("CenterIcon").GetComponent<SpriteRenderer>().sortingLayerName = "TSL_" + (i + 1);
                    }
                }
                catch (System.Exception e)
                {
                    // A stack larger than the offset table allows is reported through UIManager
                    // and that token is left as it was, so the rest of the stack is still laid
                    // out.
                    UIManager.instance.PrintCustomExceptionMessageForInformation("OfflineGamePlayManager", "PutTokensTogether", "646", "TogetherAdjustmentPosition Array Is Out of Range, tempTokensPutTogetherList.Count = " + tokensToPutTogetherList.Count + " & Exception e = " + e.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Passes the turn to the next player in playerOnBoard, wrapping to the first. Nothing happens
    /// while the offline game panel is hidden, so a delayed Invoke that fires after leaving the
    /// game changes no state.
    /// </summary>
    public void ChangeTurn()
    {
        Debug.Log("Into Change Turn");
        if (UIManager.instance.offlineGamePlayParent.activeSelf)
        {
            currentPlayerTurn.transform.Find("DiceHandller").gameObject.SetActive(false);

            DoTurnIndicatorAnimationForOfflineGamePlay(false, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);

            Debug.Log("BEFORE CURRENT TURN INDEX CHANGE = " + currentPlayerTurnIndex);
            currentPlayerTurnIndex++;
            Debug.Log("AFTER CURRENT TURN INDEX CHANGE = " + currentPlayerTurnIndex);
            if (currentPlayerTurnIndex >= playerOnBoard.Count)
            {
                currentPlayerTurnIndex = 0;
            }
            currentPlayerTurn = playerOnBoard[currentPlayerTurnIndex];
            currentPlayerTurn.transform.Find("DiceHandller").gameObject.SetActive(true);
            // Restores the dice sprite to full opacity; PlayDiceAnimation leaves it faded after a
            // roll.
            currentPlayerTurn.transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 1.0f);

            OfflinePlayerManager offlinePlayerManagerScriptRef = currentPlayerTurn.GetComponent<OfflinePlayerManager>();

            // A computer player's dice cannot be tapped by hand; its roll is started by the
            // computer-player coroutine instead, and the turn arrow and vibration are for human
            // players only.
            if (currentGamePlayWithLocalOrComputer == TutorialGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER && offlinePlayerManagerScriptRef.playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER)
            {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;
                StartCoroutine(offlineComputerPlayerLogicManagerObj.TapDiceManuallyForComputer());
            }
            else
            {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = true;
                DoTurnIndicatorAnimationForOfflineGamePlay(true, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
                SoundManager.instance.DoVibration();
            }

            Debug.Log("CurrentPlayerTurn = " + currentPlayerTurn.name);
        }
    }

    /// <summary>
    /// Gives the same player another roll, set up the same way ChangeTurn sets up a new player,
    /// without moving the turn index; it does nothing when there is no current player, for example
    /// after a reset.
    /// </summary>
    private void DoCurrentPlayerTurnAgain()
    {
        Debug.Log("Into DoCurrentPlayerTurnAgain");
        if (currentPlayerTurn != null)
        {
            currentPlayerTurn.transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 1.0f);//As It's Remaining grey this line is reqiured.
            OfflinePlayerManager currentPlayerTurnScript = currentPlayerTurn.GetComponent<OfflinePlayerManager>();

            if (currentGamePlayWithLocalOrComputer == TutorialGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER && currentPlayerTurnScript.playerMode == OfflinePlayerManager.OfflinePlayerMode.COMPUTER_PLAYER)
            {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = false;
                StartCoroutine(offlineComputerPlayerLogicManagerObj.TapDiceManuallyForComputer());
            }
            else
            {
                currentPlayerTurn.transform.Find("DiceHandller").gameObject.GetComponent<BoxCollider2D>().enabled = true;
                DoTurnIndicatorAnimationForOfflineGamePlay(true, currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);
                SoundManager.instance.DoVibration();
            }
        }
    }

    /// <summary>
    /// Called when the current player has every token home. The player is recorded as the next
    /// finisher and taken off the board; with more than one player left the turn passes on,
    /// otherwise the last player is recorded and the game-over panel is filled and opened.
    /// </summary>
    private void CheckGameOver()
    {
        Debug.Log("Into CheckGameOver");
        OfflinePlayerManager offlinePlayerComponent = currentPlayerTurn.GetComponent<OfflinePlayerManager>();
        winPlayerList.Add(offlinePlayerComponent.gameObject);


        //removing current turn open player object after being win on board so that currentTurn player can continue at next index, not at the existing index
        currentPlayerTurnIndex--;
        playerOnBoard.Remove(currentPlayerTurn);
        //Change turn becase current player is win
        if (playerOnBoard.Count > 1)
        {
            Invoke("ChangeTurn", 0.5f);
        }
        else //Only 1 player left so win that player
        {
            winPlayerList.Add(playerOnBoard[0]);

            Debug.Log("========================================");
            Debug.Log("GAME OVER");
            for (int i = 0; i < winPlayerList.Count; i++)
            {
                Debug.Log("Win Player List of " + i + " = " + winPlayerList[i]);

                // Panel slots are the children of Panel_GameOverPanel in finishing order, so slot
                // i shows winPlayerList[i].
                GameObject tempGameOverPlayerPanel = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(i).gameObject;

                string playerName = winPlayerList[i].GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text;
                tempGameOverPlayerPanel.transform.Find("Text_PlayerName").GetComponent<Text>().text = playerName;
                //As No Coin For Offline game mode
                tempGameOverPlayerPanel.transform.Find("Image_Coin").gameObject.SetActive(false);
                tempGameOverPlayerPanel.transform.Find("Text_CoinAmount").gameObject.SetActive(false);

                //Active winner player info panel
                tempGameOverPlayerPanel.SetActive(true);

                //Playing Profile Pic On The Game Over Panel.
                RawImage profileImageRef = tempGameOverPlayerPanel.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
                UserManager.instance.SetFacebookUserDp(string.Empty, profileImageRef, 2);
            }

            UIManager.instance.CloseAllActivePanels();
            UIManager.instance.OpenPanel(UIManager.instance.gameOverPanelParent);
            GameObject tempWinReferenceBack = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_FirstPlayerWinInfo/Image_BackRotationImage").gameObject;
            UIManager.instance.DoWinnerPlayerBackChipAnimation(true, tempWinReferenceBack);
        }
    }

    /// <summary>
    /// flag true shows the arrow and starts its looping clip; false hides it and stops the clip.
    /// </summary>
    public void DoTurnIndicatorAnimationForOfflineGamePlay(bool flag, GameObject turnIndicatorArrow)
    {
        Debug.Log("Into DoTurnIndicatorAnimationForOfflineGamePlay = " + flag);
        Animation turnIndicatorAnimationRef = turnIndicatorArrow.transform.Find("Image_ArrowTurnIndicator").gameObject.GetComponent<Animation>();
        if (flag == true)
        {
            turnIndicatorArrow.SetActive(true);
            turnIndicatorAnimationRef.Play("OfflineGamePlayTurnIndicatorArrow");
        }
        else
        {
            turnIndicatorArrow.SetActive(false);
            turnIndicatorAnimationRef.Stop("OfflineGamePlayTurnIndicatorArrow");
        }
    }

    /// <summary>
    /// Asks for confirmation before removing a player. The Yes button's listeners are cleared first
    /// so one click removes only the player from the latest request; the lambda keeps playerId from
    /// this call.
    /// </summary>
    public void OpenRemovePlayerConfirmationPanel(int playerId)
    {
        Debug.Log("Into OpenRemovePlayerConfirmationpanel");

        Text confirmationMessageTextRef = removePlayerConfirmationPanelRef.transform.Find("Panel_RemoveConfirmationDialogue/Text_Message").GetComponent<Text>();
        string playerNameTobeRemoved = allPlayers[playerId].GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text;
        confirmationMessageTextRef.text = "Are you sure you want to remove " + playerNameTobeRemoved;


        Button yesButtonRef = removePlayerConfirmationPanelRef.transform.Find("Panel_RemoveConfirmationDialogue/Button_Yes").GetComponent<Button>();
        yesButtonRef.onClick.RemoveAllListeners();
        yesButtonRef.onClick.AddListener(() =>
        {
            allPlayers[playerId].GetComponent<OfflinePlayerManager>().RemovePlayerFromTheGamePlay();
            UIManager.instance.CloseCurrentActivePanel();

            // After a removal, remove buttons may need hiding once too few players are left.
            CheckPlayerOnTheBoardForRemoveButtonPerformance();
        });

        UIManager.instance.OpenPanel(removePlayerConfirmationPanelRef);
    }

    /// <summary>
    /// With two or fewer players on the board no one else may be removed, so each remaining
    /// player's remove button is hidden.
    /// </summary>
    public void CheckPlayerOnTheBoardForRemoveButtonPerformance()
    {
        if (playerOnBoard.Count <= 2)
        {
            for (int i = 0; i < playerOnBoard.Count; i++)
            {
                playerOnBoard[i].GetComponent<OfflinePlayerManager>().myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the manager to a state ready for a new offline game. The running move is stopped
    /// first so it cannot act on the lists and players being cleared; then win order, stacking and
    /// chat lists are emptied, all four game-over slots hidden, players that own tokens reset, turn
    /// state cleared and board statics set back.
    /// </summary>
    public void ResetOfflineGamePlayThings()
    {
        Debug.Log("Into ResetOfflineGamePlayThings");

        StopMakeTokenMoveCoroutine();

        winPlayerList.Clear();

        tokensToPutTogetherList.Clear();

        GlobalChatManager.instance.ClearFriendListOfGlobalChat();

        //Hiding game over panel objects
        for (int i = 0; i < 4; i++)
        {
            Debug.Log("Reset GameOver Panel = " + i);
            GameObject tempGameOverPlayerPanel = UIManager.instance.gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(i).gameObject;
            tempGameOverPlayerPanel.SetActive(false);
        }

        //Resetting All Player Objects
        for (int i = 0; i < allPlayers.Count; i++)
        {
            OfflinePlayerManager currentPlayer = allPlayers[i].GetComponent<OfflinePlayerManager>();
            //if there is token object in this player then do implement
            if( currentPlayer.myTokens.Count != 0 )
            {
                currentPlayer.ResetOfflinePlayerThings();
            }
        }

        currentPlayerTurnIndex = 0;
        // With no current player, a pending DoCurrentPlayerTurnAgain does nothing.
        currentPlayerTurn = null;

        playerOnBoard.Clear();

        //Board Initialization
        OfflineBoardManager.boardSpriteIndex = 0;

        // The board's static settings go back to sprite 0 and two players for the next setup.
        OfflineBoardManager.playerSize = 2;
    }
}
