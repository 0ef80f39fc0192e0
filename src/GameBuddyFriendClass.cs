using System.Collections.Generic;

[System.Serializable]
public class GameBuddyFriend
{
    public string gameBuddyId;
    public string gameBuddyName;

    public bool isLive;

    public long coinValue;
    public string currentStatus;

    public int userDpIndex;

    /// <summary>
    /// Both counts are held as strings, so arithmetic on them needs parsing first.
    /// </summary>
    public string totalGamePlay;
    public string winGames;

    /// <summary>
    /// Takes coinValue before isLive, unlike the field order, so positional callers must keep this
    /// parameter order; each argument is stored as given.
    /// </summary>
    public GameBuddyFriend(string _gameBuddyId, string _gameBuddyName, long _coinValue, bool _isLive, string _currentStatus,
        int _userDpIndex, string _totalGamePlay, string _winGames)
    {
        gameBuddyId = _gameBuddyId;
        gameBuddyName = _gameBuddyName;
        coinValue = _coinValue;
        isLive = _isLive;
        currentStatus = _currentStatus;
        userDpIndex = _userDpIndex;
        totalGamePlay = _totalGamePlay;
        winGames = _winGames;
    }
}


[System.Serializable]
public class GameBuddyFriends
{
    /// <summary>
    /// Holds the list as a field so the whole collection serializes as one object; it stays null
    /// until assigned.
    /// </summary>
    public List<GameBuddyFriend> myGameBuddyFriendsList; 
}
