/*
 * Turns a tap on a token into a move request. It works out the target position index from the
 * current index and the shared dice value. It then passes the target, with the player id, token id
 * and dice value, to the tutorial manager when the token's player belongs to the tutorial, and to
 * OfflineGamePlayManager otherwise.
 */
using UnityEngine;

public class OfflineTokenHandler : MonoBehaviour
{
    [Header("Token Information")]
    public int myId;
    public int currentPositionIndex;
    public GameObject tokenAnimChip;
    public GameObject tokenSprite_Parent;
    public bool isTokenTogetherOnSameSquare;
    int tempGlobalPositionOfToken;

    [Header("Token Player Information")]
    public GameObject myPlayer;

    // Start is called before the first frame update
    void Start()
    {
        isTokenTogetherOnSameSquare = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnMouseDown()
    {
        // A tap counts only when StackManager's Peek returns null.
        if(StackManager.instance.Peek() == null)
        {
            TokenTapped();
        }
    }

    public void TokenTapped()
    {
        Debug.Log(gameObject.transform.parent.name + " Clicked");

        // The tutorial's board uses these tokens too; its moves are played by the tutorial.
        bool isTutorialToken = TutorialGamePlayManager.instance.allPlayers.Contains(myPlayer);
        if (isTutorialToken)
        {
            TutorialGamePlayManager.instance.StopMovableTokenAnimation();
        }
        else
        {
            OfflineGamePlayManager.instance.StopMovableTokenAnimation();
        }

        int myPlayerId = myPlayer.GetComponent<OfflinePlayerManager>().playerId;
        // The default target is the current index plus the dice value. For example, index 10 with
        // a 4 gives 14.
        int tokenMovePositionIndex = currentPositionIndex + OfflineDiceHandler.diceValue;
        int diceValue = OfflineDiceHandler.diceValue;

        if(currentPositionIndex == OfflineGamePlayManager.START_POSITION)
        {
            // A token at the start always enters at index 0, whatever the dice value.
            tokenMovePositionIndex = 0; //0
        }

        if(currentPositionIndex == OfflineGamePlayManager.CIRCULAR_ROUND_LAST_POSITION)
        {
            // From CIRCULAR_ROUND_LAST_POSITION the target gets one extra step on top of the dice
            // value.
            tokenMovePositionIndex++;
        }


        // In quick mode, without home-path entry, reaching 51 exactly sets -2. Going past 51 wraps
        // round the board: from 48 with a 6, stepsToReach51 = 3 and the target is 6 - 3 - 1 = 2.
        if((OfflineGamePlayManager.offlineGamePlayMode == OfflineGamePlayManager.OfflineGamePlayMode.QUICK_MODE) && (!myPlayer.GetComponent<OfflinePlayerManager>().isAllowToEnterTokenIntoHomePath) && (tokenMovePositionIndex >= 51))
        {
            Debug.Log("Into Change TokenReachPositionIndex In The Quick Game Play Mode.");
            if(tokenMovePositionIndex == 51)//o to 50 = 51 steps
            {
                tokenMovePositionIndex = OfflineGamePlayManager.CIRCULAR_ROUND_LAST_POSITION; //reach into final position
            }
            else
            {
                int stepsToReach51 = 51 - currentPositionIndex;
                tokenMovePositionIndex = OfflineDiceHandler.diceValue - stepsToReach51 - 1;
            }
        }

        Debug.Log("====> TokenCurrentPositionIndex = " + currentPositionIndex);
        Debug.Log("====> TokenToReachPositionIndex = " + tokenMovePositionIndex);

        if (isTutorialToken)
        {
            TutorialGamePlayManager.instance.StartMakeTokenMoveCoroutine(myPlayerId, myId, tokenMovePositionIndex, diceValue);
        }
        else
        {
            OfflineGamePlayManager.instance.StartMakeTokenMoveCoroutine(myPlayerId, myId, tokenMovePositionIndex, diceValue);
        }
    }

    void CallCheckTokenOnSameSquare()
    {
        Debug.Log("Into CallCheckTokenOnSameSquare");
        // This method takes no arguments, so the square to check must already be stored in
        // tempGlobalPositionOfToken before it runs.
        OfflineGamePlayManager.instance.CheckTokenOnSameSquare(tempGlobalPositionOfToken, false);
    }
}
