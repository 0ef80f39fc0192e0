/*
 * Plays online matches against a local Server, with the game as peer 0 and Peer objects as
 * scripted opponents that emit socket events and read what the server relays. The static Match
 * helpers set up a started two-player room, reach seat tokens, roll for the local player and
 * advance the engine clock. The test classes chain these helpers to cover matchmaking, turn order,
 * dice rules, boosters, chat, gifts, time-outs, leaving, rejoining after a restart, quick mode,
 * network loss and restored rooms. Servers, games and peers are disposed through using blocks,
 * except where a server outage is staged.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shared steps for the match tests; they drive the game through Play and Peer calls and wait on
/// what the screen dump shows.
/// </summary>
public static class Match
{
    /// <summary>The game (peer 0) and a plain client (peer 1) in a started 2-player room of 1,000 coins.</summary>
    public static string Start(Play play, Peer other, int gameMode = 0, int stake = 1000, bool login = true)
    {
        // The peer logs in before the game, so its user id is ready for the join request below.
        JsonNode user = other.LoginAsGuest();
        // login is false when the game is already logged in, as for a second match in the same
        // session.
        if (login) Online.LoginAsGuest(play);
        play.Call("MainMenuCanvas.OnlinePlayButton");
        // Only mode 1 is chosen explicitly here.
        if (gameMode == 1) play.Call("MainMenuCanvas.ChooseOnlineGamePlayMode", "1");
        // The stake is written to the static field directly rather than through a menu call.
        MainMenuCanvas.selectedRoomAmount = stake;
        play.Call("MainMenuCanvas.PlayButton");
        // The game has to be in its waiting room before the peer sends request_join with the same
        // room size, stake and mode, so that both land in one room.
        play.Until(() => UIManager.instance.waitingForPlayerPanel.activeSelf, "the waiting panel");
        other.Emit("request_join", new { user_id = user["user_id"].GetValue<string>(), room_size = 2, room_coin = stake, user_token_color = 1, game_mode = gameMode });
        // The dice prompt on Player_1 is the sign that the local player holds the first turn.
        play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "the game started with the first turn");
        // The peer copies the room id the game received, so its later emits name the same room.
        other.roomId = MultiPlayerManager.ROOM_ID;
        // The peer's user id is returned for tests that later send request_leave_game on its
        // behalf.
        return user["user_id"].GetValue<string>();
    }

    public static TokenHandler Token(int seat, int token)
    {
        // Seat indexes are those of GamePlayManager.allPlayers: in these two-player matches the
        // game sits at seat 0 and the peer at seat 2. A currentPositionIndex of -1 is the value
        // for a token not yet out or just killed.
        return GamePlayManager.instance.allPlayers[seat].GetComponent<PlayerManager>().myTokens[token].GetComponent<TokenHandler>();
    }

    /// <summary>The local player rolls (and, with several choices, taps the token), then the move plays out.</summary>
    public static void Roll(Play play, int dice, int chooseToken = -1)
    {
        // Rolling only once the prompt shows lets Roll follow the opponent's turns directly.
        play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "the local player's turn");
        // Dice sets up the value of the coming roll; the booster tests show a booster face can
        // replace it.
        play.Dice(dice);
        play.Run("tap Player_1/DiceHandller");
        if (chooseToken >= 0)
        {
            // With more than one movable token the game offers taps on them; the "(tap" prefix
            // matches that offer in the screen dump.
            play.Until(() => play.Show().Contains("(tap Player_1_Token" + chooseToken), "the choice of tokens");
            play.Run("tap Player_1_Token" + chooseToken + "/Token " + chooseToken + "_Sprite");
        }
        // The 2.5 engine seconds are given to the move and the server's answer before the next
        // step.
        Settle(play, 2.5f);
    }

    /// <summary>Runs frames for that long on the engine clock, giving the network real time too.</summary>
    public static void Settle(Play play, float seconds)
    {
        // The loop runs on Engine.time, not the wall clock: with 0.02 s steps, 2.5 s is 125
        // frames, and the 4 ms sleep per frame gives socket traffic about half a second of real
        // time.
        float end = Engine.time + seconds;
        while (Engine.time < end) { Engine.Step(0.02f); System.Threading.Thread.Sleep(4); }
    }
}

public class OnlineMatchTests
{
    [Fact]
    public void RandomMatchmakingSeatsBothPlayersAndStartsTheGameWithTheStakeTaken()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            // A new guest holds 1,000 coins, so the 1,000 stake leaves "0" once the room starts.
            Assert.Equal("0", MultiPlayerManager.myData.userCoin);
            Assert.Equal(2, MultiPlayerManager.instance.roomPlayers.Count);
            // The room info shows the entry and a first prize of 1,800, below the 2,000 pot of two
            // 1,000 stakes.
            play.Call("UIManager.OpenPanel", "roomInfoPanel");
            Assert.Contains("Text_EntryAmount: Entry : 1,000", play.Show());
            Assert.Contains("Text_Rank1Coins: 1,800", play.Show());
        }
    }

    [Fact]
    public void TurnsPassInOrderASixRepeatsBothSeeTheSameMovesASafeSquareProtectsAndALandingKills()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            // A 1 with all tokens home moves nothing and passes the turn; the peer still receives
            // the value under peer_id 0.
            Match.Roll(play, 1);
            Assert.Equal(1, other.Next("receive_dice", d => d["peer_id"].GetValue<int>() == 0)["dice_value"].GetValue<int>());
            // Each pair is a dice value and the square token 0 of peer 1 should reach: a six
            // brings it out at 0, a six moves it to 6, then 6 + 5 = 11 ends the peer's run.
            foreach (int[] turn in new[] { new[] { 6, 0 }, new[] { 6, 6 }, new[] { 5, 11 } }) other.Play(1, turn[0], 0, turn[1]);

            // This player's first six brings token 0 out at index 0 and grants another roll.
            Match.Roll(play, 6);
            Assert.Equal(0, Match.Token(0, 0).currentPositionIndex);
            Assert.Equal(0, other.Next("receive_token_move", d => d["peer_id"].GetValue<int>() == 0)["token_local_position"].GetValue<int>());
            // The second six brings out token 1 as well, so the 1 that follows moves token 0 from
            // 0 to 1 and passes the turn.
            Match.Roll(play, 6, chooseToken: 1);
            Match.Roll(play, 1);
            Assert.Equal(1, Match.Token(0, 0).currentPositionIndex);
            // The peer goes 11 + 6 = 17, 17 + 6 = 23, 23 + 3 = 26; its square 26 is index 0 of
            // seat 0, so its local squares run 26 ahead of this player's.
            foreach (int[] turn in new[] { new[] { 6, 17 }, new[] { 6, 23 }, new[] { 3, 26 } }) other.Play(1, turn[0], 0, turn[1]);
            play.Until(() => Match.Token(2, 0).currentPositionIndex == 26, "the other player's token on this player's start square");
            // Token 1 still at index 0 after the peer lands there shows the start square protects
            // it.
            Match.Settle(play, 1f);
            Assert.Equal(0, Match.Token(0, 1).currentPositionIndex);

            // A 1 moves token 0 from 1 to 2, then the peer's 4 takes its token from 26 to 30.
            Match.Roll(play, 1, chooseToken: 0);
            other.Play(1, 4, 0, 30);
            play.Until(() => Match.Token(2, 0).currentPositionIndex == 30, "the other player's token on its square 30");
            // A 2 moves token 0 to 4, which is the peer's 30 by the offset of 26, so the peer's
            // token is killed back to -1 and this player rolls again.
            Match.Roll(play, 2, chooseToken: 0);
            Assert.Equal(4, Match.Token(0, 0).currentPositionIndex);
            Assert.Equal(-1, Match.Token(2, 0).currentPositionIndex);
            play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "another turn after the kill");
        }
    }

    [Fact]
    public void TheDiceGivesASixAfterRollsWithoutOneWhileAllTokensAreHomeAndNoThirdSixInARow()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            // The count of rolls without a six starts again when the other seat's dice first shows.
            for (int turn = 0; turn < 5; turn++)
            {
                Match.Roll(play, 2);
                other.Play(1, 1);
            }
            // After five rolls of 2 on each side while all tokens are home, the queued 1 comes out
            // as a six and brings token 0 out.
            Match.Roll(play, 1);
            Assert.Equal(6, DiceHandler.diceValue);
            Assert.Equal(0, Match.Token(0, 0).currentPositionIndex);

            // Clearing drops any values still queued before the second six is set up.
            UnityEngine.Random.queued.Clear();
            Match.Roll(play, 6, chooseToken: 0);
            play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "a third roll");
            // The third roll after two sixes is left to the generator seeded with 10; the asserted
            // 5 shows no third six in a row.
            UnityEngine.Random.InitState(10);
            play.Run("tap Player_1/DiceHandller");
            Assert.Equal(5, DiceHandler.diceValue);
        }
    }
}

public class OnlineMatchPlayTests
{
    [Fact]
    public void AStakeAboveOnesCoinsIsRefusedWithTheShop()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            play.Call("MainMenuCanvas.OnlinePlayButton");
            // Only the local coin value drops, to 10; pressing play then opens the shop panel
            // instead of the waiting room.
            MultiPlayerManager.myData.userCoin = "10";
            play.Call("MainMenuCanvas.PlayButton");
            Assert.Contains("[panel] getMoreCoinsOrDiamondsPanel", play.Show());
            Assert.False(UIManager.instance.waitingForPlayerPanel.activeSelf);
        }
    }

    [Fact]
    public void ABoosterDiceCostsDiamondsRollsOneOfItsFacesAndIsOfferedAgainInTheNextMatch()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        using (Peer next = new Peer(server))
        {
            // Chat is switched off before the first match; the last assert shows the setting still
            // disables the chat button in the second match.
            play.Run("toggle Panel_Setting/Toggle_ChatOnOff off");
            Match.Start(play, other, stake: 100);
            play.Call("BoostDiceManager.OpenPowerUpDicePanel");
            play.Call("BoostDiceManager.SelectPowerUpDiceArrayFromPanel", "1");
            play.Dice(2);
            play.Run("tap Player_1/DiceHandller");
            // The boosted roll is charged in diamonds, two of them, which leaves 18.
            play.Until(() => MultiPlayerManager.myData.userDiamonds == "18", "two diamonds charged");
            // The booster's 6 replaces the queued 2, both on screen and in what the peer receives.
            Assert.Equal(6, DiceHandler.diceValue);
            Assert.Equal(6, other.Next("receive_dice", d => d["peer_id"].GetValue<int>() == 0)["dice_value"].GetValue<int>());
            // These are the second and third booster uses; after the third the booster button
            // stays disabled for the rest of this match.
            for (int boost = 2; boost <= 3; boost++)
            {
                play.Call("BoostDiceManager.OpenPowerUpDicePanel");
                play.Call("BoostDiceManager.SelectPowerUpDiceArrayFromPanel", "1");
                Match.Roll(play, 0);
                other.Play(1, 1);
            }
            Assert.False(BoostDiceManager.instance.powerUpDiceButton.interactable);

            // Escape opens the leave confirmation, which is answered yes after a short wait.
            play.Run("key escape");
            play.Wait(0.1f);
            play.Call("UIManager.UserConfirmation", "true");
            // The same logged-in game joins a second room with a new peer, where the booster is
            // offered again.
            Match.Start(play, next, stake: 100, login: false);
            play.Wait(1f);
            Assert.True(BoostDiceManager.instance.powerUpDiceButton.interactable);
            Assert.False(GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myProfileParent.transform.Find("Button_Chat").GetComponent<Button>().interactable);
        }
    }

    [Fact]
    public void ChatAndEmojiReachTheOtherPlayerButNotWithChatOffOrFromABlockedPlayer()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            play.Call("ChatManager.SendChatMessage", "Well played!");
            // Chat text travels escaped in the payload, so it is unescaped before comparing.
            Assert.Equal("Well played!", System.Uri.UnescapeDataString(other.Next("receive_chat")["chat_message"].GetValue<string>()));
            // Typing nothing leaves the input empty; sending it must not produce an empty
            // receive_chat, which is checked after the emoji.
            play.Run("type chatPanelParent/PanelGameplayChat/InputField ");
            play.Call("ChatManager.SendChatMessageFromTheChatPanel", "chatPanelParent/PanelGameplayChat/InputField");
            play.Call("ChatManager.SendChatEmoji", "3");
            Assert.Equal(3, other.Next("receive_emoji")["emoji_id"].GetValue<int>());
            Assert.DoesNotContain(other.received, e => e.name == "receive_chat" && e.data["chat_message"].GetValue<string>() == "");

            // Seat 2 is the peer's seat; its message text shows what the game displays from
            // incoming chat.
            Text otherMessage = GamePlayManager.instance.GetPlayer(2).GetComponent<PlayerManager>().myProfileParent.transform.Find("Panel_MessageShown_Single_Fix/Text_Message").GetComponent<Text>();
            other.Emit("send_chat", new { room_id = other.roomId, peer_id = 1, chat_message = "Hello" });
            play.Until(() => otherMessage.text == "Hello", "the other player's message on their seat");

            // With chat off, the incoming "Hurry" is not displayed.
            play.Run("toggle Panel_Setting/Toggle_ChatOnOff off");
            other.Emit("send_chat", new { room_id = other.roomId, peer_id = 1, chat_message = "Hurry" });
            Match.Settle(play, 1f);
            Assert.Equal("Hello", otherMessage.text);

            play.Run("toggle Panel_Setting/Toggle_ChatOnOff on");
            // Chat is on again but player 2 is blocked, so "Blocked" is not displayed either.
            play.Call("UIManager.BlockUnblockPerticularUser", "2", "true");
            other.Emit("send_chat", new { room_id = other.roomId, peer_id = 1, chat_message = "Blocked" });
            Match.Settle(play, 1f);
            Assert.Equal("Hello", otherMessage.text);
        }
    }

    [Fact]
    public void AGiftCostsTheSenderCoinsAndFliesToTheOtherPlayer()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other, stake: 100);
            // Player 2 is the peer's seat; its profile panel opens and is closed before the gift
            // panel.
            play.Call("UIManager.ShowPlayerProfileDataOnPanel", "2");
            Assert.Contains("[panel] playerProfileInfoPanel", play.Show());
            play.Call("UIManager.CloseCurrentActivePanel");
            play.Call("GiftManager.OpenGiftPanel", "2");
            // Gift 4 goes to the peer, peer id 1; from 900 after the 100 stake, the sender's coins
            // fall to 890, so this gift costs 10.
            play.Call("GiftManager.SendGift", "4");
            JsonNodeCheck(other.Next("receive_gift"));
            play.Until(() => MultiPlayerManager.instance.roomPlayers[0].userCoin == "890", "the gift's price taken");
            play.Until(() => GameObject.Find("Gift_0_4") != null, "the gift flying to the other player");
        }
    }

    /// <summary>
    /// Checks that receive_gift names the peer as receiver and carries gift index 4.
    /// </summary>
    static void JsonNodeCheck(System.Text.Json.Nodes.JsonNode gift)
    {
        Assert.Equal(1, gift["receiver_peer_id"].GetValue<int>());
        Assert.Equal(4, gift["content_gift_index"].GetValue<int>());
    }

    [Fact]
    public void WhenTheTurnTimeRunsOutTheServerMovesForThePlayerUntilTheResumeButtonGivesTheTurnBack()
    {
        // A two-second turn limit makes the time-out happen within the waits below.
        using (Server server = new Server(turnSeconds: 2))
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            // The resume button is hidden at the start and shows once the server has played the
            // missed turn.
            Assert.False(GamePlayManager.instance.autoMoveButton.gameObject.activeSelf);
            play.Until(() => GamePlayManager.instance.autoMoveButton.gameObject.activeSelf, "the resume button after the time-out");
            Assert.Equal(GamePlayManager.PlayerStatus.AUTO_PLAYING, GamePlayManager.instance.myCurrentStatus);
            // The dice the server rolled for this player reach the peer flagged is_auto_send.
            Assert.True(other.Next("receive_dice", d => d["peer_id"].GetValue<int>() == 0)["is_auto_send"].GetValue<bool>());

            other.Play(1, 1);
            // The resume button is pressed only once the turn is back with peer 0.
            other.Next("current_turn", d => d["current_turn_peer_id"].GetValue<int>() == 0);
            play.Run("press autoMoveButton");
            play.Until(() => GamePlayManager.instance.myCurrentStatus == GamePlayManager.PlayerStatus.PLAYING, "manual play again");
            Assert.False(GamePlayManager.instance.autoMoveButton.gameObject.activeSelf);
            Match.Roll(play, 3);
            // The manual roll reaches the peer without the auto flag.
            other.Next("receive_dice", d => d["peer_id"].GetValue<int>() == 0 && !d["is_auto_send"].GetValue<bool>());
        }
    }
}

public class OnlineMatchEndTests
{
    [Fact]
    public void WhenTheOtherPlayerLeavesTheyAreShownLeftAndTheLastPlayerWinsTheStakes()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            string otherId = Match.Start(play, other, stake: 100);
            // The peer leaves with the user id returned by Match.Start and its peer id 1.
            other.Emit("request_leave_game", new { room_id = other.roomId, user_id = otherId, peer_id = 1 });
            play.Until(() => GamePlayManager.instance.GetPlayer(2).GetComponent<PlayerManager>().playerStatus == GamePlayManager.PlayerStatus.LEFT, "the other player shown as left");
            // The leaver's tokens are hidden along with their parent object.
            Assert.False(Match.Token(2, 0).transform.parent.gameObject.activeSelf);
            play.Until(() => play.Show().Contains("[panel] gameOverPanelParent"), "the game result");
            // With a stake of 100 the winner gets 180 of the 200 pot.
            Assert.Contains("Text_CoinAmount: 180", play.Show());
            Assert.True(MultiPlayerManager.isUserIsWinAtFirstRank);
        }
    }

    [Fact]
    public void AFourPlayerResultPaysTheFirstPrizeOfTheSettingsAndRanksLeaversLastWithNothing()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer a = new Peer(server))
        using (Peer b = new Peer(server))
        using (Peer c = new Peer(server))
        {
            Peer[] others = { a, b, c };
            // The three peers log in first, and their user ids go into the join requests.
            string[] ids = others.Select(p => p.LoginAsGuest()["user_id"].GetValue<string>()).ToArray();
            Online.LoginAsGuest(play);
            play.Call("MainMenuCanvas.OnlinePlayButton");
            // Four seats at 1,000 each, so the first prize shown is 3,600 of the 4,000 pot.
            play.Call("MainMenuCanvas.ChoosePlayerSize", "4");
            MainMenuCanvas.selectedRoomAmount = 1000;
            play.Call("MainMenuCanvas.PlayButton");
            play.Until(() => UIManager.instance.waitingForPlayerPanel.activeSelf, "the waiting panel");
            foreach (Peer p in others)
            {
                p.Emit("request_join", new { user_id = ids[System.Array.IndexOf(others, p)], room_size = 4, room_coin = 1000, user_token_color = 1, game_mode = 0 });
                // Each peer reads its room id from its own matchmaking answer, since Match.Start
                // joins only two-player rooms.
                p.roomId = p.Get("response_match_making")["current_room_data"]["_id"].GetValue<string>();
            }
            play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "the game started");
            play.Call("UIManager.OpenPanel", "roomInfoPanel");
            Assert.Contains("Text_Rank1Coins: 3,600", play.Show());
            play.Call("UIManager.CloseCurrentActivePanel");

            // Peer a is peer 1, and GetPlayerId maps that peer id to its seat.
            a.Emit("request_leave_game", new { room_id = a.roomId, user_id = ids[0], peer_id = 1 });
            play.Until(() => GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(1)).GetComponent<PlayerManager>().playerStatus == GamePlayManager.PlayerStatus.LEFT, "the first leaver shown left");
            // The turn messages a has seen so far are counted, to check it gets no more after
            // leaving.
            int turnsSeenByTheLeaver = a.received.Count(e => e.name == "current_turn");
            Match.Roll(play, 1);
            // The turn after this player's 1 goes to peer 2, skipping the leaver.
            b.Next("current_turn", d => d["current_turn_peer_id"].GetValue<int>() == 2);
            b.Emit("request_leave_game", new { room_id = b.roomId, user_id = ids[1], peer_id = 2 });
            c.Emit("request_leave_game", new { room_id = c.roomId, user_id = ids[2], peer_id = 3 });
            play.Until(() => play.Show().Contains("[panel] gameOverPanelParent"), "the game result");
            // The result lists 3,600 for the winner and 0 for each of the three leavers, in that
            // order.
            Assert.Equal(new[] { "3,600", "0", "0", "0" }, play.Show().Split('\n').Where(l => l.Contains("Text_CoinAmount: ")).Select(l => l.Split(": ")[1].Trim()));
            Assert.Equal(turnsSeenByTheLeaver, a.received.Count(e => e.name == "current_turn"));
            // The first leaver receives neither later turns nor the result.
            Assert.DoesNotContain(a.received, e => e.name == "game_result");
        }
    }

    [Fact]
    public void LeavingAfterTheConfirmationReturnsToTheMenuAndTheOtherPlayerSeesIt()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            play.Run("key escape");
            play.Wait(0.1f);
            Assert.Contains("Are you sure you want to leave room?", play.Show());
            play.Call("UIManager.UserConfirmation", "true");
            Assert.Contains("[screen] mainMenuCanvasParent", play.Show());
            // Leaving shows an interstitial ad, as the log line records.
            Assert.Contains("[ads] interstitial shown and closed", play.Log);
            // The peer sees peer 0 leave and then gets the result, as the last player left in the
            // room.
            Assert.Equal(0, other.Next("response_leave_game")["peer_id"].GetValue<int>());
            other.Next("game_result");
            // A second later no late server answer has opened a panel or thrown.
            Match.Settle(play, 1f);
            Assert.Contains("[no panel open]", play.Show());
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void AnUnfinishedMatchIsRejoinedAfterARestartWithTheTokensWhereTheyWere()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            play.Call("BoostDiceManager.OpenPowerUpDicePanel");
            // A booster is used so that the queued 2 becomes a six that brings token 0 out.
            play.Call("BoostDiceManager.SelectPowerUpDiceArrayFromPanel", "1");
            Match.Roll(play, 2);
            play.Until(() => Match.Token(0, 0).currentPositionIndex == 0, "a token out with the booster's six");

            // Start restarts the game while the match goes on at the server.
            play.Start();
            // The rebuild counts as done once the gameplay screen, its mapping array and all four
            // local tokens exist.
            play.Until(() => UIManager.instance.gamePlayParent.activeSelf && GamePlayManager.instance.mappingArray != null
                && GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>().myTokens.Count == 4, "the match rebuilt");
            play.Until(() => Match.Token(0, 0).currentPositionIndex == 0, "the token where it was");
            Assert.Equal(-1, Match.Token(0, 1).currentPositionIndex);
            // One booster use in the match leaves 2, and the restart keeps that count.
            Assert.Equal(2, BoostDiceManager.remainPowerUpDicesCounter);
        }
    }

    [Fact]
    public void InQuickModeATokenGoesRoundAgainUntilAKillThenEntersTheHomePathAndOneTokenHomeWins()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other, gameMode: 1);
            PlayerManager me = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>();
            // The path block image is shown while no kill has been made.
            Assert.True(me.myPathBlockImage.activeSelf);
            Match.Roll(play, 6);
            // A 6 brings token 0 out, and eight more sixes take it to 6, 12 and on up to 48.
            for (int square = 6; square <= 48; square += 6) Match.Roll(play, 6, chooseToken: 0);
            Match.Roll(play, 5);
            // 48 + 5 = 53 wraps to 1: without a kill the token goes round the 52 squares again.
            Assert.Equal(1, Match.Token(0, 0).currentPositionIndex);

            // The peer's token ends on its square 31, which is this player's 5 by the offset of
            // 26.
            foreach (int[] turn in new[] { new[] { 6, 0 }, new[] { 6, 6 }, new[] { 6, 12 }, new[] { 6, 18 }, new[] { 6, 24 }, new[] { 6, 30 }, new[] { 1, 31 } })
                other.Play(1, turn[0], 0, turn[1]);
            // A 4 takes token 0 from 1 to 5 and kills the peer's token, which lifts the block.
            Match.Roll(play, 4);
            Assert.Equal(-1, Match.Token(2, 0).currentPositionIndex);
            Assert.False(me.myPathBlockImage.activeSelf);
            // After the kill's extra roll, sixes move the token 5, 11 and on up to 47, then 47 + 5
            // = 52 enters the home path instead of wrapping.
            for (int square = 11; square <= 47; square += 6) Match.Roll(play, 6, chooseToken: 0);
            Match.Roll(play, 5);
            Assert.Equal(52, Match.Token(0, 0).currentPositionIndex);

            other.Play(1, 1);
            // After the peer's 1 passes the turn, a 4 from 52 brings the token home and ends the
            // quick match with the 1,800 prize.
            Match.Roll(play, 4);
            play.Until(() => play.Show().Contains("[panel] gameOverPanelParent"), "the quick-mode win");
            Assert.Contains("Text_CoinAmount: 1,800", play.Show());
        }
    }
}

public class OnlineNetworkTests
{
    [Fact]
    public void WhenTheNetworkDropsInAMatchTheReconnectingPanelShowsUntilTheSessionIsRestored()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            // With the network off, the reconnecting panel shows before the socket reports closed.
            play.Run("network off");
            play.Until(() => play.Show().Contains("Text_Message: Reconnecting.."), "the reconnecting panel");
            play.Until(() => !MultiPlayerManager.instance.IsSocketAvailableAndOpen(), "the connection dropped");

            play.Run("network on");
            play.Until(() => MultiPlayerManager.instance.IsSocketAvailableAndOpen() && !UIManager.instance.progressPanel.activeSelf, "the session restored");
            // Either seat may hold the turn after reconnecting, so both prompts are accepted.
            play.Until(() => play.Show().Contains("tap Player_1/DiceHandller") || play.Show().Contains("Player_3 dice"), "the match going on");
        }
    }

    [Fact]
    public void AUserWhoEnteredOfflineIsLoggedInAsAGuestWhenTheNetworkComesBack()
    {
        using (Server server = new Server())
        using (Play play = new Play())
        {
            // Without online: true the game starts offline with 100 coins.
            Assert.Contains("Text_UserCoin: 100", play.Show());
            // Turning the network on leads to a guest login that brings the server's 1,000.
            play.Run("network on");
            play.Until(() => play.Show().Contains("Text_UserCoin: 1,000"), "logged in as a guest of the server");
        }
    }

    [Fact]
    public void AfterAServerOutageTheGameConnectsAgainAndGoesOnWithWhatTheNewServerAnswers()
    {
        // The server is not in a using block because it is disposed in the middle of the test.
        Server server = new Server();
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            server.Dispose();
            play.Until(() => !MultiPlayerManager.instance.IsSocketAvailableAndOpen(), "the connection lost");
            System.Diagnostics.Stopwatch outage = System.Diagnostics.Stopwatch.StartNew();
            // The outage lasts over nine seconds of wall time before a new server takes the same
            // port.
            play.Until(() => outage.Elapsed.TotalSeconds > 9, "nine seconds of outage");
            // The new server refuses the stored login, so the game shows the session-expired
            // message.
            using (new Server(port: server.port))
                play.Until(() => Online.Message(play) == "Your session has expired. Please log in again.", "the stored login refused by the new server");
        }
    }
}

public class OnlinePreviousRoomTests
{
    [Fact]
    public void AfterARestartWhileWaitingForPlayersTheWaitingRoomComesBack()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            play.Call("MainMenuCanvas.OnlinePlayButton");
            MainMenuCanvas.selectedRoomAmount = 100;
            play.Call("MainMenuCanvas.PlayButton");
            play.Until(() => UIManager.instance.waitingForPlayerPanel.activeSelf, "the waiting panel");
            // The room id is kept to check that the restart restores the same room rather than a
            // new one.
            string room = MultiPlayerManager.ROOM_ID;

            play.Start();
            play.Until(() => UIManager.instance.waitingForPlayerPanel.activeSelf && MultiPlayerManager.ROOM_ID == room, "the waiting room again");
        }
    }

    [Fact]
    public void AfterARestartInAFriendsLobbyTheLobbyComesBackWithItsCode()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        {
            Online.LoginAsGuest(play);
            play.Call("MainMenuCanvas.PlayWithFriendsButton");
            play.Call("MainMenuCanvas.CreateTableForPlayWithFriends");
            Text code = UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_RoomCode").GetComponent<Text>();
            // A five-character code shows once the table is created.
            play.Until(() => code.text.Length == 5, "the room code");
            string roomCode = code.text;

            play.Start();
            // The code text is looked up again after the restart rather than through the reference
            // taken before it.
            code = UIManager.instance.createdTableRoomCodePanel.transform.Find("Panel_TableCode/Text_RoomCode").GetComponent<Text>();
            play.Until(() => UIManager.instance.gamePlayParent.activeSelf && code.text == roomCode, "the lobby with its code again");
        }
    }
}
