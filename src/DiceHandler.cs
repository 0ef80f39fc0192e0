using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;


/// <summary>
/// Rolls the dice, plays its animation and runs the undo window. All state is static and shared,
/// and Start resets it.
/// </summary>
public class DiceHandler : MonoBehaviour
{
    [Header("All Dice Sprites")]
    public SpriteRenderer diceSprite;

    [Header("Dice Undo Button Reference")]
    public Button diceUndoButton;

    public static int diceValue;

    public static int sixDiceCounter;
    public static int nonSixDiceCounter;

    public static bool isDiceTapped;

    public static bool isAllowToUndoDice;
    public static bool isDiceUndoPerformed;

    /// <summary>
    /// Set while only one token can move. The undo countdown disables its collider near the end of
    /// the window.
    /// </summary>
    public static GameObject onlyOneMovableTokenRef;

    void Start()
    {
        isAllowToUndoDice = false;
        isDiceUndoPerformed = false;

        onlyOneMovableTokenRef = null;

        isDiceTapped = false;

        sixDiceCounter = 0;
        nonSixDiceCounter = 0;
    }

    //DICE TAPPED ONLY WHEN NO PANEL IS ON THE STACK
    void OnMouseDown()
    {
        // A tap counts only when no panel is on StackManager's stack.
        if ((StackManager.instance.Peek() == null))
        {
            DiceTapped();
        }
    }

    /// <summary>
    /// For the make a dice tapped or play dice 
    /// </summary>
    public void DiceTapped()
    {
        UnityEngine.Debug.Log("Dice Tapped");

        // Further taps are ignored until this collider is turned back on.
        GetComponent<BoxCollider2D>().enabled = false;
        isDiceTapped = true;
        GamePlayManager.instance.DoTurnIndicatorAnimation(false);
        GamePlayManager.instance.StopMovableTokenAnimation();

        //TAKE THE DICISION FOR DICE VALUE
        TakeDicisionToGetDiceValue();

        //SEND DICE TO THE SERVER
        if (!isAllowToUndoDice)
        {
            SendDiceToTheServer();
        }

        // Cleared before the animation starts, because PlayDiceAnimation reads it to decide
        // whether to offer undo.
        isDiceUndoPerformed = false;
        onlyOneMovableTokenRef = null;
        //PLAY DICE ANIMATION
        StartCoroutine(PlayDiceAnimation(DiceHandler.diceValue, MultiPlayerManager.PEER_ID, true));
    }

    //TAKE DICISION TO GET DICE VALUE
    public void TakeDicisionToGetDiceValue()
    {
        UnityEngine.Debug.Log("Into TakeDicisionToGetDiceValue");

        // This branch does not assign diceValue itself. The counters and history below use
        // whatever diceValue holds after PerformPowerUpDice.
        if (BoostDiceManager.isPowerUpDiceSelected && BoostDiceManager.indexNumberOfArrayToChoosePowerUpsArray != -1)
        {
            UnityEngine.Debug.Log("--> PowerUpDice = " + BoostDiceManager.indexNumberOfArrayToChoosePowerUpsArray);

            BoostDiceManager.instance.PerformPowerUpDice();
        }
        else
        {
            UnityEngine.Debug.Log("--> Last2DiceValues => 0 - " + GamePlayManager.instance.last2DiceValueArray[0] + " & 1 - " + GamePlayManager.instance.last2DiceValueArray[1]);

            //IF LAST 2 DICE ARE 6 THEN CHOOSE BETWEEN 1 - 5
            if (GamePlayManager.instance.last2DiceValueArray[0] == 6 && GamePlayManager.instance.last2DiceValueArray[1] == 6)
            {
                UnityEngine.Debug.Log("--> Last 2 Dice is 6 So Now Choose Randomly Between 1 - 5");

                diceValue = UnityEngine.Random.Range(1, 6);
            }
            else if (CheckIsAllTokenAtHomeOrAtFinalPos() && GamePlayManager.instance.last2DiceValueArray[0] != -1 && GamePlayManager.instance.last2DiceValueArray[0] != 6 && GamePlayManager.instance.last2DiceValueArray[1] != 6 && nonSixDiceCounter >= 4)
            {
                UnityEngine.Debug.Log("--> All Token At Home Or At Final Position And Last2Dice Is Not 6");

                diceValue = 6;
            }
            else if (CheckIsAllTokenNearAtFinalPos())
            {
                UnityEngine.Debug.Log("--> All Token Near At Final Position And Last2Dice Is Not 6");

                diceValue = UnityEngine.Random.Range(1, 7);
            }
            else
            {

                UnityEngine.Debug.Log("RANDOM DICE 1- 6 ");
                diceValue = UnityEngine.Random.Range(1, 7);
            }
        }

        //CHECK WE GET 6 OR NOT
        if (diceValue == 6)
        {
            UnityEngine.Debug.Log("========> Dice Is 6 So Reset diceCounterForDiceIsSixOrNot");

            // Any six resets the stuck counter, including a forced one.
            nonSixDiceCounter = 0;
        }
        else
        {
            //CHECK IF ALL TOKENS ARE HOME AND NOT ON BOARD
            if (CheckIsAllTokenAtHomeOrAtFinalPos())
            {
                UnityEngine.Debug.Log("========> Dice Is Not 6 And All Token Is At Home Or At Final Position So Plus The diceCounterForDiceIsSixOrNot");

                nonSixDiceCounter++;
            }
            else
            {
                UnityEngine.Debug.Log("========> Dice Is Not 6 And All Token Is Not At Home Or At Final Position So Reset diceCounterForDiceIsSixOrNot");

                nonSixDiceCounter = 0;
            }
        }

        UnityEngine.Debug.Log("==> DiceValue = " + diceValue);

        //SET DICE VALUE IN THE LAST 2 PLAY DICE ARRAY
        GamePlayManager.instance.last2DiceValueArray[0] = GamePlayManager.instance.last2DiceValueArray[1];
        GamePlayManager.instance.last2DiceValueArray[1] = diceValue;
    }

    //CHECK IS ALL TOKENS ARE NON PLAYABLE
    public bool CheckIsAllTokenAtHomeOrAtFinalPos()
    {
        PlayerManager player1ManagerRef = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>();

        for (int i = 0; i < 4; i++)
        {
            //CHECK IS PLAYER HAS ATLEAST ONE TOKEN
            if (player1ManagerRef.myTokens.Count != 0)
            {
                //CHECK THE TOKEN IS NOT AT HOME AND NOT AT FINAL POSITION
                if (player1ManagerRef.myTokens[i].GetComponent<TokenHandler>().currentPositionIndex != GamePlayManager.START_POSITION && player1ManagerRef.myTokens[i].GetComponent<TokenHandler>().currentPositionIndex != GamePlayManager.FINAL_POSITION)
                {
                    UnityEngine.Debug.Log("--> CheckIsAllTokenAtHomeOrAtFinalPos = FALSE");

                    return false;
                }
            }
        }

        UnityEngine.Debug.Log("--> CheckIsAllTokenAtHomeOrAtFinalPos = TRUE");

        return true;
    }

    //CHECK IS ALL TOKEN NEAR THE FINAL POSITION
    public bool CheckIsAllTokenNearAtFinalPos()
    {
        PlayerManager player1ManagerRef = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>();

        for (int i = 0; i < 4; i++)
        {
            if (player1ManagerRef.myTokens.Count != 0)
            {
                if (player1ManagerRef.myTokens[i].GetComponent<TokenHandler>().currentPositionIndex <= 50)
                {
                    return false;
                }
            }
        }

        return true;
    }


    //PLAY DICE ANIMATION
    public IEnumerator PlayDiceAnimation(int _diceValueParam, int currentTurnPeerId, bool isUserTappedDiceAndAllowToCheckMovableToken)
    {
        UnityEngine.Debug.Log("Into PlayDiceAnimation");

        //PLAY DICE SOUND
        SoundManager.instance.PlaySound(SoundManager.instance.rollDice);

        //CHANGE SCALE TO ORIGINAL
        diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(0.2250386f, 0.2250386f, 0.2250386f);

        //FLAG FOR ALLOW SCALE ON DICE ANIMATION
        bool isAllowToScaleDiceOnAnimation;

        //NOT SCALE THE DICE WHEN IT'S LOCAL USER TURN AND STATUS IS AUTO PLAYING
        if (MultiPlayerManager.PEER_ID == currentTurnPeerId && GamePlayManager.instance.myCurrentStatus == GamePlayManager.PlayerStatus.AUTO_PLAYING)
        {
            isAllowToScaleDiceOnAnimation = false;
        }
        else
        {
            isAllowToScaleDiceOnAnimation = true;
        }

        for (int i = 0; i < GlobalStorage.instance.diceAnimSprites.Length; i++)
        {
            diceSprite.sprite = GlobalStorage.instance.diceAnimSprites[i];

            //CHANGE SCALE OF THE DICE ON ANIMATION
            if (isAllowToScaleDiceOnAnimation)
            {
                Vector3 scale = diceSprite.gameObject.GetComponent<Transform>().localScale;
                float valueToSet = 0.02f;

                // Frames 0 to 3 each add 0.02 to the scale and later frames subtract it. Four
                // up-steps peak at 0.2250386 + 0.08.
                if (i <= 3)
                {
                    diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(scale.x + valueToSet, scale.y + valueToSet, scale.z + valueToSet);
                }
                else
                {
                    diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(scale.x - valueToSet, scale.y - valueToSet, scale.z - valueToSet);
                }
            }
            yield return new WaitForSeconds(0.05f);
        }

        //CHANGE SCALE TO ORIGINAL
        diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(0.2250386f, 0.2250386f, 0.2250386f);

        //SET NORMAL SPRITE
        diceSprite.sprite = GlobalStorage.instance.diceNormalSprites[_diceValueParam - 1];

        //REDUCE OPACITY OF DICE
        diceSprite.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0.5f);

        //CHECK IF GAME TURN IS CURRENT PLAYER AND MY CURRENT STATUS IS PLAYING THEN CALL CHECKMOVABLETOKEN
        if (MultiPlayerManager.PEER_ID == currentTurnPeerId && GamePlayManager.instance.myCurrentStatus == GamePlayManager.PlayerStatus.PLAYING)
        {
            if (isAllowToUndoDice)
            {
                // Undo is offered only while the turn timer is at least a quarter full and no undo
                // has been made this roll. Otherwise the roll is sent right away.
                if ((GamePlayManager.instance.allPlayers[0].GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack/Image_Timer").GetComponent<Image>().fillAmount >= 0.25f) && !isDiceUndoPerformed)
                {
                    // START UNDO ANIMATION
                    DoUndoDiceAnimation();
                }
                else
                {
                    UnityEngine.Debug.Log("--> Direct Send Dice And To The Server");

                    //DEACTIVE UNDO BUTTON AND SEND DICE TO THE SERVER
                    diceUndoButton.interactable = false;

                    SendDiceToTheServer();

                    //SHOW ALL TOKEN MOVEMENT COMPLETE THEN ONLY PROCEED FOR THE NEXT CHANCE
                    yield return new WaitForSeconds(0.5f);
                }

                // This runs as soon as DoUndoDiceAnimation starts its countdown, not when the
                // countdown ends.
                isDiceUndoPerformed = false;
            }
            else if (isUserTappedDiceAndAllowToCheckMovableToken)
            {
                UnityEngine.Debug.Log("===> DIRECT CALL CHECKMOVABLETOKEN WHEN DICE ANIMATION IS COMPLETED");

                GamePlayManager.instance.CheckMovableToken(_diceValueParam);
            }
            else
            {
                UnityEngine.Debug.LogError("===> HERE PROBLEM APPEAR FOR THE MOVABLE TOKEN IS ENABLE");
            }

        }
    }

    //DO UNDO DICE ANIMATION
    private void DoUndoDiceAnimation()
    {
        UnityEngine.Debug.Log("--> Into DoUndoDiceAnimation");

        diceUndoButton.interactable = true;
        diceUndoButton.transform.Find("Image_UndoTimer").gameObject.SetActive(true);
        diceUndoButton.transform.Find("Image_UndoTimer").GetComponent<Image>().fillAmount = 1;

        // The undo window lasts 2 seconds as the fill runs from 1 to 0. In the last 0.4 seconds
        // (fill of 0.2 or less), the single movable token's collider is turned off.
        LeanTween.value(diceUndoButton.transform.Find("Image_UndoTimer").gameObject, 1, 0, 2).setOnUpdate((float timeValue) =>
        {
            diceUndoButton.transform.Find("Image_UndoTimer").GetComponent<Image>().fillAmount = timeValue;

            //DEACTIVE ONLY ONE MOVABLE TOKEN COLLIDER IF NOT DEACTIVE
            if (timeValue <= 0.2f && onlyOneMovableTokenRef != null)
            {
                UnityEngine.Debug.Log("=========> ONLY ONE MOVABLE TOKEN COLLIDER FALSE = " + onlyOneMovableTokenRef.name);

                onlyOneMovableTokenRef.GetComponent<BoxCollider2D>().enabled = false;
            }
        }).setOnComplete(() =>
        {
            diceUndoButton.interactable = false;

            // Reached only when the countdown runs to the end. UndoDice cancels the tween, and
            // LeanTween.cancel skips setOnComplete by default, so an undone roll is not sent.
            StartCoroutine(UndoDiceTimerAnimationDoneAndSendDiceToTheServer());
        });
    }

    //UNDO DICE TIMER ANIMATION DONE AND SEND DICE TO THE SERVER
    private IEnumerator UndoDiceTimerAnimationDoneAndSendDiceToTheServer()
    {
        UnityEngine.Debug.Log("--> Into UndoDiceTimerAnimationDoneAndSendDiceToTheServer");

        //SEND DICE TO THE SERVER
        SendDiceToTheServer();

        //SHOW ALL TOKEN MOVEMENT COMPLETE THEN ONLY PROCEED FOR THE NEXT CHANCE
        yield return new WaitForSeconds(0.5f);

        //IF ONLY ONE MOVABLE TOKEN SET AND TIMER ANIMATION COMPLETE THEN SET TO THE NULL
        if (onlyOneMovableTokenRef != null && isAllowToUndoDice)
        {
            onlyOneMovableTokenRef = null;
        }
    }

    //UNDO THE DICE DURING THE UNDO TIMER ANIMATION
    public void UndoDice()
    {
        UnityEngine.Debug.Log("Into UndoDice");

        // Cancelling by game object stops every tween on the timer image, which also prevents the
        // send on complete.
        LeanTween.cancel(diceUndoButton.transform.Find("Image_UndoTimer").gameObject);
        diceUndoButton.transform.Find("Image_UndoTimer").GetComponent<Image>().fillAmount = 0;
        diceSprite.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 1);

        //DEACTIVE UNDO BUTTON
        diceUndoButton.interactable = false;

        //SET UNDO FLAG
        isDiceUndoPerformed = true;

        //STOP MOVARABLE TOKEN ANIMATION
        GamePlayManager.instance.StopMovableTokenAnimation();

    }

    //SEND DICE TO THE SERVER
    public void SendDiceToTheServer()
    {
        UnityEngine.Debug.Log("Into SendDiceToServer");

        MultiPlayerManager.instance.SendDice(DiceHandler.diceValue);
    }

    /// <summary>
    /// THIS BUTTON IS FOR TESTING PURPOSE
    /// </summary>
    public void DiceButtonForTesting(int dice)
    {
        // Sends the value and checks movable tokens directly. It skips the roll history, the six
        // counters and the animation.
        UnityEngine.Debug.Log("Into DiceButtonForTesting = " + dice);

        DiceHandler.diceValue = dice;
        SendDiceToTheServer();
        GamePlayManager.instance.CheckMovableToken(dice);
    }


}//CLASS
