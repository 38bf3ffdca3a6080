using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class HostTests
{
    private static string Saved(int levels) => "StarsEasy=" + string.Join(",", Enumerable.Repeat(3, levels)) + "\nCurrentLevel=" + levels;

    private static string Tutorial()
    {
        Play.Drop(-2, -3, -2, 3);
        Play.Drop(2, -3, 2, -1);
        Play.Drop(0, -3, 1, -1);
        return Program.Run("wait 3");
    }

    [Fact]
    public void AFreshMenuOffersTheTutorialWithTiersLocked()
    {
        var screen = Play.Start();
        Assert.Contains("title 1  panels: menu  remove ads shown", screen);
        Assert.Contains("Easy: 1:> 2:- 3:-", screen);
        Assert.Contains("Normal (locked 0/30): 1:- 2:-", screen);
        Assert.Contains("VeryHard (locked 0/70)", screen);
    }

    [Fact]
    public void TheTutorialTakesOnlyTheRightDropsAndGivesThreeStars()
    {
        Play.Start();
        Assert.Contains("tutorial step 1", Program.Run("play"));
        var screen = Play.Drop(-2, -3, 0, 3);
        Assert.Contains("A at (-2 -3),", screen);
        Assert.Contains("tutorial step 1", screen);
        Assert.Contains("B at (2 -3) inactive", Play.Drop(2, -3, 2, -1));
        Assert.Contains("complete: 3 stars", Tutorial());
        Assert.Equal(new[] { 3 }, ManualSingleton<StarControl>.Instance.GetStars(EMode.Easy));
    }

    [Fact]
    public void ALevelIsPlayedWithAPiecePickedUpAgainThenTheNextOneLoads()
    {
        Play.Start(Saved(1));
        Assert.Contains("LEVEL 2", Program.Run("play"));
        Assert.Contains("   0  A  A  A", Play.Drop(-1, -2, -1, 0));
        var screen = Play.Drop(-1, 0, -1, 1);
        Assert.Contains("   1  A  A  A\n   0  .  .  .", screen);
        Play.Drop(1, -2, 1, 0);
        Assert.Contains("complete: 3 stars", Program.Run("wait 3"));
        Program.Run("next");
        Assert.Contains("LEVEL 3  timer", Program.Run("wait 1.5"));
        Assert.Equal((EMode.Easy, 2), (ManualSingleton<StarControl>.Instance.GetCurrentMode(), ManualSingleton<StarControl>.Instance.GetCurrentLevel()));
    }

    [Fact]
    public void TheTimerRunsDownToTwoStarsAndReplayStartsAgain()
    {
        Play.Start(Saved(1));
        Program.Run("play");
        Assert.Contains("timer 0.00 1.00 1.00", Program.Run("wait 30"));
        Play.Drop(-1, -2, -1, 1);
        Play.Drop(1, -2, 1, 0);
        Assert.Contains("complete: 2 stars, replay", Program.Run("wait 3"));
        Assert.Equal(new[] { 3, 2 }, ManualSingleton<StarControl>.Instance.GetStars(EMode.Easy));
        Program.Run("replay");
        var screen = Program.Run("wait 1.5");
        Assert.Contains("LEVEL 2  timer 0.9", screen);
        Assert.Contains("A at (-1 -2), B at (1 -2)\n", screen);
    }

    [Fact]
    public void RestartPutsThePiecesBackAndQuitGoesToTheMenu()
    {
        Play.Start(Saved(1));
        Program.Run("play");
        Play.Drop(-1, -2, -1, 1);
        Assert.Contains("A at (-1 -2), B at (1 -2)\n", Program.Run("restart"));
        Program.Run("quit");
        Assert.Contains("MENU  title 2", Program.Run("wait 1"));
    }

    [Fact]
    public void PastTheLastEasyLevelTheMenuMovesToNormal()
    {
        Play.Start(Saved(20));
        Assert.Contains("LEVEL 21", Program.Run("play"));
        Play.Drop(2, -4, -2, -1);
        Play.Drop(-2, -4, -1, 0);
        Play.Drop(0, -4, 1, -2);
        Program.Run("wait 3");
        Program.Run("next");
        var screen = Program.Run("wait 2");
        Assert.Contains("MENU  title 22  panels: levels", screen);
        Assert.Contains("Normal (open): 1:> 2:-", screen);
    }

    [Fact]
    public void RateOpensTheStorePageFromTheSettingsAndFromThePromptAfterEasyTen()
    {
        Play.Start(Saved(9));
        Program.Run("settings");
        Assert.Contains("open url: market://details?id=", Play.Printed(() => Program.Run("rate")));
        Program.Run("back");
        Program.Run("play");
        Play.Drop(2, -3, 1, 1);
        Play.Drop(0, -3, 0, 0);
        Play.Drop(-2, -3, -2, 1);
        Program.Run("wait 3");
        Assert.Contains("rate prompt", Program.Run("next"));
        Assert.Contains("open url: market://details?id=", Play.Printed(() => Program.Run("rate")));
        Assert.DoesNotContain("rate prompt", Program.Run("focus"));
        Assert.Equal(1, PlayerPrefs.GetInt("RatedLv20"));
    }

    [Fact]
    public void MusicAndSoundStaySwitchedAfterARestart()
    {
        Play.Start();
        Program.Run("settings");
        Program.Run("music");
        Assert.Contains("settings: music off, sound off", Program.Run("sound"));
        Assert.DoesNotContain("click", Play.Printed(() => Program.Run("back")));
        PlayerPrefs.Path = PlayerPrefs.Path;
        Program.Start();
        Assert.Contains("settings: music off, sound off", Program.Run("settings"));
    }

    [Fact]
    public void RemoveAdsIsAnsweredUnpaidUntilAPurchaseArrives()
    {
        Play.Start(Saved(1));
        var printed = Play.Printed(() => Assert.Contains("remove ads shown", Program.Run("remove ads")));
        Assert.Contains("OnPurchaseFailed", printed);
        Assert.Single(Regex.Matches(Play.Printed(Replays), "interstitial"));
        try
        {
            Program.Start();
            ManualSingleton<IAPManager>.Instance.ProcessPurchase(new PurchaseEventArgs(new Product("removead")));
            Assert.Contains("remove ads hidden", Program.Run("wait 0"));
            Assert.DoesNotContain("interstitial", Play.Printed(Replays));
        }
        finally
        {
            ManualSingleton<Admob>.Instance.IsNoAds = false;
        }
    }

    // Plays the current level and replays it four times, every fourth replay paced for an ad.
    private static void Replays()
    {
        Program.Run("play");
        for (var i = 0; i < 4; i++)
        {
            ManualSingleton<LevelControl>.Instance.Replay();
            Program.Run("wait 1.5");
        }
    }

    [Fact]
    public void TheMenuSchedulesTheNotificationsAfresh()
    {
        var printed = Play.Printed(() => Play.Start());
        Assert.Matches("notifications: all cancelled\n(notification at [^\n]*: How are you today[^\n]*\n){3}notification at [^\n]*: Too hard", printed);
    }
}
