/*
 * Starts the game online against a Server, sometimes with extra Peer clients, and checks the
 * update and maintenance gates, the privacy-policy check, guest and Facebook login and logout, a
 * Facebook login lasting across restarts, a session taken over by another device, and profile
 * editing. Online gathers the login steps and the message-dialogue reader that the tests share. In
 * every test the Server is created before Play, and each Peer is given that server, so the game
 * and the peers use the same one. One test runs the game as a separate Host process, passing
 * preferences through an environment variable and commands through standard input.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public static class Online
{
    /// <summary>From the start to the main menu as a new guest of the server stand-in.</summary>
    public static void LoginAsGuest(Play play)
    {
        play.Until(() => play.Show().Contains("[panel] loginPanel"), "login panel");
        play.Call("UIManager.GuestLogin");
        // The 1,000 coins, shown with a group separator, come from the server, so seeing them
        // means the server's user data has arrived and not just that the menu opened.
        play.Until(() => play.Show().Contains("Text_UserCoin: 1,000"), "main menu with the server's coins");
    }

    /// <summary>From the start to the main menu as the Facebook user of the profile settings.</summary>
    public static void LoginWithFacebook(Play play)
    {
        play.Until(() => play.Show().Contains("[panel] loginPanel"), "login panel");
        play.Call("UIManager.FacebookLogin");
        // The name comes from the Facebook profile the game is set up with, and its appearance
        // marks the end of this login.
        play.Until(() => play.Show().Contains("Text_UserName: Asha Player"), "main menu as the Facebook user");
    }

    /// <summary>
    /// Reads the message dialogue's text. Tests compare it right after an action or poll it with
    /// Until.
    /// </summary>
    public static string Message(Play play) { return UIManager.instance.messageDialoguePanel.transform.Find("Panel_PanelImage/Text_DialogueMessage").GetComponent<Text>().text; }
}

public class OnlineAccountTests
{
    [Fact]
    public void AnOlderAppIsToldToUpdateAndTheUpdateButtonOpensTheStore()
    {
        // The server reports 2.0 as the newest version, and the game is expected to show the
        // update dialogue with no login panel.
        using (Server server = new Server(latestAppVersion: "2.0"))
        using (Play play = new Play(online: true))
        {
            play.Until(() => FirebaseManager.instance.panelUpdateOrMaintenanceDialog.activeSelf, "update dialogue");
            Assert.Contains("panelDialogueTitleTextRef: Update", play.Show());
            Assert.DoesNotContain("loginPanel", play.Show());
            // Escape closes the update dialogue, and UpdateApp then opens the store link.
            play.Run("key escape");
            play.Wait(0.1f);
            Assert.Contains("[no panel open]", play.Show());
            play.Call("FirebaseManager.UpdateApp");
            Assert.Contains(FirebaseManager.playLink, Application.openedUrls);
        }
    }

    [Fact]
    public void ANewerVersionInTheRemoteConfigAsksForTheUpdateOnADeviceWithADecimalComma()
    {
        // Here 2.0 reaches the game through the remote config instead of the latestAppVersion
        // option.
        using (Server server = new Server(remoteConfig: ",\"android_version\":\"2.0\""))
        {
            System.Globalization.CultureInfo deviceCulture = System.Globalization.CultureInfo.CurrentCulture;
            // The culture is de-DE, where the comma is the decimal separator, only while the game
            // starts, and is restored right after. The update dialogue must still appear, so 2.0
            // has to be read as newer under that culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            using (Play play = new Play(online: true))
            {
                System.Globalization.CultureInfo.CurrentCulture = deviceCulture;
                play.Until(() => FirebaseManager.instance.panelUpdateOrMaintenanceDialog.activeSelf, "update dialogue");
                Assert.Contains("panelDialogueTitleTextRef: Update", play.Show());
            }
        }
    }

    [Fact]
    public void UnderMaintenanceTheGameShowsItsDialogueAndDoesNotConnect()
    {
        using (Server server = new Server(remoteConfig: ",\"isunder_maintenance\":true"))
        using (Play play = new Play(online: true))
        {
            play.Until(() => FirebaseManager.instance.panelUpdateOrMaintenanceDialog.activeSelf, "maintenance dialogue");
            Assert.Contains("panelDialogueTitleTextRef: Maintenance", play.Show());
            // A second after the dialogue the socket is still closed, so under maintenance the
            // game has not connected.
            play.Wait(1f);
            Assert.False(MultiPlayerManager.instance.IsSocketAvailableAndOpen());
        }
    }

    [Fact]
    public void WithoutAgreeingToThePrivacyPolicyThereIsNoLogin()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            play.Until(() => play.Show().Contains("[panel] loginPanel"), "login panel");
            // With the privacy toggle off, the guest login is refused with a message and no guest
            // token is stored.
            play.Run("toggle privacyPolicyAgreementToggleButton off");
            play.Call("UIManager.GuestLogin");
            Assert.Equal("Please read and agree privacy policy.", Online.Message(play));
            Assert.False(PlayerPrefs.HasKey(MultiPlayerManager.PREFS_AUTH_GUESTTOKEN));
        }
    }

    [Fact]
    public void FacebookLoginBringsTheFriendsWhoPlayAndLogoutGoesBackToTheLoginPanel()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer ravi = new Peer(server))
        {
            // The peer logs in with a Facebook id before the game does, and the test then waits
            // for that id in the game's Facebook friend list.
            ravi.LoginWithFacebook("1000002", "Ravi");
            Online.LoginWithFacebook(play);
            play.Until(() => UserManager.instance.myFriends.myFbFriends.Any(f => f.fbId == "1000002"), "Ravi in the friend list");
            play.Call("MultiPlayerManager.RequestForLeaderBoardData");
            play.Until(() => play.Show().Contains("[panel] leaderBoardPanel"), "the leaderboard");
            // With that one friend logged in, three children are expected under the Facebook
            // friends list of the leaderboard.
            Assert.Equal(3, UIManager.instance.leaderBoardContentFbFriendListParentRef.transform.childCount);

            play.Call("UIManager.OpenPanel", "settingPanel");
            play.Run("press Panel_Setting/Button_FacebookLogOut");
            Assert.Contains("[panel] loginPanel", play.Show());
            // Logout stores MultiPlayerManager.LOGOUT as the login method.
            Assert.Equal(MultiPlayerManager.LOGOUT, PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH));
        }
    }

    [Fact]
    public void AFacebookUserStaysLoggedInAcrossRestartsUntilLogout()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer ravi = new Peer(server))
        {
            ravi.LoginWithFacebook("1000002", "Ravi");
            Online.LoginWithFacebook(play);
            // The first host run waits 4 seconds, opens the friends panel, prints the screen and
            // then logs out. Its output must show the Facebook user and the friend, so the stored
            // login was restored without the login panel.
            string again = StartTheHost(play.prefs, "wait 4\ncall UIManager.OpenPanel inviteFriendsPanelParent\nshow\ncall UIManager.CloseCurrentActivePanel\ncall UIManager.OpenPanel settingPanel\npress Panel_Setting/Button_FacebookLogOut\n");
            Assert.Contains("Text_UserName: Asha Player", again);
            Assert.Contains("Text_FriendName: Ravi", again);
            // The same prefs are passed again, and after the logout in the first run the host is
            // expected to start at the login panel.
            Assert.Contains("[panel] loginPanel", StartTheHost(play.prefs, "wait 4\nshow\n"));
        }
    }

    /// <summary>Starts the game in a process of its own, as a person does, with these commands typed in.</summary>
    static string StartTheHost(string prefs, string commands)
    {
        // Host.dll is started from the test assembly's folder with dotnet. Both streams are
        // redirected so commands can be fed in and the printed screen read back.
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = System.IO.Path.GetTempPath(),
        };
        // GAME_PREFS carries the test's prefs into the host, which is how the two runs share the
        // login state the test checks.
        start.Environment["GAME_PREFS"] = prefs;
        using (var host = System.Diagnostics.Process.Start(start))
        {
            host.StandardInput.Write(commands);
            // Closing input marks the end of the commands. Output is read to the end before
            // WaitForExit, so a full output pipe cannot block the host.
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void ASessionTakenOverElsewhereExpiresWithItsMessageThenTheLoginPanel()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer elsewhere = new Peer(server))
        {
            Online.LoginAsGuest(play);
            // The peer asks for user data with the game's own guest token, as a second device
            // would, and the game is then told its session has ended.
            elsewhere.Emit("get_userdata", new { auth_token = PlayerPrefs.GetString(MultiPlayerManager.PREFS_AUTH_GUESTTOKEN), app_version = "1.0", fcm_token = "", isfinding_previousroom = false });
            play.Until(() => Online.Message(play) == "You have logged in on another device.", "session expired message");
            play.Run("press messageDialoguePanel/Panel_PanelImage/Button_Ok");
            Assert.Contains("[panel] loginPanel", play.Show());
        }
    }

    [Fact]
    public void EditedNameAndAvatarAreSavedAndAnEmptyNameIsRefused()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            play.Call("EditProfileManager.OpenEditProfilePanel");
            // The typed name contains no letters, and SaveProfileData refuses it with a message.
            play.Run("type userNameInputField  ");
            play.Call("EditProfileManager.SaveProfileData");
            Assert.Equal("Please enter your name.", Online.Message(play));
            play.Call("UIManager.CloseCurrentActivePanel");

            play.Run("type userNameInputField Neo");
            // The avatar index goes in as the string "3" and is expected as the int 3 in
            // profileDpIndex once saved.
            play.Call("EditProfileManager.SelectProfileAvatar", "3");
            play.Call("EditProfileManager.SaveProfileData");
            play.Until(() => play.Show().Contains("Text_UserName: Neo"), "the new name in the profile bar");
            Assert.Equal(3, MultiPlayerManager.myData.profileDpIndex);
        }
    }
}
