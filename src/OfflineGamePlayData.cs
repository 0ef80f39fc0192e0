/*
 * Serializable snapshot of an offline match: mode, player count, whose turn it is and each
 * player's token positions.
 */
using UnityEngine;

[System.Serializable]
public class OfflineGamePlayData{

	public int gamePlayMode;
	public int playerSize;
	public int currentPlayerTurnIndex;
	public TokenPosition[] playerTokenPosition;

	public OfflineGamePlayData ()
	{
		
	}
}

[System.Serializable]
public class TokenPosition
{
	public int[] position;
}
