using System.Collections.Generic;

/// <summary>
/// A Facebook friend who plays, as the server sends it; the model is GameBuddyFriend.
/// </summary>
[System.Serializable]
public class FBFriend
{
    public string fbId;
    public string fbName;
    public string fbPicUrl;

    public long coinValue;
    public bool isLive;
    public string currentStatus;

    public int userDpIndex;

    public string totalGamePlay;
    public string winGames;

    public FBFriend(string _fbId, string _fbName, string _fbPicUrl, long _coinValue, bool _isLive, string _currentStatus,
        int _userDpIndex, string _totalGamePlay, string _winGames)
    {
        fbId = _fbId;
        fbName = _fbName;
        fbPicUrl = _fbPicUrl;
        coinValue = _coinValue;
        isLive = _isLive;
        currentStatus = _currentStatus;
        userDpIndex = _userDpIndex;
        totalGamePlay = _totalGamePlay;
        winGames = _winGames;
    }
}

[System.Serializable]
public class FBFriends
{
    public List<FBFriend> myFbFriends;
}

/// <summary>
/// Sent to the server as JSON: the field names are the wire format.
/// </summary>
[System.Serializable]
public class FBFriendsIds
{
    public string auth_token;
    public List<string> friendsid_list;
}
