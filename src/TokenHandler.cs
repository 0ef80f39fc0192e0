using UnityEngine;

/// <summary>
/// One token of the online board, on child 0 of the token prefab. The local player's tap sends the
/// move to the server and plays it at once.
/// </summary>
public class TokenHandler : MonoBehaviour
{
    [Header("Token Information")]
    public int myId;
    public int currentPositionIndex;
    public GameObject tokenAnimChip;
    public bool isTokenTogetherOnSameSquare;

    [Header("Token Player Information")]
    public GameObject myPlayer;

    private void OnMouseDown()
    {
        if (StackManager.instance.Peek() == null)
        {
            TokenTapped();
        }
    }

    public void TokenTapped()
    {
        Debug.Log(gameObject.transform.parent.name + " Clicked");
        GamePlayManager.instance.StopMovableTokenAnimation();

        int myPlayerId = myPlayer.GetComponent<PlayerManager>().playerId;
        int tokenMovePositionIndex = GamePlayManager.instance.GetTokenReachPositionIndex(this, DiceHandler.diceValue);

        MultiPlayerManager.instance.SendMove(myId, tokenMovePositionIndex);
        GamePlayManager.instance.StartMakeTokenMoveCoroutine(myPlayerId, myId, tokenMovePositionIndex, DiceHandler.diceValue);
    }
}
