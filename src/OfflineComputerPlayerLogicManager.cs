/*
 * Chooses and plays a move for a computer-controlled player. TapDiceManuallyForComputer rolls the
 * current player's die after a short wait. CheckComputerTokenMovePosibilities then walks a fixed
 * priority chain in which each method taps the first token matching its rule and returns, or
 * passes the list to the next rule. The rules in order are: leave home on a 6, capture, land
 * exactly on FINAL_POSITION, land on a safe square, pass index 50 from 45 or beyond, else take the
 * first token. All steps read the static diceValue and currentPlayerTurn and expect a non-empty
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfflineComputerPlayerLogicManager
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Does nothing until started as a coroutine; after 0.3 seconds of scaled time it calls
    /// DiceTapped directly, bypassing the StackManager check that OnMouseDown makes.
    /// </summary>
    public IEnumerator TapDiceManuallyForComputer()
    {
        Debug.Log("=====> Into TapDiceManuallyForComputer");
        yield return new WaitForSeconds (0.3f);

        // Relies on a child named exactly "DiceHandller" under the current player's object.
        GameObject tempDiceGameObject = OfflineGamePlayManager.currentPlayerTurn.transform.Find("DiceHandller").gameObject;
        tempDiceGameObject.GetComponent<OfflineDiceHandler>().DiceTapped();
    }

    //here pass all tokens from where token can move and also specify whether the token move safe or kill ,moving to final position, or to home position
    public void CheckComputerTokenMovePosibilities(List<GameObject> movableTokensList)
    {
        Debug.Log("Into CheckComputerTokenMovePosibilities");

        // Only a 6 lets a token leave home, so the home check is skipped for other values; if it
        // taps a token the chain stops there.
        if(OfflineDiceHandler.diceValue == 6)
        {
            // if computer token is at home then move it and return
            if (!CheckIsAnyTokenAtHome(movableTokensList))
            {
                CheckIsPossibleToKillAnyToken(movableTokensList);
            }

        }
        else
        {
            CheckIsPossibleToKillAnyToken(movableTokensList);
        }


    }

    public bool CheckIsAnyTokenAtHome(List<GameObject> movableTokensList)
    {
        Debug.Log("===> Into CheckIsAnyTokenAtHome");
        for(int i=0;i<movableTokensList.Count;i++)
        {
            if(movableTokensList[i].GetComponent<OfflineTokenHandler>().currentPositionIndex == OfflineGamePlayManager.START_POSITION)
            {
                Debug.Log("--> CheckIsAnyTokenAtHome = TRUE = " + movableTokensList[i].name);
                // Tapping the token performs the move, and returning true tells the caller not to
                // try other rules.
                movableTokensList[i].GetComponent<OfflineTokenHandler>().TokenTapped();
                return true;
            }
        }
        Debug.Log("--> CheckIsAnyTokenAtHome = FALSE");
        return false;
    }


    public void CheckIsPossibleToKillAnyToken(List<GameObject> movableTokensList)
    {

        //tokens can move that are available in currentPlayerMovableTokensList List of OfflineGamePlayManager.instance 
        Debug.Log("===> Into CheckIsPosibleToKilAnyToken");
        int currentPlayerId = OfflineGamePlayManager.currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId;
        // Each candidate is compared against all four tokens of every other seated player,
        // including tokens at start or finish.
        for(int i=0;i< movableTokensList.Count;i++)
        {
            // here every token is calculating global position at which it reaches after move.
            int currentTokenPositionIndex = movableTokensList[i].GetComponent<OfflineTokenHandler>().currentPositionIndex;
            // The move is converted to a global square so it can be compared with opponents, whose
            // local indices refer to different squares.
            int tokenPositionIndexAfterMove = currentTokenPositionIndex + OfflineDiceHandler.diceValue;
            int currentTokenGlobalPosition = OfflineGamePlayManager.instance.GetGlobalPosition(currentPlayerId, tokenPositionIndexAfterMove);

            for (int j=0;j< OfflineGamePlayManager.instance.playerOnBoard.Count;j++)
            {
                if(OfflineGamePlayManager.instance.playerOnBoard[j]!= OfflineGamePlayManager.currentPlayerTurn)
                {
                     int oppurtunityPlayerId = OfflineGamePlayManager.instance.playerOnBoard[j].GetComponent<OfflinePlayerManager>().playerId;
                    for (int k = 0; k < 4; k++)
                    {
                        GameObject oppurtunityPlayerMovableToken = OfflineGamePlayManager.instance.playerOnBoard[j].GetComponent<OfflinePlayerManager>().myTokens[k];

                        int oppurtunityTokenPositionIndex = oppurtunityPlayerMovableToken.GetComponent<OfflineTokenHandler>().currentPositionIndex;
                        int oppurtunityTokenGlobalPosition = OfflineGamePlayManager.instance.GetGlobalPosition(oppurtunityPlayerId, oppurtunityTokenPositionIndex);

                        // The first opponent found on the same square wins; on a safe square
                        // nothing is captured, so it does not count.
                        if (oppurtunityTokenGlobalPosition == currentTokenGlobalPosition && !OfflineGamePlayManager.instance.CheckIsTokenAtSafePosition(currentTokenGlobalPosition))
                        {
                            movableTokensList[i].GetComponent<OfflineTokenHandler>().TokenTapped();
                            return;
                        }
                    }
                }
            }
        }
        // Reached only when no capture was found.
        CheckIsPossibleToReachAnyTokenAtFinalPosition(movableTokensList);
    }

    public void CheckIsPossibleToReachAnyTokenAtFinalPosition(List<GameObject> movableTokensList)
    {
        Debug.Log("===> Into CheckIsPossibleToReachAnyTokenAtFinalPosition");
        int currentPlayerId = OfflineGamePlayManager.currentPlayerTurn.GetComponent<OfflinePlayerManager>().playerId;

        for (int i = 0; i < movableTokensList.Count; i++)
        {
            int currentTokenPositionIndex = movableTokensList[i].GetComponent<OfflineTokenHandler>().currentPositionIndex;
            
            // Exact landing only: a token whose index plus the die equals FINAL_POSITION.
            if (currentTokenPositionIndex + OfflineDiceHandler.diceValue == OfflineGamePlayManager.FINAL_POSITION)
            {
                movableTokensList[i].GetComponent<OfflineTokenHandler>().TokenTapped();
                return ;
            }
        }
        CheckIsPossibleToMoveAnyTokenAtSafePosition(movableTokensList);
    }

    public void CheckIsPossibleToMoveAnyTokenAtSafePosition(List<GameObject> movableTokensList)
    {
        Debug.Log("===> Into CheckIsPossibleToMoveAnyTokenAtSafePosition");
        for (int i = 0; i < movableTokensList.Count; i++)
        {
            int currentTokenPositionIndex = movableTokensList[i].GetComponent<OfflineTokenHandler>().currentPositionIndex;

            int tokenPositionIndexAfterMove = currentTokenPositionIndex + OfflineDiceHandler.diceValue;

            // The post-move path index is passed to CheckIsTokenAtSafePosition as it stands.
            if (OfflineGamePlayManager.instance.CheckIsTokenAtSafePosition(tokenPositionIndexAfterMove))
            {
                movableTokensList[i].GetComponent<OfflineTokenHandler>().TokenTapped();
                return ;
            }
        }
        CheckIsAnyTokenCanReachNearAtFinalPosition(movableTokensList);
    }

    public void CheckIsAnyTokenCanReachNearAtFinalPosition(List<GameObject> movableTokensList)
    {
        Debug.Log("==> Into CheckIsAnyTokenCanReachNearAtFinalPosition");
        for (int i = 0; i < movableTokensList.Count; i++)
        {
            int currentTokenPositionIndex = movableTokensList[i].GetComponent<OfflineTokenHandler>().currentPositionIndex;

            int tokenPositionIndexAfterMove = currentTokenPositionIndex + OfflineDiceHandler.diceValue;

            // Example: a token at 46 rolling 5 reaches 51 and is chosen; one at 44 rolling 6
            // reaches 50 and is not, since it starts below 45 and does not pass 50.
            if (currentTokenPositionIndex >= 45 && tokenPositionIndexAfterMove > 50)
            {
                movableTokensList[i].GetComponent<OfflineTokenHandler>().TokenTapped();
                return ;
            }
        }
        MoveAnyRandomToken(movableTokensList);
    }
    public void MoveAnyRandomToken(List<GameObject> movableTokensList)
    {
        Debug.Log("===> Into MoveAnyRandomToken");
         // Always the first entry; no random choice is made, and an empty list throws here.
         movableTokensList[0].GetComponent<OfflineTokenHandler>().TokenTapped();
    }

}
