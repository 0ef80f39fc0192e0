/*
 * Drives the offline game through a Play session and checks what it shows and stores: the guest
 * profile, turns against the computer, captures, safe squares, winning, local play, settings, the
 * escape key, the tutorial, the rate-us dialogue and the reward animation. Most turn tests queue
 * dice values with Play.Dice, tap a seat's dice and wait game time with Play.Wait. They then read
 * state from the managers' singletons or from the text of Play.Show.
 * OfflineBoardManager.SetTokenAtThePosition places tokens directly, so a board position can be set
 * up without playing up to it. Seats are counted from 0 while screen names count from 1, so seat 0
 * taps Player_1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OfflineJobsTests
{
    /// <summary>
    /// Reaches a token's handler through the manager's seat list and that player's token list, both
    /// zero-based. The capture tests read its currentPositionIndex as -1 for a token back at home.
    /// </summary>
    internal static OfflineTokenHandler Token(int seat, int token)
    {
        return OfflineGamePlayManager.instance.allPlayers[seat].GetComponent<OfflinePlayerManager>().myTokens[token].GetComponent<OfflineTokenHandler>();
    }

    /// <summary>
    /// Chooses the mode against the computer and then starts the match. The half-second wait gives
    /// the board time to appear before the first dice tap.
    /// </summary>
    internal static void StartAgainstComputer(Play play)
    {
        play.Call("MainMenuCanvas.OfflinePlayButtonForComputerGamePlay");
        play.Call("MainMenuCanvas.PlayButtonForOffline");
        play.Wait(0.5f);
    }

    [Fact]
    public void StartingOfflineMakesAGuestWithAHundredCoinsAndTheNextStartLoadsTheStoredProfile()
    {
        using (Play play = new Play())
        {
            // A fresh start shows the 100 coins of a new guest. The profile is then stored in
            // PlayerPrefs as JSON with userCoin held as a string, and the Replace below depends on
            // that exact form.
            Assert.Contains("Text_UserCoin: 100", play.Show());
            string stored = PlayerPrefs.GetString(MultiPlayerManager.PREFS_GUEST_MY_DATA_STORAGE);
            PlayerPrefs.SetString(MultiPlayerManager.PREFS_GUEST_MY_DATA_STORAGE, stored.Replace("\"userCoin\":\"100\"", "\"userCoin\":\"250\""));

            // Restarting reads the edited JSON back, so 250 on screen shows that the stored
            // profile was loaded rather than a new guest being made.
            play.Start();
            Assert.Contains("Text_UserCoin: 250", play.Show());

            // Even with the login preference set to Facebook, the offline start is expected to
            // show the stored guest's 250 coins.
            PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.FACEBOOK_LOGIN);
            play.Start();
            Assert.Contains("Text_UserCoin: 250", play.Show());
        }
    }

    [Fact]
    public void AgainstTheComputerASixBringsATokenOutAndRollsAgainThenTheComputerPlays()
    {
        using (Play play = new Play())
        {
            StartAgainstComputer(play);
            Assert.Contains("tap Player_1/DiceHandller", play.Show());

            // With every token at home only a 6 brings one out, and it lands on index 0 of its
            // seat's path.
            play.Dice(6);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(1.5f);
            Assert.Equal(0, Token(0, 0).currentPositionIndex);

            // The 4 moves the player's only token from 0 to 4 and passes the turn. The computer
            // then rolls the 6 to bring its first token out, and because a six rolls again, the 2
            // moves that token to 2. After that the turn returns to Player_1.
            play.Dice(4, 6, 2);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(1.5f);
            Assert.Equal(4, Token(0, 0).currentPositionIndex);
            play.Wait(4f);
            Assert.Equal(2, Token(2, 0).currentPositionIndex);
            Assert.Contains("tap Player_1/DiceHandller", play.Show());
        }
    }

    [Fact]
    public void ALandingOnAnOpponentOutsideASafeSquareSendsItHomeAndTheChoiceIsOffered()
    {
        using (Play play = new Play())
        {
            StartAgainstComputer(play);
            OfflineBoardManager board = new OfflineBoardManager();
            // Token 0 can go from 27 to 30 with a 3, and token 1 at 10 can move too. With two
            // possible moves, the game offers the choice instead of moving a token itself.
            board.SetTokenAtThePosition(0, 0, 27);
            board.SetTokenAtThePosition(0, 1, 10);
            // Indices are per seat: the test expects the computer's token at its own index 4 to be
            // on the square that seat 0 numbers 30.
            board.SetTokenAtThePosition(2, 0, 4);

            play.Dice(3);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(1f);
            Assert.Contains("(tap Player_1_Token0/Token 0_Sprite)", play.Show());
            play.Run("tap Player_1_Token0/Token 0_Sprite");
            play.Wait(2f);
            Assert.Equal(30, Token(0, 0).currentPositionIndex);
            // -1 means the captured token is back at home, and the dice prompt for Player_1 is
            // expected right after the capture.
            Assert.Equal(-1, Token(2, 0).currentPositionIndex);
            Assert.Contains("tap Player_1/DiceHandller", play.Show());
        }
    }

    [Fact]
    public void TheLastTokenHomeWinsAndTheGameOverPanelLeadsBackToTheMainMenu()
    {
        using (Play play = new Play())
        {
            StartAgainstComputer(play);
            OfflineBoardManager board = new OfflineBoardManager();
            // Three tokens sit on 56, the finishing index this test uses, and the fourth is 6
            // short, so a single 6 ends the game.
            for (int i = 0; i < 3; i++) board.SetTokenAtThePosition(0, i, 56);
            board.SetTokenAtThePosition(0, 3, 50);

            play.Dice(6);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(3f);
            Assert.Contains("[panel] gameOverPanelParent", play.Show());
            Assert.Contains("Text_PlayerName: You", play.Show());

            // Escape on the game-over panel goes straight to the main menu, and the list of
            // players on the board is emptied on the way out.
            play.Run("key escape");
            play.Wait(0.1f);
            Assert.Contains("[screen] mainMenuCanvasParent", play.Show());
            Assert.Empty(OfflineGamePlayManager.instance.playerOnBoard);
        }
    }

    [Fact]
    public void FourLocalPlayersPlayInTurnAndARemovedPlayerIsShownLeft()
    {
        using (Play play = new Play())
        {
            play.Call("MainMenuCanvas.OfflinePlayButtonForLocalGamePlay");
            // The seat count is passed as the string "4".
            play.Call("MainMenuCanvas.ChoosePlayerSizeForOffline", "4");
            play.Call("MainMenuCanvas.PlayButtonForOffline");
            play.Wait(0.5f);
            Assert.Equal(4, OfflineGamePlayManager.instance.playerOnBoard.Count);

            // The argument is the seat index, so Player_2 is targeted; a confirmation dialogue
            // comes up before anything is removed.
            play.Call("OfflineGamePlayManager.OpenRemovePlayerConfirmationPanel", "1");
            Assert.Contains("Are you sure you want to remove", play.Show());
            play.Run("press Panel_RemoveConfirmationDialogue/Button_Yes");
            Assert.Equal(3, OfflineGamePlayManager.instance.playerOnBoard.Count);
            // The removed seat's tokens are hidden rather than left on the board.
            Assert.False(OfflineGamePlayManager.instance.allPlayers[1].GetComponent<OfflinePlayerManager>().myTokens[0].activeSelf);

            // A 2 cannot bring a token out, so the turn leaves Player_1, skips the removed
            // Player_2 and goes to Player_3.
            play.Dice(2);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(1.5f);
            Assert.Contains("tap Player_3/DiceHandller", play.Show());
        }
    }

    [Fact]
    public void SettingsAreStoredAndAppliedAtTheNextStart()
    {
        using (Play play = new Play())
        {
            // Each toggle takes effect at once: the sound preference is saved as 0 and the audio
            // source is muted before any restart.
            play.Run("toggle Panel_Setting/Toggle_SoundOnOff off");
            play.Run("toggle Panel_Setting/Toggle_ChatOnOff off");
            Assert.Equal(0, PlayerPrefs.GetInt(SoundManager.PREFS_SOUNDSTATUS));
            Assert.True(SoundManager.instance.audioSource.mute);

            // The restart reads both preferences back, and the short wait lets start-up apply them
            // before they are checked.
            play.Start();
            play.Wait(0.1f);
            Assert.True(SoundManager.instance.audioSource.mute);
            Assert.False(UIManager.instance.settingPanel.transform.Find("Panel_Setting/Toggle_ChatOnOff").GetComponent<UnityEngine.UI.Toggle>().isOn);
        }
    }

    [Fact]
    public void EscapeOnTheMainMenuClosesAPanelOrAsksToQuitNoClosesItAndYesQuits()
    {
        using (Play play = new Play())
        {
            // Three escapes cover three branches. An open panel closes; with nothing open a quit
            // confirmation appears; that confirmation closes on "false" and requests quit on
            // "true".
            play.Call("UIManager.OpenPanel", "settingPanel");
            play.Run("key escape");
            play.Wait(0.1f);
            Assert.Contains("[no panel open]", play.Show());
            play.Run("key escape");
            play.Wait(0.1f);
            Assert.Contains("[panel] confirmationPanel", play.Show());
            play.Call("UIManager.UserConfirmation", "false");
            Assert.Contains("[no panel open]", play.Show());

            play.Run("key escape");
            play.Wait(0.1f);
            play.Call("UIManager.UserConfirmation", "true");
            Assert.True(Application.quitRequested);
        }
    }
}

public class OfflineRulesTests
{
    /// <summary>
    /// Waits until Player_1's dice is offered, so computer turns still playing out finish first. It
    /// then queues one value, taps, and gives the move the stated time.
    /// </summary>
    static void Roll(Play play, int dice, float wait)
    {
        play.Until(() => play.Show().Contains("(tap Player_1/DiceHandller)"), "the player's turn");
        play.Dice(dice);
        play.Run("tap Player_1/DiceHandller");
        play.Wait(wait);
    }

    [Fact]
    public void TheDiceGivesASixAfterTwoRollsWithAllTokensHomeAndNoThirdSixInARow()
    {
        using (Play play = new Play())
        {
            OfflineJobsTests.StartAgainstComputer(play);
            // Two rounds of player and computer: the player rolls 2 and 4 and the computer 3 and
            // 5. Every token stays home, and the player has now rolled twice without a six.
            play.Dice(2, 3, 4, 5);
            for (int turn = 0; turn < 2; turn++)
            {
                play.Run("tap Player_1/DiceHandller");
                play.Wait(3f);
            }
            // The queued 1 is not used. After two rolls with all tokens home, the dice gives a 6,
            // which brings the first token out at index 0.
            Roll(play, 1, 1.5f);
            Assert.Equal(6, OfflineDiceHandler.diceValue);
            Assert.Equal(0, OfflineJobsTests.Token(0, 0).currentPositionIndex);

            // Leftover queued values are dropped, so the next rolls come only from what is queued
            // here and then from the seeded generator.
            UnityEngine.Random.queued.Clear();
            // This 6 is the second six in a row. With one token out and others at home, the game
            // asks which token to move, and the six earns another roll.
            Roll(play, 6, 1f);
            play.Run("tap Player_1_Token0/Token 0_Sprite");
            play.Wait(2f);
            play.Until(() => play.Show().Contains("(tap Player_1/DiceHandller)"), "a third roll");
            // With nothing queued, the roll comes from the generator seeded here, and a 5 is
            // expected instead of a third six in a row.
            UnityEngine.Random.InitState(10);
            play.Run("tap Player_1/DiceHandller");
            Assert.Equal(5, OfflineDiceHandler.diceValue);
        }
    }

    [Fact]
    public void ALandingOnASafeSquareKillsNothing()
    {
        using (Play play = new Play())
        {
            OfflineJobsTests.StartAgainstComputer(play);
            OfflineBoardManager board = new OfflineBoardManager();
            // Seat 0 moves from 31 to 34 with a 3, which is the square of the computer's token at
            // its index 8. Because 34 is safe, both tokens stay where they are.
            board.SetTokenAtThePosition(0, 0, 31);
            board.SetTokenAtThePosition(2, 0, 8);

            Roll(play, 3, 2f);
            Assert.Equal(34, OfflineJobsTests.Token(0, 0).currentPositionIndex);
            Assert.Equal(8, OfflineJobsTests.Token(2, 0).currentPositionIndex);
        }
    }

    [Fact]
    public void TheComputerTakesAKillWhenOfferedAndOtherwisePrefersASafeSquare()
    {
        using (Play play = new Play())
        {
            OfflineJobsTests.StartAgainstComputer(play);
            // The player's 2 brings nothing out. The board is then rearranged in the 0.7 seconds
            // before the computer plays its 4 and 2.
            play.Dice(2, 4, 2);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(0.7f);
            OfflineBoardManager board = new OfflineBoardManager();
            board.SetTokenAtThePosition(2, 0, 10);
            board.SetTokenAtThePosition(2, 1, 20);
            // With the 4, the token at 20 can reach 24, where the player's token at 50 stands, so
            // the computer captures it instead of moving the token at 10.
            board.SetTokenAtThePosition(0, 0, 50);
            play.Wait(2.5f);
            Assert.Equal(24, OfflineJobsTests.Token(2, 1).currentPositionIndex);
            Assert.Equal(-1, OfflineJobsTests.Token(0, 0).currentPositionIndex);

            // The capture earns another roll. The computer uses the 2 to move the token at 24 to
            // 26, leaving the one at 10 where it is.
            play.Wait(5f);
            Assert.Equal(26, OfflineJobsTests.Token(2, 1).currentPositionIndex);
            Assert.Equal(10, OfflineJobsTests.Token(2, 0).currentPositionIndex);
        }
    }

    [Fact]
    public void TwoTokensCapturedInOneMoveGiveTheComputerOneMoreRollOnly()
    {
        using (Play play = new Play())
        {
            OfflineJobsTests.StartAgainstComputer(play);
            // The player's 2 keeps its tokens home. The computer's 4 then takes its token from 37
            // to 41, the square of both player tokens at 15.
            play.Dice(2, 4, 1, 1);
            play.Run("tap Player_1/DiceHandller");
            play.Wait(0.7f);
            OfflineBoardManager board = new OfflineBoardManager();
            board.SetTokenAtThePosition(0, 0, 15);
            board.SetTokenAtThePosition(0, 1, 15);
            board.SetTokenAtThePosition(2, 0, 37);
            play.Wait(6f);
            // Both tokens are captured, but only one extra roll follows: the first 1 takes the
            // token to 42, and the player is then offered the dice. Two extra rolls would have
            // left it at 43.
            Assert.Equal(-1, OfflineJobsTests.Token(0, 1).currentPositionIndex);
            Assert.Equal(42, OfflineJobsTests.Token(2, 0).currentPositionIndex);
            Assert.Contains("(tap Player_1/DiceHandller)", play.Show());
        }
    }
}

public class TutorialAndMenuTests
{
    [Fact]
    public void TheTutorialStartsFromTheMenuRollsMovesPassesTheTurnAndLeavesToTheMenu()
    {
        using (Play play = new Play())
        {
            play.Run("press Button_Tutorial");
            Assert.DoesNotContain("[screen] mainMenuCanvasParent", play.Show());
            OfflineTokenHandler token = TutorialGamePlayManager.instance.myTokens[0].GetComponent<OfflineTokenHandler>();
            // Both tutorial seats roll a 2, which brings nothing out, so the turn comes back to
            // Tutorial_Player_1.
            foreach (string seat in new[] { "Tutorial_Player_1", "Tutorial_Player_3" })
            {
                play.Dice(2);
                play.Run("tap " + seat + "/DiceHandller");
                play.Wait(1.5f);
            }
            // A 6 brings the tutorial token out at 0 and gives another roll, which the 3 uses to
            // reach index 3.
            play.Dice(6);
            play.Run("tap Tutorial_Player_1/DiceHandller");
            play.Wait(1.5f);
            Assert.Equal(0, token.currentPositionIndex);
            play.Dice(3);
            play.Run("tap Tutorial_Player_1/DiceHandller");
            play.Wait(2f);
            Assert.Equal(3, token.currentPositionIndex);
            // The token is placed by moving its parent, whose local position must equal entry 3 of
            // seat 0's path in GlobalStorage.
            Assert.Equal(GlobalStorage.instance.playersPathPositions[0][3], token.transform.parent.localPosition);
            Assert.Contains("(tap Tutorial_Player_3/DiceHandller)", play.Show());

            // Leaving the tutorial takes an escape followed by a yes to the confirmation.
            play.Run("key escape");
            play.Wait(0.1f);
            play.Call("UIManager.UserConfirmation", "true");
            Assert.Contains("[screen] mainMenuCanvasParent", play.Show());
        }
    }

    [Fact]
    public void TheRateUsDialogueOpensADayAfterTheLastOneAndItsButtonOpensTheStore()
    {
        using (Play play = new Play())
        {
            MultiPlayerManager.isUserIsWinAtFirstRank = true;
            // With the win flag set, this first call still shows no dialogue. It appears only once
            // the stored time is set 25 hours back, more than a day.
            play.Call("MainMenuCanvas.CheckAllowToShowRateUsDialogue");
            Assert.DoesNotContain("rateUsDialoguePanel", play.Show());

            PlayerPrefs.SetString("date_time_for_show_rate_us_dialogue", System.DateTime.Now.AddHours(-25).ToString());
            play.Call("MainMenuCanvas.CheckAllowToShowRateUsDialogue");
            Assert.Contains("[panel] rateUsDialoguePanel", play.Show());
            play.Call("MainMenuCanvas.RateUsButtonOfRateUsDialoguePanel");
            // The rate button opens FirebaseManager.playLink, which the test finds in
            // Application.openedUrls.
            Assert.Contains(FirebaseManager.playLink, Application.openedUrls);
        }
    }
}

public class RewardAnimationTests
{
    [Fact]
    public void CollectedCoinsAndDiamondsFlyToTheProfileWhichCountsUpAndThePanelCloses()
    {
        using (Play play = new Play())
        {
            // The profile holds 115 coins and 12 diamonds, the values the shown text must reach
            // once the 15 coins and 2 diamonds below have flown in.
            MultiPlayerManager.myData.userCoin = "115";
            MultiPlayerManager.myData.userDiamonds = "12";
            play.Call("UIManager.SetRewardsCollectionOnPanel", "15", "2", "true", "false", "A reward");
            UIManager.instance.OpenPanel(UIManager.instance.rewardsCollectionPanelParent);
            play.Call("UIManager.CollectCoinAndDiamondBothReward");
            play.Wait(0.5f);
            // Half a second in, the coin text is still counting and differs from 115. Three
            // seconds in, both counts are final and the panel has closed.
            Assert.NotEqual("115", PositionAnimation.instance.upperProfilePanelCoinTextRef.text);
            play.Wait(2.5f);
            Assert.Contains("Text_UserCoin: 115", play.Show());
            Assert.Contains("Text_UserDiamonds: 12", play.Show());
            Assert.DoesNotContain("rewardsCollectionPanelParent", play.Show());
        }
    }
}
