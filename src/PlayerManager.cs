/*
 * Holds one seat's state on the online board: its profile and turn arrow, its token objects with
 * their start and path positions, its status in the game, and the local user's flags about that
 * player. StartCoinAnimationCoroutine shows the stake leaving the profile. ResetPlayerThings
 * clears the flags and profile marks and destroys the tokens between games.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One seat of the online board: its profile, its tokens and their path, and what the local user
/// knows of that player (blocked, game-buddy requests).
/// </summary>
public class PlayerManager : MonoBehaviour
{
    [Header("Player Information")]
    public int playerId;
    public GameObject myProfileParent;
    public GameObject myTurnIndicatorArrowObj;

    [Header("Token Information")]
    public Vector3[] myTokenInitialPosition;//4
    public Color myTokensColor;
    public GameObject myTokenParent;
    public List<GameObject> myTokens;//4

    [Header("Local Path For Move")]
    public Vector3[] myLocalPath;//51 + 6

    public GamePlayManager.PlayerStatus playerStatus;

    [Header("Path Block Information For Player")]
    public bool isAllowToEnterTokenIntoHomePath;
    public GameObject myPathBlockImage;

    [Header("Relation With The Local User")]
    public bool isUserBlock;
    public bool isAlreadyGameBuddyRequestSendAndPending;
    public bool isAlreadyGameBuddyRequestComedAndPendingForAction;

    [HideInInspector]
    public Coroutine myChatMessageShownPanelCoroutine;
    [HideInInspector]
    public Coroutine myMatchMakingAnimationCoroutine;

    /// <summary>
    /// The player's stake flies from the profile to the middle of the board when the game starts.
    /// </summary>
    public void StartCoinAnimationCoroutine()
    {
        GameObject coin = Instantiate(PositionAnimation.instance.coinImage, myProfileParent.transform);
        coin.name = "StakeCoin";
        coin.SetActive(true);
        // setDestroyOnComplete removes the coin copy when it arrives, so repeated starts leave no
        // coins behind.
        LeanTween.move(coin.GetComponent<RectTransform>(), Vector3.zero, 0.9f).setEaseOutCubic().setDestroyOnComplete(true);
    }

    public void ResetPlayerThings()
    {
        Debug.Log("Into ResetPlayerThings = " + gameObject.name);
        isAllowToEnterTokenIntoHomePath = false;
        isUserBlock = false;
        isAlreadyGameBuddyRequestSendAndPending = false;
        isAlreadyGameBuddyRequestComedAndPendingForAction = false;
        playerStatus = GamePlayManager.PlayerStatus.PLAYING;
        myProfileParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = string.Empty;
        myProfileParent.transform.Find("Image_Win").gameObject.SetActive(false);
        myProfileParent.transform.Find("Image_Left").gameObject.SetActive(false);
        transform.Find("DiceHandller").gameObject.SetActive(false);
        for (int i = 0; i < myTokens.Count; ++i)
        {
            // Each entry is a token's child object, so its parent is destroyed to remove the whole
            // token; the list is then emptied.
            Destroy(myTokens[i].transform.parent.gameObject);
        }
        myTokens.Clear();
        // Seat 0, the local player, stays visible; the profile and object of every other seat are
        // hidden.
        if (playerId != 0)
        {
            myProfileParent.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
