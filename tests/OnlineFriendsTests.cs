/*
 * Tests friend and social play online: tables created and joined by a five-character room code,
 * friends' challenges, game buddies, chat between friends, switching from guest to Facebook,
 * friends going offline, and challenges that arrive as push notifications. A Peer logged in to the
 * same Server plays the other side. It emits socket events built from anonymous objects and reads
 * the server's events to it with Next, as JSON nodes. The game is driven through Play, and its
 * state is read from the UIManager, UserManager, GlobalChatManager and MultiPlayerManager
 * singletons, often by counting the children of a content parent.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineFriendsTests
{
    /// <summary>
    /// Reads the room code text on the created-table panel, which is polled until it has five
    /// characters.
    /// </summary>
    static string RoomCode() { return UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_RoomCode").GetComponent<Text>().text; }

    [Fact]
    public void ACreatedTableShowsItsCodeAFriendJoinsWithItAndTheCreatorStartsTheGame()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer friend = new Peer(server))
        {
            // The friend logs in first, and the user id from its login response is what its join
            // events carry.
            string friendId = friend.LoginAsGuest()["user_id"].GetValue<string>();
            Online.LoginAsGuest(play);
            play.Call("MainMenuCanvas.PlayWithFriendsButton");
            play.Call("MainMenuCanvas.CreateTableForPlayWithFriends");
            play.Until(() => RoomCode().Length == 5, "the room code");

            // An empty code gets a false status back; the real code then gets a true one.
            friend.Emit("friend_join_room", new { user_id = friendId, room_code = "" });
            Assert.False(friend.Next("response_match_making_friends")["status"].GetValue<bool>());
            friend.Emit("friend_join_room", new { user_id = friendId, room_code = RoomCode() });
            JsonNode seat = friend.Next("response_match_making_friends");
            Assert.True(seat["status"].GetValue<bool>());
            // The start button becoming interactable is the test's sign that the friend is seated.
            play.Until(() => UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Button_StartGame").GetComponent<Button>().interactable, "the start button");

            play.Call("MultiPlayerManager.RequestForStartFriendRoomGamePlay");
            play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "the game started");
            // The friend is told the game started with two players. Each seated player is expected
            // at 950 coins, 50 fewer than the 1,000 a new guest has at login.
            Assert.Equal(2, friend.Next("friend_game_started")["room_size"].GetValue<int>());
            Assert.All(MultiPlayerManager.instance.roomPlayers, p => Assert.Equal("950", p.userCoin));
        }
    }

    [Fact]
    public void JoiningByCodeNeedsAKnownCodeAndLeavingTheLobbyFreesTheSeat()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer host = new Peer(server))
        {
            string hostId = host.LoginAsGuest()["user_id"].GetValue<string>();
            // The peer creates the table here, and the code it gets back is the one the game joins
            // with.
            host.Emit("friend_create_room", new { user_id = hostId, room_coin = 100, user_token_color = 0, game_mode = 0 });
            string code = host.Next("friend_current_room_data")["room_code"].GetValue<string>();
            Online.LoginAsGuest(play);

            play.Call("MainMenuCanvas.JoinCreatedTable");
            // Three inputs are tried: none, 99999, and the host's code. Only the last one seats
            // the game.
            Assert.Equal("Please enter room code..", Online.Message(play));
            play.Call("UIManager.CloseCurrentActivePanel");
            play.Run("type enterRoomCodeForJoinRoomInputField 99999");
            play.Call("MainMenuCanvas.JoinCreatedTable");
            play.Until(() => Online.Message(play) == "No table found with this code.", "the unknown code's message");
            play.Call("UIManager.CloseCurrentActivePanel");

            play.Run("type enterRoomCodeForJoinRoomInputField " + code);
            play.Call("MainMenuCanvas.JoinCreatedTable");
            // The host is told of a new user at index 1, and once at the table the game's PEER_ID
            // is 1.
            Assert.Equal(1, host.Next("friend_setnewuser_inroom")["index_id"].GetValue<int>());
            play.Until(() => UIManager.instance.gamePlayParent.activeSelf && MultiPlayerManager.PEER_ID == 1, "seated at the friend's table");

            // Leaving goes through the confirmation panel, and after the yes the host receives
            // response_remove_friend_join for index 1.
            play.Call("UIManager.OpenPanel", "confirmationPanel");
            play.Call("UIManager.UserConfirmation", "true");
            Assert.Equal(1, host.Next("response_remove_friend_join")["index_id"].GetValue<int>());
        }
    }

    [Fact]
    public void AFriendsChallengeCanBeAcceptedToJoinTheirTableOrAllRequestsCleared()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer friend = new Peer(server))
        {
            string friendId = friend.LoginAsGuest()["user_id"].GetValue<string>();
            friend.Emit("friend_create_room", new { user_id = friendId, room_coin = 100, user_token_color = 0, game_mode = 0 });
            string code = friend.Next("friend_current_room_data")["room_code"].GetValue<string>();
            Online.LoginAsGuest(play);

            // Two challenges come from the same friend, one for 55555 and one for the friend's own
            // table code.
            foreach (string room in new[] { "55555", code })
                friend.Emit("request_challenge_friend", new { sender_userid = friendId, sender_username = "Ravi", receiver_userid = MultiPlayerManager.USER_ID, room_code = room, room_coin = 100, game_mode = 0 });
            // The request list is expected to hold three children with both requests, two after
            // rejecting 55555, and one after clearing all.
            play.Until(() => UIManager.instance.friendRequestContentParentRef.transform.childCount == 3, "two requests");
            play.Call("UIManager.OpenPanel", "allRequestsForGamePlayPanel");
            Assert.Contains("Ravi", play.Show());
            // Each request entry is named by its room code, which is how its buttons are
            // addressed.
            play.Run("press 55555/Button_RejectRequest");
            play.Wait(0.1f);
            Assert.Equal(2, UIManager.instance.friendRequestContentParentRef.transform.childCount);
            play.Call("UserManager.ClearAllRequestsFromFriendRequestPanel");
            play.Wait(0.1f);
            Assert.Equal(1, UIManager.instance.friendRequestContentParentRef.transform.childCount);

            friend.Emit("request_challenge_friend", new { sender_userid = friendId, sender_username = "Ravi", receiver_userid = MultiPlayerManager.USER_ID, room_code = code, room_coin = 100, game_mode = 0 });
            play.Until(() => UIManager.instance.friendRequestContentParentRef.transform.childCount == 2, "the new request");
            // Accepting the request for the friend's table seats the game there, and the friend
            // hears of a new user at index 1.
            play.Run("press " + code + "/Button_AcceptRequest");
            Assert.Equal(1, friend.Next("friend_setnewuser_inroom")["index_id"].GetValue<int>());

            play.Until(() => UIManager.instance.gamePlayParent.activeSelf, "at the friend's table");
            // While the game is at a table, a challenge to another table is sent. Accepting it
            // asks for confirmation, and the yes shows the progress panel and closes the
            // confirmation.
            friend.Emit("request_challenge_friend", new { sender_userid = friendId, sender_username = "Ravi", receiver_userid = MultiPlayerManager.USER_ID, room_code = "55555", room_coin = 100, game_mode = 0 });
            Transform requests = UIManager.instance.friendRequestContentParentRef.transform;
            play.Until(() => Enumerable.Range(0, requests.childCount).Any(i => requests.GetChild(i).name == "55555"), "a challenge to another table");
            play.Call("UIManager.OpenPanel", "allRequestsForGamePlayPanel");
            play.Run("press 55555/Button_AcceptRequest");
            play.Call("UIManager.UserConfirmation", "true");
            Assert.Contains("[panel] progressPanel", play.Show());
            Assert.DoesNotContain("confirmationPanel", play.Show());
        }
    }

    [Fact]
    public void PlayersBecomeGameBuddiesFromTheProfilePanelAndABuddyCanBeRemoved()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            // Match.Start seats the game and the other peer at a table with a stake of 100 and
            // returns the peer's user id.
            string otherId = Match.Start(play, other, stake: 100);
            play.Call("UIManager.ShowPlayerProfileDataOnPanel", "2");
            // Turning the buddy toggle on sends a request, which the peer receives with the game's
            // user id as sender.
            play.Run("toggle addAsGameBuddyToggleButton on");
            JsonNode request = other.Next("receive_buddy_request");
            Assert.Equal(MultiPlayerManager.USER_ID, request["sender_userid"].GetValue<string>());

            // The peer accepts, naming the game's user as request sender, and the game is then
            // expected to list the peer as a buddy.
            other.Emit("accept_buddy_request", new { user_id = otherId, user_name = "Guest", peer_id = 1, request_sender_userid = MultiPlayerManager.USER_ID, request_sender_username = "Me", request_sender_peerid = 0 });
            play.Until(() => UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Any(b => b.gameBuddyId == otherId), "the new buddy in the list");
            play.Call("UIManager.OpenPanel", "inviteFriendsPanelParent");
            // The buddy's name is searched for only in the screen text after the invite panel's
            // heading.
            Assert.Contains(MultiPlayerManager.instance.roomPlayers[1].userName, play.Show().Split("[panel] inviteFriendsPanelParent")[1]);
            play.Call("UIManager.CloseCurrentActivePanel");

            // Removal asks for confirmation. After the yes, the peer is told the game's user id as
            // the remover, and the buddy leaves the game's list.
            play.Call("UserManager.SendRemoveGameBuddyRequest", otherId);
            play.Run("press removeGameBuddyConfirmationDialogueRef/Panel_RemoveConfirmationDialogue/Button_Yes");
            Assert.Equal(MultiPlayerManager.USER_ID, other.Next("response_removebuddy")["removed_userid"].GetValue<string>());
            Assert.DoesNotContain(UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList, b => b.gameBuddyId == otherId);
        }
    }

    [Fact]
    public void ABuddyRequestFromAnotherPlayerPopsUpAndIsAccepted()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            string otherId = Match.Start(play, other, stake: 100);
            // The peer sends a buddy request with its own sender name, which the pop-up text
            // includes.
            other.Emit("send_buddy_request", new { sender_userid = otherId, sender_username = "Ravi", receiver_userid = MultiPlayerManager.USER_ID, sender_peer_id = 1 });
            play.Until(() => play.Show().Contains("[panel] addAsGameBuddyRequestPopUpPanelParent"), "the buddy request pop-up");
            Assert.Contains("Ravi sent you game buddy request.", play.Show());
            // Accepting sends response_newbuddy with the game's user id, and the peer then appears
            // in the buddy list.
            play.Run("press Panel_PopUpOfAddGameBuddyRequest/Button_Accept");
            Assert.Equal(MultiPlayerManager.USER_ID, other.Next("response_newbuddy")["user_id"].GetValue<string>());
            play.Until(() => UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Any(b => b.gameBuddyId == otherId), "the new buddy in the list");
        }
    }

    [Fact]
    public void GlobalChatWithAFriendSendsReceivesWithANotificationAndKeepsTheConversation()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer friend = new Peer(server))
        {
            string friendId = friend.LoginAsGuest()["user_id"].GetValue<string>();
            Online.LoginAsGuest(play);
            play.Call("UserManager.OpenGlobalChatPanelOfTheFriend", friendId, "Ravi");
            // Blank text is typed first and must never reach the friend; the real message follows.
            play.Run("type PanelGlobalChat/BottomBar/InputField  ");
            play.Run("type PanelGlobalChat/BottomBar/InputField Hello Ravi");
            Assert.Equal("Hello Ravi", friend.Next("receive_friend_chat")["message"].GetValue<string>());
            Assert.DoesNotContain(friend.received, e => e.name == "receive_friend_chat" && e.data["message"].GetValue<string>().Trim() == "");

            play.Call("UIManager.CloseCurrentActivePanel");
            // The reply arrives while the chat panel is closed, so it shows as a notification. The
            // notification parent is expected to hold two children.
            friend.Emit("send_friend_chat", new { sender_userid = friendId, sender_username = "Ravi", receiver_userid = MultiPlayerManager.USER_ID, message = "Hi!" });
            play.Until(() => GlobalChatManager.instance.chatListPanelNotificationParentRef.transform.childCount == 2, "the chat notification");

            play.Call("UserManager.OpenGlobalChatPanelOfTheFriend", friendId, "Ravi");
            play.Wait(0.1f);
            // Child 0 of the conversation parent is skipped. The other children hold the messages
            // in order, with the sent one before the received one.
            var messages = Enumerable.Range(1, GlobalChatManager.instance.conversationContentParentRef.transform.childCount - 1)
                .Select(i => GlobalChatManager.instance.conversationContentParentRef.transform.GetChild(i).Find("Text_Message").GetComponent<Text>().text).ToList();
            Assert.Equal(new[] { "Hello Ravi", "Hi!" }, messages);
        }
    }
}

public class OnlineFacebookFriendsTests
{
    [Fact]
    public void AGuestSwitchingToFacebookIsLoggedOutAsGuestAndInAsTheFacebookUser()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            play.Call("UIManager.OpenPanel", "settingPanel");
            // Facebook login from the settings, while logged in as a guest, ends in the Facebook
            // user's session. The stored login method and USER_ID then follow the Facebook
            // account.
            play.Run("press Panel_Setting/Button_FacebookLogIn");
            play.Until(() => play.Show().Contains("Text_UserName: Asha Player"), "main menu as the Facebook user");
            Assert.Equal(MultiPlayerManager.FACEBOOK_LOGIN, PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH));
            Assert.Equal("1000001", MultiPlayerManager.USER_ID);
        }
    }

    [Fact]
    public void AFriendChallengedFromTheMenuGetsTheNewTablesCode()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer ravi = new Peer(server))
        {
            ravi.LoginWithFacebook("1000002", "Ravi");
            Online.LoginWithFacebook(play);

            // Challenging a Facebook friend opens the play-with-friends panel. The challenge
            // reaches the friend when a table is created and carries that table's code.
            play.Call("UserManager.SendGamePlayRequestToTheFriend", "1000002");
            Assert.Contains("[panel] playWithFriendsPanel", play.Show());
            play.Call("MainMenuCanvas.CreateTableForPlayWithFriends");
            var challenge = ravi.Next("challenge_received");
            Assert.Equal("1000001", challenge["sender_userid"].GetValue<string>());
            play.Until(() => UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_RoomCode").GetComponent<UnityEngine.UI.Text>().text == challenge["room_code"].GetValue<string>(), "the same table code");
        }
    }

    [Fact]
    public void AFacebookFriendGoingOfflineIsAnnounced()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            // This Peer is not in a using block, so it can be disposed partway through to take the
            // friend offline.
            Peer ravi = new Peer(server);
            ravi.LoginWithFacebook("1000002", "Ravi");
            Online.LoginWithFacebook(play);
            // The friend must first show as live before its going offline can be seen.
            play.Until(() => UserManager.instance.myFriends.myFbFriends.Any(f => f.fbId == "1000002" && f.isLive), "Ravi online in the friend list");

            ravi.Dispose();
            play.Until(() => UserManager.instance.myFriends.myFbFriends.Any(f => f.fbId == "1000002" && !f.isLive), "Ravi offline in the friend list");
            play.Until(() => UIManager.instance.userIsOfflinePopUpPanel.activeSelf, "the offline pop-up");
            // The pop-up text is matched exactly: the friend's name followed by " is offline "
            // with its trailing space.
            Assert.Equal("Ravi is offline ", UIManager.instance.userIsOfflinePopUpPanel.transform.Find("Text_FriendName").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}

public class PushNotificationTests
{
    [Fact]
    public void AChallengePushedBeforeLoginIsShownAsARequestOnceLoggedIn()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            // Pushes without a game mode, the first while the socket is closed, the second while it is open.
            play.Run("push sender_userid=friend1 sender_username=Ravi room_code=24680 room_coin=100 user_dp_id=2 receiver_logintype=Guest");
            // The push is handled at once without a connection, so its request entry is checked
            // with no wait.
            Assert.Equal(1, UIManager.instance.friendRequestContentParentRef.transform.childCount);

            Online.LoginAsGuest(play);
            Transform requests = UIManager.instance.friendRequestContentParentRef.transform;
            // After login the test waits for an entry named by the first push's room code.
            play.Until(() => Enumerable.Range(0, requests.childCount).Any(i => requests.GetChild(i).name == "24680"), "the pushed challenge in the request panel");
            play.Run("push sender_userid=friend1 sender_username=Ravi room_code=11223 room_coin=100 user_dp_id=2 receiver_logintype=Guest");
            // The second push, with the socket open, is expected to add its entry at once, without
            // polling.
            Assert.Contains(Enumerable.Range(0, requests.childCount), i => requests.GetChild(i).name == "11223");
        }
    }
}
