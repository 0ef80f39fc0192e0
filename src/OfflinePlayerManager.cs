/*
 * Holds one offline player's setup and tokens, and handles that player leaving or being reset.
 * RemovePlayerFromTheGamePlay sends the four tokens back to the start and hides them, and marks
 * the profile as left. It then takes the player out of OfflineGamePlayManager's playerOnBoard list
 * and keeps the shared turn index on the right player. ResetOfflinePlayerThings clears the flags,
 * dice history, name and dice sprite, destroys the spawned tokens and deactivates the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePlayerManager : MonoBehaviour
{
    [Header("Player Information")]
    public int playerId;
    public GameObject myProfileParent;
    public GameObject myTurnIndicatorArrowObj;

    [Header("Token Information")]
    public Vector3[] myTokenInitialPosition;//4
    public Color myTokensColor;//color of my tokens
    public GameObject myTokenParent;
    public List<GameObject> myTokens;//4

    [Header("Local Path For Move")]
    public Vector3[] myLocalPath;//52 + 5
    public OfflineGamePlayManager.PlayerStatus playerStatus;//is current player playing? or player looser? or win?

    [Header("Path Block Information For Player")]
    public bool isAllowToEnterTokenIntoHomePath;//is player allow for token enter into home path?
    public GameObject myPathBlockImage;

    public OfflinePlayerMode playerMode;

    [Header("Last 2 Dice References")]
    public int[] last2DiceValueArray = new int[2];

    public enum OfflinePlayerMode
    {
        LOCAL_PLAYER,
        COMPUTER_PLAYER
    }
    // Start is called before the first frame update
    void Start()
    {
        // A -1 in both slots marks that no dice value has been recorded yet, and
        // ResetOfflinePlayerThings restores the same state.
        last2DiceValueArray[0] = last2DiceValueArray[1] = -1;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool CheckIsAllTokenAtFinalPosition()
    {
        // Quick mode skips the token check and reports true whatever the token positions are.
        if (OfflineGamePlayManager.offlineGamePlayMode == OfflineGamePlayManager.OfflineGamePlayMode.QUICK_MODE)
        {
            return true;
        }

        // The loop reads exactly four tokens, so myTokens must hold at least four entries.
        for(int i = 0; i < 4; ++i)
        {
            if (myTokens[i].GetComponent<OfflineTokenHandler>().currentPositionIndex != OfflineGamePlayManager.FINAL_POSITION)
            {
                return false;
            }
        }

        return true;
    }

    public void RemovePlayerFromTheGamePlay()
    {
        Debug.Log("Into RemovePlayerFromTheGamePlay = " + gameObject.name);
        for(int i = 0; i < 4; ++i)
        {
            myTokens[i].GetComponent<OfflineTokenHandler>().currentPositionIndex = OfflineGamePlayManager.START_POSITION;
            myTokens[i].SetActive(false);
        }

        myProfileParent.transform.Find("Image_Left").gameObject.SetActive(true);
        myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
        myProfileParent.transform.Find("Image_DiceHandlerBackImage").gameObject.SetActive(false);

        OfflineGamePlayManager.instance.playerOnBoard.Remove(gameObject);
        // If the leaving player holds the turn, any running token move is stopped and the turn
        // passes on.
        if(OfflineGamePlayManager.currentPlayerTurn == gameObject)
        {
            if(OfflineGamePlayManager.makeTokenMoveCoroutineRef != null)
            {
                OfflineGamePlayManager.instance.StopMakeTokenMoveCoroutine();
            }

            // The index is stepped back by one before ChangeTurn, because the removed entry no
            // longer occupies its slot in playerOnBoard.
            --OfflineGamePlayManager.currentPlayerTurnIndex;
            OfflineGamePlayManager.instance.ChangeTurn();
        }
        else
        {
            // Removing an earlier entry shifts later ones down, so the index is looked up again.
            // With [A, B, C, D] and C at 2, removing A leaves C at 1.
            OfflineGamePlayManager.currentPlayerTurnIndex = OfflineGamePlayManager.instance.playerOnBoard.IndexOf(OfflineGamePlayManager.currentPlayerTurn);
        }
    }

    public void ResetOfflinePlayerThings()
    {
        Debug.Log("Into ResetOfflinePlayerThings = " + gameObject.name);
        isAllowToEnterTokenIntoHomePath = false;

        last2DiceValueArray[0] = last2DiceValueArray[1] = -1;

        myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = string.Empty;
        transform.Find("DiceHandller/DiceSprite").GetComponent<SpriteRenderer>().sprite = GlobalStorage.instance.diceNormalSprites[0];
        transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 1);
        transform.Find("DiceHandller").gameObject.SetActive(false);

        myProfileParent.transform.Find("Image_Win").gameObject.SetActive(false);
        myProfileParent.transform.Find("Image_Left").gameObject.SetActive(false);
        myProfileParent.transform.Find("Button_RemovePlayerFromBoard").gameObject.SetActive(false);
        myProfileParent.transform.Find("Image_DiceHandlerBackImage").gameObject.SetActive(true);

        OfflineGamePlayManager.instance.DoTurnIndicatorAnimationForOfflineGamePlay(false, myTurnIndicatorArrowObj);
        OfflineBoardManager boardManager = new OfflineBoardManager();
        boardManager.DoHomePathBlockImageRotateAnimation(playerId, false);

        // Each token's parent object is destroyed, then the list is cleared so it keeps no
        // references to destroyed objects.
        for (int i = 0; i < myTokens.Count; ++i)
        {
            Destroy(myTokens[i].transform.parent.gameObject);
        }
        myTokens.Clear();
        myProfileParent.SetActive(false);
        gameObject.SetActive(false);
    }
}
