using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public static class Match
{
    /// <summary>The game (peer 0) and a plain client (peer 1) in a started 2-player room of 1,000 coins.</summary>
    public static string Start(Play play, Peer other, int gameMode = 0)
    {
        JsonNode user = other.LoginAsGuest();
        Online.LoginAsGuest(play);
        play.Call("MainMenuCanvas.OnlinePlayButton");
        if (gameMode == 1) play.Call("MainMenuCanvas.ChooseOnlineGamePlayMode", "1");
        play.Call("MainMenuCanvas.PlayButton");
        play.Until(() => UIManager.instance.waitingForPlayerPanel.activeSelf, "the waiting panel");
        other.Emit("request_join", new { user_id = user["user_id"].GetValue<string>(), room_size = 2, room_coin = 1000, user_token_color = 1, game_mode = gameMode });
        play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "the game started with the first turn");
        other.roomId = MultiPlayerManager.ROOM_ID;
        return user["user_id"].GetValue<string>();
    }

    public static TokenHandler Token(int seat, int token)
    {
        return GamePlayManager.instance.allPlayers[seat].GetComponent<PlayerManager>().myTokens[token].GetComponent<TokenHandler>();
    }

    /// <summary>The local player rolls (and, with several choices, taps the token), then the move plays out.</summary>
    public static void Roll(Play play, int dice, int chooseToken = -1)
    {
        play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "the local player's turn");
        play.Dice(dice);
        play.Run("tap Player_1/DiceHandller");
        if (chooseToken >= 0)
        {
            play.Until(() => play.Show().Contains("(tap Player_1_Token" + chooseToken), "the choice of tokens");
            play.Run("tap Player_1_Token" + chooseToken + "/Token " + chooseToken + "_Sprite");
        }
        Settle(play, 2.5f);
    }

    /// <summary>Runs frames for that long on the engine clock, giving the network real time too.</summary>
    public static void Settle(Play play, float seconds)
    {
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
            Assert.Equal("0", MultiPlayerManager.myData.userCoin);
            Assert.Equal(2, MultiPlayerManager.instance.roomPlayers.Count);
            play.Call("UIManager.OpenPanel", "roomInfoPanel");
            Assert.Contains("Text_EntryAmount: Entry : 1,000", play.Show());
            Assert.Contains("Text_Rank1Coins: 1,800", play.Show());
        }
    }

    [Fact]
    public void TurnsPassInOrderASixRepeatsBothSeeTheSameDiceAndMovesAndALandingKills()
    {
        using (Server server = new Server())
        using (Play play = new Play(online: true))
        using (Peer other = new Peer(server))
        {
            Match.Start(play, other);
            Match.Roll(play, 1);
            Assert.Equal(1, other.Next("receive_dice", d => d["peer_id"].GetValue<int>() == 0)["dice_value"].GetValue<int>());
            foreach (int[] turn in new[] { new[] { 6, 0 }, new[] { 6, 6 }, new[] { 5, 11 } }) other.Play(1, turn[0], 0, turn[1]);
            Match.Roll(play, 1);
            foreach (int[] turn in new[] { new[] { 6, 17 }, new[] { 6, 23 }, new[] { 5, 28 } }) other.Play(1, turn[0], 0, turn[1]);
            Match.Roll(play, 1);
            other.Play(1, 2, 0, 30);
            play.Until(() => Match.Token(2, 0).currentPositionIndex == 30, "the other player's token on its square 30");

            Match.Roll(play, 6);
            Assert.Equal(0, Match.Token(0, 0).currentPositionIndex);
            Assert.Equal(0, other.Next("receive_token_move", d => d["peer_id"].GetValue<int>() == 0)["token_local_position"].GetValue<int>());
            Match.Roll(play, 4);
            Assert.Equal(4, Match.Token(0, 0).currentPositionIndex);
            Assert.Equal(-1, Match.Token(2, 0).currentPositionIndex);
            play.Until(() => play.Show().Contains("tap Player_1/DiceHandller"), "another turn after the kill");
        }
    }
}
