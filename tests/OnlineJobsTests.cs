/*
 * Checks the first online start: a guest login from the login panel brings the server's 1,000
 * coins and stores a guest token, and a restart logs in again without showing the login panel.
 */
using UnityEngine;
using Xunit;

public class OnlineStartTests
{
    [Fact]
    public void TheGameConnectsLogsInAsAGuestAndShowsTheServersCoins()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            play.Until(() => play.Show().Contains("[panel] loginPanel"), "login panel");
            play.Call("UIManager.GuestLogin");
            play.Until(() => play.Show().Contains("Text_UserCoin: 1,000"), "main menu with the server's coins");
            Assert.NotEqual("", PlayerPrefs.GetString(MultiPlayerManager.PREFS_AUTH_GUESTTOKEN));

            // The restart relies on the guest token stored above.
            play.Start();
            play.Until(() => play.Show().Contains("Text_UserCoin: 1,000"), "logged in again with the stored token");
            Assert.DoesNotContain("loginPanel", play.Show());
        }
    }
}
