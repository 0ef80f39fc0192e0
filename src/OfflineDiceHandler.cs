/*
 * Rolls the offline die for whichever player holds the turn. A tap, accepted only when
 * StackManager has nothing on top, or a call from the computer logic reaches DiceTapped.
 * DiceTapped disables the collider and passes tutorial boards to TutorialGamePlayManager.
 * Otherwise it stores the roll in the static diceValue, animates it, and then asks
 * OfflineGamePlayManager for movable tokens. Each player's last2DiceValueArray keeps the two
 * previous rolls, which cap a third six and force a six when no token is in play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineDiceHandler : MonoBehaviour
{
    [Header("All Dice Sprites")]
    public SpriteRenderer diceSprite;

    /// <summary>
    /// Static, so the latest roll is shared with the computer logic and the gameplay code.
    /// </summary>
    public static int diceValue;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnMouseDown()
    {
        // A null Peek is the condition for accepting a tap.
        if (StackManager.instance.Peek() == null)
            DiceTapped();
    }

    public void DiceTapped()
    {
        //stop touch On Dice
        this.GetComponent<BoxCollider2D>().enabled = false;
        // The tutorial's board uses these dice too; its rolls are played by the tutorial.
        if (TutorialGamePlayManager.instance.allPlayers.Contains(transform.parent.gameObject))
        {
            TutorialGamePlayManager.instance.DiceTapped();
            return;
        }
        //Set turn Indecator Arrow off 
        OfflineGamePlayManager.instance.DoTurnIndicatorAnimationForOfflineGamePlay(false, OfflineGamePlayManager.currentPlayerTurn.GetComponent<OfflinePlayerManager>().myTurnIndicatorArrowObj);

        TakeDicisionToGetDiceValueForOffline();

        StartCoroutine(PlayDiceAnimation());
    }

    public void TakeDicisionToGetDiceValueForOffline()
    {
        Debug.Log("Into TakeDicisionToGetDiceValueForOffline");
        OfflinePlayerManager tempPlayerManager = OfflineGamePlayManager.currentPlayerTurn.GetComponent<OfflinePlayerManager>();
        // After two sixes in a row, Random.Range(1, 6) returns 1 to 5 because its integer upper
        // bound is exclusive, so three sixes in a row never occur.
        if (tempPlayerManager.last2DiceValueArray[0] == 6 && tempPlayerManager.last2DiceValueArray[1] == 6)
        {
            Debug.Log("--> Last 2 Dice is 6 So Now Choose Randomly Between 1 - 5");
           
            diceValue = Random.Range(1, 6);
        }
        else if(CheckIsAllTokenAtHomeOrAtFinalPos() && tempPlayerManager.last2DiceValueArray[0]!=-1 && tempPlayerManager.last2DiceValueArray[0] != 6 && tempPlayerManager.last2DiceValueArray[1] != 6)
        {
            Debug.Log("--> All Token At Home Or At Final Position And Last2Dice Is Not 6");
            diceValue = 6;
        }
        else
        {
            Debug.Log("RANDOM DICE 1- 6 ");
            // Exclusive upper bound, so 1 to 6.
            diceValue = Random.Range(1, 7);
        }
        Debug.Log("==> DiceValue = " + diceValue);
        // Shifts the history: [6, 3] followed by a 4 becomes [3, 4].
        tempPlayerManager.last2DiceValueArray[0] = tempPlayerManager.last2DiceValueArray[1];
        tempPlayerManager.last2DiceValueArray[1] = diceValue;
    }
    public bool CheckIsAllTokenAtHomeOrAtFinalPos()
    {
        OfflinePlayerManager tempPlayerManager = OfflineGamePlayManager.currentPlayerTurn.GetComponent<OfflinePlayerManager>();
        for (int i = 0; i < 4; i++)
        {
            // With no tokens yet the check is skipped and the method returns true; otherwise at
            // least four tokens are expected.
            if (tempPlayerManager.myTokens.Count > 0)
            {
                if (tempPlayerManager.myTokens[i].GetComponent<OfflineTokenHandler>().currentPositionIndex != OfflineGamePlayManager.START_POSITION && tempPlayerManager.myTokens[i].GetComponent<OfflineTokenHandler>().currentPositionIndex != OfflineGamePlayManager.FINAL_POSITION)
                {
                    Debug.Log("--> CheckIsAllTokenAtHomeOrAtFinalPos = FALSE");
                    return false;
                }
            }
        }
        Debug.Log("--> CheckIsAllTokenAtHomeOrAtFinalPos = TRUE");
        return true;
    }

    IEnumerator PlayDiceAnimation()
    {
        Debug.Log("Into PlayDiceAnimation");
        SoundManager.instance.PlaySound(SoundManager.instance.rollDice);
        //Do Size Change
        diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(0.2250386f, 0.2250386f, 0.2250386f);

        for (int i = 0; i < GlobalStorage.instance.diceAnimSprites.Length; i++)
        {
            diceSprite.sprite = GlobalStorage.instance.diceAnimSprites[i];
            Vector3 tempScale = diceSprite.gameObject.GetComponent<Transform>().localScale;
            float tempValue = 0.02f;

            // The first four frames grow by 0.02 each and later frames shrink by the same step, so
            // with eight frames the die ends back at its base size.
            if (i <= 3)
            {
                diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(tempScale.x + tempValue, tempScale.y + tempValue, tempScale.z + tempValue);
            }
            else
            {
                diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(tempScale.x - tempValue, tempScale.y - tempValue, tempScale.z - tempValue);
            }
            yield return new WaitForSeconds(0.05f);
        }
        diceSprite.gameObject.GetComponent<Transform>().localScale = new Vector3(0.2250386f, 0.2250386f, 0.2250386f);

        // Face sprites are zero-based, so a roll of 1 uses index 0.
        diceSprite.sprite = GlobalStorage.instance.diceNormalSprites[diceValue-1];

        // The die is drawn at half alpha after the roll.
        diceSprite.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0.5f);

        // Token checks begin only once the animation has finished.
        OfflineGamePlayManager.instance.CheckMovableToken();
    }
    public void DiceButtonForTesting(int dice)
    {
        Debug.Log("Into DiceButtonForTesting = " + dice);
        // Sets the value directly, with no animation, no history update and no change to the
        // collider.
        diceValue = dice;
        OfflineGamePlayManager.instance.CheckMovableToken();

    }

    public void SendDiceToTheServer()
    {
        Debug.Log("Into SendDiceToServer");
    }

}
