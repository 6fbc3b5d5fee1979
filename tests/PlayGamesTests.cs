/*
 * Tests Google Play Games sign-in, which is saved under "logged", and the achievements granted for
 * finished level packs and for the HexaTurner turn sequence. Signed-out progress is kept in
 * PlayerPrefs and reported at the next signed-in start.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class PlayGamesTests : PhoneTest
{
    [Fact]
    public void SignInIsRememberedUntilSignedOut()
    {
        Start("Home");
        Home.GPlaygames();
        Assert.Equal("logged in", Label("restxt").text);
        Assert.Equal(1, PlayerPrefs.GetInt("logged"));
        // Start signs the user out, so being authenticated afterwards shows that a saved "logged"
        // of 1 signs in again at start-up.
        Start("Home");
        Assert.True(Social.localUser.authenticated);
        Home.GPlaygames();
        PlayGamesPlatform.Instance.SignOut();
        // The saved flag is checked only after 0.7 seconds of running.
        Engine.Run(0.7f);
        Assert.Equal(0, PlayerPrefs.GetInt("logged"));
    }

    [Fact]
    public void OfflineSignInFailsAndTheMessageClears()
    {
        Environment.SetEnvironmentVariable("OFFLINE", "1");
        Start("Home");
        Home.GPlaygames();
        Assert.Equal("connection failed", Label("restxt").text);
        Assert.Equal(0, PlayerPrefs.GetInt("logged"));
        // After 2.1 seconds the failure message is expected to be gone.
        Engine.Run(2.1f);
        Assert.Equal("", Label("restxt").text);
    }

    [Fact]
    public void AchUISignsInAndShowsTheAchievementsOfAFinishedPack()
    {
        // Levels 1 to 24 are saved with value 2, which these tests treat as finished; that earns
        // ACHIEVEMENT_ID_1 and ACHIEVEMENT_ID_5.
        for (int i = 1; i <= 24; i++) { PlayerPrefs.SetInt("Lvl" + i, 2); }
        Start("Home");
        Home.AchUI();
        Assert.Equal(new[] { "ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_5" }, Achievements);
        Assert.Contains("Achievements: ACHIEVEMENT_ID_1, ACHIEVEMENT_ID_5", Output);
    }

    [Fact]
    public void APackWithOneLevelUnfinishedEarnsNoPackAchievementAtStart()
    {
        for (int i = 1; i <= 24; i++) { PlayerPrefs.SetInt("Lvl" + i, 2); }
        // Setting Lvl5 to 1 leaves one level unfinished, so ACHIEVEMENT_ID_5 is no longer earned
        // and only ACHIEVEMENT_ID_1 remains.
        PlayerPrefs.SetInt("Lvl5", 1);
        PlayerPrefs.SetInt("logged", 1);
        Start("Home");
        Assert.Equal(new[] { "ACHIEVEMENT_ID_1" }, Achievements);
    }

    [Fact]
    public void TurningZeroToSevenInOrderReportsHexaTurner()
    {
        PlayerPrefs.SetInt("logged", 1);
        Start("Home");
        // The 5 after 0, 1 breaks the order, and the 2 to 7 that follow must not count.
        foreach (int n in new[] { 0, 1, 5, 2, 3, 4, 5, 6, 7 }) { Home.TurnnAch(n); }
        Assert.Empty(Achievements);
        for (int n = 0; n < 8; n++) { Home.TurnnAch(n); }
        Assert.Equal(new[] { "ACHIEVEMENT_ID_9" }, Achievements);
        Assert.Contains("Analytics event HexaTurner", Output);
    }

    [Fact]
    public void SignedOutTheEasterEggWaitsForTheNextSignedInStart()
    {
        Start("Home");
        for (int n = 0; n < 8; n++) { Home.TurnnAch(n); }
        // Signed out, the achievement is only recorded in the HexaTurner setting, and no analytics
        // event is sent.
        Assert.Equal(1, PlayerPrefs.GetInt("HexaTurner"));
        Assert.DoesNotContain("Analytics", Output);
        PlayerPrefs.SetInt("logged", 1);
        Start("Home");
        Assert.Equal(new[] { "ACHIEVEMENT_ID_9" }, Achievements);
    }
}
