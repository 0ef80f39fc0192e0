/*
 * Runs the reward and shop flows against a local Server: daily bonus, referral codes, rewarded
 * video, Facebook share, store purchases and the leaderboard, plus a check of the device links
 * that needs no server. Each test logs the game in, triggers a flow through Play.Call or Play.Run,
 * and checks the coins the server answers with, the messages shown and the device or ad lines in
 * the log.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineRewardsTests
{
    [Fact]
    public void TheDailyBonusIsClaimedOnceWithAReminderForTomorrow()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            Assert.Contains("[screen] dailyBonusButtonOnMainMenu", play.Show());
            play.Call("UIManager.OpenPanel", "dailyBonusPanelParent");
            play.Call("MainMenuCanvas.ClaimDailyBonus");
            // Claiming schedules a reminder 86,400 s ahead, which is 24 hours.
            Assert.Contains("[device] notification 1 in 86400 s", play.Log);
            play.Until(() => play.Show().Contains("Text_ClaimCoinAmount: 100"), "the opened chest");
            Assert.DoesNotContain("[screen] dailyBonusButtonOnMainMenu", play.Show());
            play.Call("MainMenuCanvas.CollectDailyBonus");
            // Three seconds after collecting, 1,000 + 100 = 1,100 coins show.
            play.Wait(3f);
            Assert.Contains("Text_UserCoin: 1,100", play.Show());
        }
    }

    [Fact]
    public void AReferralCodeMustBeAnotherPlayersAndAFriendsCodePays()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer friend = new Peer(server))
        {
            string friendsCode = friend.LoginAsGuest()["referral_code"].GetValue<string>();
            Online.LoginAsGuest(play);

            play.Call("UIManager.OpenPanel", "submitReferralCodePanelParent");
            // The empty field and then the player's own code are refused with messages, and the
            // referral panel stays on top of the stack.
            play.Call("MainMenuCanvas.SubmitReferralCode");
            Assert.Equal("Please enter referral code..", Online.Message(play));
            play.Run("press Panel_PanelImage/Button_Ok");
            play.Run("type Panel_JoinUsingReferralCode/InputField_EnterReferralCode " + MainMenuCanvas.ownReferralCode);
            play.Call("MainMenuCanvas.SubmitReferralCode");
            Assert.Equal("Please don't enter your own referral code..", Online.Message(play));
            play.Run("press Panel_PanelImage/Button_Ok");
            Assert.Equal(UIManager.instance.submitReferralCodePanelParent, StackManager.instance.Peek());

            // A friend's code pays 50, so 1,000 becomes 1050.
            play.Run("type Panel_JoinUsingReferralCode/InputField_EnterReferralCode " + friendsCode);
            play.Call("MainMenuCanvas.SubmitReferralCode");
            play.Until(() => play.Show().Contains("[panel] referralBonusPanelParent"), "referral bonus");
            Assert.Equal("1050", MultiPlayerManager.myData.userCoin);

            // The friend then submits this player's code, which rewards the owner with 100 coins.
            friend.Emit("request_referral", new { user_id = friend.Get("user_data")["data"]["user_id"].GetValue<string>(), referral_code = MainMenuCanvas.ownReferralCode });
            play.Until(() => play.Show().Contains("[panel] rewardsCollectionPanelParent"), "the owner's reward");
            Assert.Contains("Text_CoinOrDiamondAmount: 100", play.Show());
        }
    }

    [Fact]
    public void WatchingAVideoToTheEndPaysItsCoins()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            // The ad log shows the video watched to the end, and the reward lifts 1,000 to 1050.
            play.Call("AdmobManager.ShowRewardVideo");
            Assert.Contains("[ads] rewarded video watched to the end", play.Log);
            play.Until(() => play.Show().Contains("[panel] rewardsCollectionPanelParent"), "the rewards panel");
            Assert.Equal("1050", MultiPlayerManager.myData.userCoin);
        }
    }

    [Fact]
    public void AShareOnFacebookIsRewardedByTheServer()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            // Facebook login comes before the share, which pays the 100 the panel announces: 1,000
            // becomes 1100.
            Online.LoginWithFacebook(play);
            play.Call("UIManager.OpenPanel", "facebookShareLinkAndEarnPanel");
            Assert.Contains("Share the game on Facebook and earn 100 coins.", play.Show());
            play.Call("ShareTextOrScreenShotManager.ShareOnFacebook");
            Assert.Contains("[facebook] link shared: " + FirebaseManager.playLink, play.Log);
            play.Until(() => play.Show().Contains("[panel] rewardsCollectionPanelParent"), "the rewards panel");
            Assert.Equal("1100", MultiPlayerManager.myData.userCoin);
        }
    }

    [Fact]
    public void TheShopListsTheServersProductsAndAPurchaseIsAnsweredUnpaidOrRefusedByTheServer()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            // The list parent holds three children once the server's two coin packs are listed.
            play.Until(() => UIManager.instance.getMoreCoinsContentPanelListParentRef.transform.childCount == 3, "two coin packs");
            play.Call("UIManager.OpenPanel", "getMoreCoinsOrDiamondsPanel");
            Assert.Contains("Text_NoOfCoins: 1,000 Coins", play.Show());
            play.Call("UIManager.DoToggleListInGetMoreCoinsOrDiamondsPanel", "1");
            Assert.Contains("Text_NoOfDiamonds: 50 Diamonds", play.Show());
            Assert.DoesNotContain("Text_NoOfCoins: 1,000 Coins", play.Show());
            play.Call("UIManager.DoToggleListInGetMoreCoinsOrDiamondsPanel", "0");
            // The first purchase is declined by the store itself.
            play.Run("press 1,000_0.99/Button_NoOfRupees");
            play.Until(() => Online.Message(play) == "Purchase failed: PaymentDeclined", "the store's refusal");
            play.Call("UIManager.CloseCurrentActivePanel");

            // The next purchase is paid, so its receipt reaches the server, which refuses it;
            // coins stay at 1000 and no receipt is kept.
            UnityEngine.Purchasing.UnityPurchasing.PayNextPurchaseForTest();
            play.Run("press 1,000_0.99/Button_NoOfRupees");
            play.Until(() => Online.Message(play) == "The purchase receipt could not be validated.", "the server's refusal");
            Assert.Equal("1000", MultiPlayerManager.myData.userCoin);
            Assert.Equal("", PlayerPrefs.GetString(InAppManager.PREFS_LASTPURCHASERECIPT));
        }
    }

    [Fact]
    public void TheLeaderboardRanksThePlayers()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            JsonNode rich = other.LoginAsGuest();
            // The peer earns 500 from a video reward before this player logs in, so it leads with
            // 1,500.
            other.Emit("request_video_rewards", new { user_id = rich["user_id"].GetValue<string>(), coin_value = 500 });
            other.Get("response_video_rewards");
            Online.LoginAsGuest(play);
            play.Call("MultiPlayerManager.RequestForLeaderBoardData");
            play.Until(() => play.Show().Contains("[panel] leaderBoardPanel"), "the leaderboard");
            // Only name and coin lines after the panel header are compared, in order from the top.
            play.Call("MainMenuCanvas.DoToggleListInLeaderBoardPanel", "1");
            string[] rows = play.Show().Split("[panel] leaderBoardPanel")[1].Split('\n').Where(l => l.StartsWith("  Text_UserName: ") || l.StartsWith("  Text_CoinAmount: ")).ToArray();
            Assert.Equal(new[] { "  Text_UserName: " + rich["user_name"].GetValue<string>(), "  Text_CoinAmount: 1,500", "  Text_UserName: " + MultiPlayerManager.myData.userName, "  Text_CoinAmount: 1,000" }, rows);
        }
    }

    [Fact]
    public void SupportPrivacyAndSocialLinksOpenOnTheDevice()
    {
        using (Play play = new Play())
        {
            play.Call("UserManager.SendSupportEmail");
            play.Call("UserManager.PrivacyPolicyButton");
            play.Call("UserManager.InstagramFollowUsButton");
            play.Call("UserManager.FBLikeButton");
            // Four calls open four URLs, one of them a mailto to the support address.
            Assert.Contains(Application.openedUrls, u => u.StartsWith("mailto:" + MultiPlayerManager.supportEmailId));
            Assert.Equal(4, Application.openedUrls.Count);
        }
    }
}
