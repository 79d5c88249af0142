/*
 * Checks the splash screen and the menu. While offline, the splash keeps retrying its internet
 * check. Analytics calls wait until Firebase is ready and then run in call order, and event
 * parameters gather across calls until one call fires the event. The menu shows stored stars,
 * scores and locks, keeps sound choices, and offers only purchases not yet bought.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Params = AnalyticEventParamNames;

// The rules of the splash screen and the menu: the internet check, analytics gathering and
// queueing, progress shown on the menu, kept sound choices and what the IAP buttons offer.
public class MenuRuleTests
{
    [Fact]
    public void Offline_the_splash_shows_the_panel_and_keeps_checking()
    {
        // Offline, the splash stays up for three seconds and logs its failed check at least three
        // times, and Firebase never becomes ready.
        Play.Start(online: false);
        Play.Run("wait 3");
        Assert.Equal("Splash", Play.Scene);
        Assert.True(Play.Find<FirebaseInit>().noInternetPanel.activeSelf);
        Assert.True(Play.Log.Count(l => l == "Internet is not Connected") >= 3);
        Assert.False(AnalyticsManager.IsFirebaseInitied);
    }

    [Fact]
    public void Events_wait_for_firebase_and_then_run_in_order()
    {
        Play.Start();
        // Both calls come before Firebase is ready, so nothing is logged yet; 0.1 s later they run
        // in the order they were made.
        AnalyticsManager.SendGameplayCount();
        AnalyticsManager.SetUserProperty("level", 3);
        Assert.False(Play.Logged("Analytics"));
        Play.Run("wait 0.1");
        int gameplay = Play.Log.IndexOf("Analytics event gameplay (gplay_count=1)");
        Assert.True(gameplay >= 0);
        Assert.True(Play.Log.IndexOf("Analytics user property level = 3") > gameplay);
    }

    [Fact]
    public void Params_are_gathered_until_one_fires_the_event()
    {
        Play.ToMenu();
        Play.Log.Clear();
        Params.ScreenButtonTapWin.Value = "4";
        Params.ScreenButtonTapWinStar.Value = "2";
        Params.ScreenButtonTapWinScore.Value = "100";
        // Without the second argument the call only gathers parameters. The call passing true
        // fires a single level_win carrying all three, in the order they were gathered.
        AnalyticsManager.LogFirebaseEvent(new List<Params.EventParams> { Params.ScreenButtonTapWin, Params.ScreenButtonTapWinStar });
        Assert.False(Play.Logged("level_win"));
        AnalyticsManager.LogFirebaseEvent(new List<Params.EventParams> { Params.ScreenButtonTapWinScore }, true);
        Assert.Equal(new[] { "Analytics event level_win (levelNo=4, stars=2, score=100)" }, Play.Log);
    }

    [Fact]
    public void Returning_players_are_counted_by_the_days_since_they_last_played()
    {
        Play.ToMenu();
        Play.Log.Clear();
        // A last play yesterday counts as one consecutive day and sends install_day; a second call
        // straight after sends gameplay but no install_day.
        PlayerPrefs.SetString("LastPlayed", DateTime.Now.AddDays(-1).ToShortDateString());
        AnalyticsManager.instance.DoAfterFirebaseInit();
        Assert.True(Play.Logged("Analytics user property consec_days_played = 1"));
        Assert.True(Play.Logged("Analytics event install_day"));
        Play.Log.Clear();
        AnalyticsManager.instance.DoAfterFirebaseInit();
        Assert.True(Play.Logged("Analytics event gameplay"));
        Assert.False(Play.Logged("install_day"));
    }

    [Fact]
    public void Menu_shows_progress_in_stars_scores_and_locks()
    {
        Play.Start();
        PlayerPrefs.SetInt("1SubMode1", 1);
        PlayerPrefs.SetInt("1SubMode1UnlockLevel", 3);
        PlayerPrefs.SetInt("1SubMode2", 1);
        PlayerPrefs.SetInt("1SubMode2UnlockLevel", 1);
        PlayerPrefs.SetInt("111STAR", 3);
        PlayerPrefs.SetInt("115STAR", 2);
        PlayerPrefs.SetInt("121STAR", 1);
        PlayerPrefs.SetInt("111BESTSCORE", 500);
        Play.Run("wait 3");
        ChooseMode menu = Play.Find<ChooseMode>();
        // The 6 is the sum 3 + 2 + 1 of the three seeded STAR keys across sub-modes 1 and 2; mode
        // 2 owns nothing and shows 0/0.
        Assert.Equal("6/60", menu.ModesStar[0].text);
        Assert.Equal("0/0", menu.ModesStar[1].text);
        // Level 1 shows its best score and three stars, and level 2 shows no stars. With the
        // unlock level at 3, level 3 is open and level 4 is locked.
        Assert.Equal("500", menu.LevelScores[0].text);
        Assert.Same(menu.StarTex[3], menu.LevelStars[0].texture);
        Assert.Same(menu.StarTex[0], menu.LevelStars[1].texture);
        Assert.False(menu.LevelLocks[2].enabled);
        Assert.True(menu.LevelLocks[3].enabled);
        Play.Run("tap ModeSelect 1");
        // Sub-mode 2 is owned, so its lock is off, while sub-mode 3 stays locked.
        Assert.False(menu.SubModeLocks[1].enabled);
        Assert.True(menu.SubModeLocks[2].enabled);
    }

    [Fact]
    public void Sound_choices_are_kept_for_the_next_menu()
    {
        Play.ToMenu();
        BGSound sound = Play.Find<BGSound>();
        // Music and sound are turned off, then a level is played and left; the new menu still
        // shows both as off, and the music stays silent.
        Play.Run("tap Music", "tap ChangeSound", "tap ModeSelect 1", "tap SubModeClick 1", "tap SelectLevel 1", "wait 4", "tap HomeClick", "wait 0.1");
        ChooseMode menu = Play.Find<ChooseMode>();
        Assert.False(sound.BG_Sound.isPlaying);
        Assert.True(menu.MusicOn_Off[1].enabled);
        Assert.True(menu.SoundOn_Off[1].enabled);
        // Turning both back on from this menu restarts the music and the button sound.
        Play.Run("tap Music", "tap ChangeSound", "tap BackSubMode");
        Assert.True(sound.BG_Sound.isPlaying);
        Assert.True(sound.BT_Sound.isPlaying);
    }

    [Fact]
    public void IAP_buttons_offer_only_what_is_not_bought()
    {
        Play.Start();
        // Bought, as set here among the tests alone.
        PlayerPrefs.SetInt("2SubMode2", 1);
        PlayerPrefs.SetInt("2SubMode3", 1);
        PlayerPrefs.SetInt("2SubMode4", 1);
        PlayerPrefs.SetInt("3SubMode5", 1);
        Play.Run("wait 3", "tap ModeSelect 2");
        ChooseMode menu = Play.Find<ChooseMode>();
        // With sub-modes 2 to 4 of mode 2 owned, unlock-all and Fun lose their product ids, yet
        // unlock-all stays tappable.
        Assert.Equal("", menu.unlockALLModeIAPButton.productId);
        Assert.Equal("", menu.unlockFunModeIAPButton.productId);
        Assert.True(menu.unlockALLModeIAPButton.GetComponent<Button>().interactable);
        Play.Run("tap BackSubMode", "tap ModeSelect 3");
        // In mode 3, owning sub-mode 5 makes unlock-all untappable and clears the Easy product id.
        Assert.False(menu.unlockALLModeIAPButton.GetComponent<Button>().interactable);
        Assert.Equal("", menu.unlockEasyModeIAPButton.productId);
        // Closing settings plays its SettingClose animation.
        Play.Run("tap CloseInternetAlert", "tap SettingcloseClick", "tap ClosePoster");
        Assert.True(menu.SettingAlert.GetComponentInChildren<Animation>().IsPlaying("SettingClose"));
    }
}
