/*
 * Holds one user's profile and statistics as a serializable record: coins, games played, wins,
 * level and diamonds are kept as strings, the picture index as an int and the picture itself as a
 * Texture. The constructor fills every field except the texture, which stays null until it is
 * assigned separately.
 */
using UnityEngine;

[System.Serializable]
public class MyData {
    public string       userID;
    public string       userName;
    public string       userCoin;
    public string       totalGamePlay;
    public string       winGames;
    public string       twoPlayerWins;
    public string       fourPlayerWins;
    public string       userLevel;
    public string       loginType;
    public string       appVersion;
    public string       displayUserId;
    public string       userDiamonds;
    public int profileDpIndex;
    public Texture myDpImageTexture;

    /// <summary>
    /// Arguments do not follow field order: the third, _userProfileId, goes to profileDpIndex, and
    /// the last, _userDiamond, goes to userDiamonds.
    /// </summary>
    public MyData(string _userID, string _userName, int _userProfileId, string _userCoin, string _totalGamePlay, string _winGames, string _twoPlayerWins, string _fourPlayerWins, string _userLevel, string _loginType, string _appVersion, string _displayUserId, string _userDiamond) {
        userID = _userID;
        userName = _userName;
        profileDpIndex = _userProfileId;
        userLevel = _userLevel;
        userCoin = _userCoin;
        totalGamePlay = _totalGamePlay;
        winGames = _winGames;
        twoPlayerWins = _twoPlayerWins;
        fourPlayerWins = _fourPlayerWins;
        loginType = _loginType;
        appVersion = _appVersion;
        displayUserId = _displayUserId;
        userDiamonds = _userDiamond;
    }
}
