/*
 * Holds one queued token move: the player and token, the position index to reach, the step count,
 * and a text naming the caller. The constructor copies its five arguments straight into the
 * fields.
 */
using UnityEngine;


[System.Serializable]
public class TokenMoveCoroutineStorageQueue {

    public int playerId;
    public int tokenId;
    public int tokenToReachPositionIndex;
    public int stepToMoveToken;
    public string fromWhereThisFunctionIsCalledMessageString;

    public TokenMoveCoroutineStorageQueue(int _playerId, int _tokenId, int _tokenToReachPositionIdex, int _stepToMoveToken, string _fromWhereThisFunctionIsCalledMessageString)
    {
        this.playerId = _playerId;
        this.tokenId = _tokenId;
        this.tokenToReachPositionIndex = _tokenToReachPositionIdex;
        this.stepToMoveToken = _stepToMoveToken;
        this.fromWhereThisFunctionIsCalledMessageString = _fromWhereThisFunctionIsCalledMessageString;
    }
}
