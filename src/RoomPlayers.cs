/*
 * Describes one player in a room with the same string statistics as the user profile record. It
 * adds an int status, an int picture index and a bool flag named for letting that player's token
 * enter the home path.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using UnityEngine.UI;

[System.Serializable]
public class RoomPlayers {
	public string userID;
    public string userName;
    public string userCoin;
    public string totalGamePlay;
    public string winGames;
    public string twoPlayerWins;
    public string fourPlayerWins;
    public string userLevel;
    public string loginType;
    public string appVersion;
	public int playerStatus;
	public int userDpIndex;
	public bool isAllowTokenToEnterIntoHomePath;
	/// <summary>
	/// Copies each of the thirteen arguments into the field with the matching name. Nothing is
	/// checked or converted, so the numeric statistics remain strings and a null argument stays
	/// null.
	/// </summary>
	public RoomPlayers(string _userID, string _userName, string _userCoin, string _totalGamePlay, string _winGames, string _twoPlayerWins, string _fourPlayerWins, string _userLevel, string _loginType, string _appVersion, int _playerStatus, int _userDpIndex, bool _isAllowTokenToEnterIntoHomePath){
		userID = _userID;
        userName = _userName;
        userLevel = _userLevel;
        userCoin = _userCoin;
        totalGamePlay = _totalGamePlay;
        winGames = _winGames;
        twoPlayerWins = _twoPlayerWins;
        fourPlayerWins = _fourPlayerWins;
        loginType = _loginType;
        appVersion = _appVersion;
        playerStatus = _playerStatus;
		userDpIndex = _userDpIndex;
		isAllowTokenToEnterIntoHomePath = _isAllowTokenToEnterIntoHomePath;
    }
}
