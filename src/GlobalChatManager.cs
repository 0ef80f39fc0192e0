/*
 * Keeps each friend's chat history in memory and draws it into three UI lists whose rows are
 * copies of each list's first child: the open conversation, the message notifications and the
 * in-game friend list. UpdateOrCreateConversationOf stores every message but draws it only when
 * that friend's conversation is the one open. FetchConversationAndDrawUIOf makes a conversation
 * the open one and redraws its whole history. Notification rows are kept at one per sender, with
 * their count shown on a badge. Friend rows are named by friend id so later status updates can
 * find them, and their buttons hand the friend to UserManager to open the chat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat between friends outside a match: the conversations (kept while the game runs), the open one,
/// the notifications of messages from others, and the friend list to chat from during a game.
/// </summary>
public class GlobalChatManager : MonoBehaviour
{
    public static GlobalChatManager instance;

    public GameObject friendListPanelForGlobalChatInGamePlay;
    public Button buttonForOpenFriendListPanelForGlobalChat;
    public Button buttonForCloseFriendListPanelForGlobalChat;
    public GameObject chatListPanelNotificationParentRef;
    public GameObject friendListContentParentRef;
    public GameObject conversationContentParentRef;
    public Text globalChatNotificationCountText;

    /// <summary>
    /// Empty while no conversation is open; each incoming message's friend id is compared with it
    /// to decide whether the message is drawn at once.
    /// </summary>
    [HideInInspector]
    public string currentOperatingChatOpponent = string.Empty;

    /// <summary>
    /// Messages by friend id; flag 1 = sent by me, 0 = received.
    /// </summary>
    Dictionary<string, List<KeyValuePair<string, int>>> conversations = new Dictionary<string, List<KeyValuePair<string, int>>>();

    void Awake()
    {
        instance = this;
    }

    public void UpdateOrCreateConversationOf(string friendId, string message, int flag)
    {
        // A friend's first message creates the list and later ones append to it, so the order of
        // arrival is the order shown.
        if (!conversations.ContainsKey(friendId))
        {
            conversations.Add(friendId, new List<KeyValuePair<string, int>>());
        }
        conversations[friendId].Add(new KeyValuePair<string, int>(message, flag));

        // Messages for any other friend are only stored; they appear when
        // FetchConversationAndDrawUIOf opens that friend.
        if (currentOperatingChatOpponent == friendId)
        {
            DrawMessage(message, flag);
        }
    }

    public void FetchConversationAndDrawUIOf(string friendId)
    {
        // Set before drawing, so messages that arrive after this call are drawn live into this
        // conversation.
        currentOperatingChatOpponent = friendId;
        // Child 0 is kept; every other row goes first, so reopening a conversation does not show
        // its history twice.
        ClearChildrenExceptFirst(conversationContentParentRef.transform);

        if (conversations.ContainsKey(friendId))
        {
            foreach (KeyValuePair<string, int> message in conversations[friendId])
            {
                DrawMessage(message.Key, message.Value);
            }
        }
    }

    void DrawMessage(string message, int flag)
    {
        GameObject row = Instantiate(Template(conversationContentParentRef.transform), conversationContentParentRef.transform);
        row.name = flag == 1 ? "MyMessage" : "FriendMessage";
        row.transform.Find("Text_Message").GetComponent<Text>().text = message;
        // Copies start as hidden as the template, so a row is shown only once its text is set.
        row.SetActive(true);
    }

    public void DrawUIOfChatMessagesToTheGlobalChatNotificationPanelList(string senderUserId, string senderUserName, string message)
    {
        Transform parent = chatListPanelNotificationParentRef.transform;
        // The loop runs backwards from the last child down to child 1, which keeps the template
        // and stops a removal from shifting rows still to be checked. DestroyImmediate removes the
        // sender's old row at once, so each sender keeps one row holding the latest message, and
        // the count below already leaves it out.
        for (int i = parent.childCount - 1; i > 0; i--)
        {
            if (parent.GetChild(i).name == senderUserId)
            {
                DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }

        GameObject row = Instantiate(Template(parent), parent);
        row.name = senderUserId;
        row.transform.Find("Text_UserName").GetComponent<Text>().text = senderUserName;
        row.transform.Find("Text_Message").GetComponent<Text>().text = message;
        // The lambda captures this sender's id and name, so each row's reply button opens that
        // row's own sender.
        row.transform.Find("Button_Reply").GetComponent<Button>().onClick.AddListener(() =>
        {
            UserManager.instance.OpenGlobalChatPanelOfTheFriend(senderUserId, senderUserName);
        });
        row.SetActive(true);

        SoundManager.instance.PlaySound(SoundManager.instance.notification);
        CountGlobalChatNotifications();
    }

    public void CountGlobalChatNotifications()
    {
        int count = 0;
        // Starts at 1 to skip the template: with the template and three rows, childCount is 4 and
        // the badge shows 3.
        for (int i = 1; i < chatListPanelNotificationParentRef.transform.childCount; i++)
        {
            count++;
        }
        globalChatNotificationCountText.text = count.ToString();
        globalChatNotificationCountText.gameObject.SetActive(count > 0);
    }

    public void ClearUIOfChatMessagesToTheGlobalChatNotificationPanelList()
    {
        // Destroy takes effect only at the end of the frame, and counting now would still see the
        // old rows, so the badge is set to 0 directly.
        ClearChildrenExceptFirst(chatListPanelNotificationParentRef.transform);
        globalChatNotificationCountText.text = "0";
        globalChatNotificationCountText.gameObject.SetActive(false);
    }

    public void ClearFriendListOfGlobalChat()
    {
        // Drawing the friend list only appends rows, so clearing first keeps a redraw from listing
        // each friend twice.
        ClearChildrenExceptFirst(friendListContentParentRef.transform);
    }

    /// <summary>
    /// The friends to chat with during a game: Facebook friends and game buddies, online first.
    /// </summary>
    public void DrawUIOfFriendListInGamePlayForGlobalChat()
    {
        // Facebook friends are drawn before game buddies, and DrawFriend then pulls each live
        // friend to the top.
        foreach (FBFriend friend in UserManager.instance.myFriends.myFbFriends)
        {
            DrawFriend(friend.fbId, friend.fbName, friend.isLive, friend.currentStatus, friend.coinValue.ToString());
        }
        foreach (GameBuddyFriend buddy in UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList)
        {
            DrawFriend(buddy.gameBuddyId, buddy.gameBuddyName, buddy.isLive, buddy.currentStatus, buddy.coinValue.ToString());
        }
    }

    void DrawFriend(string friendId, string friendName, bool isLive, string currentStatus, string coinValue)
    {
        GameObject row = Instantiate(Template(friendListContentParentRef.transform), friendListContentParentRef.transform);
        row.name = friendId;
        row.transform.Find("Text_UserName").GetComponent<Text>().text = friendName;
        row.transform.Find("Button_Chat").GetComponent<Button>().onClick.AddListener(() =>
        {
            UserManager.instance.OpenGlobalChatPanelOfTheFriend(friendId, friendName);
        });
        SetFriendStatus(row.transform, isLive, currentStatus, coinValue);
        if (isLive)
        {
            // Index 1 is just after the template, so each live friend goes to the top. Drawing
            // live A, offline B and live C in that order gives C, A, B.
            row.transform.SetSiblingIndex(1);
        }
        row.SetActive(true);
    }

    public void UpdateFriendDataInFriendListPanelForGlobalChatInGamePlay(string fbId, bool isLive, string currentStatus, string coinValue)
    {
        // Rows are matched by name, which DrawFriend sets to the friend id. Every row with that
        // name is updated, and an id with no row changes nothing. A friend who comes online is not
        // moved up here.
        for (int i = 1; i < friendListContentParentRef.transform.childCount; i++)
        {
            if (friendListContentParentRef.transform.GetChild(i).name == fbId)
            {
                SetFriendStatus(friendListContentParentRef.transform.GetChild(i), isLive, currentStatus, coinValue);
            }
        }
    }

    void SetFriendStatus(Transform row, bool isLive, string currentStatus, string coinValue)
    {
        row.Find("Image_StatusOnline").gameObject.SetActive(isLive);
        row.Find("Image_StatusOffline").gameObject.SetActive(!isLive);
        row.Find("Text_Status").GetComponent<Text>().text = currentStatus;
        row.Find("Text_Coins").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(coinValue);
    }

    /// <summary>
    /// Child 0 of a list is its hidden row template; the rows are copies of it.
    /// </summary>
    GameObject Template(Transform parent)
    {
        return parent.GetChild(0).gameObject;
    }

    void ClearChildrenExceptFirst(Transform parent)
    {
        // Runs backwards from the last child down to 1, so the template at index 0 is kept.
        for (int i = parent.childCount - 1; i > 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
