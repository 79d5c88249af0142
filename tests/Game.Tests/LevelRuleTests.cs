/*
 * Checks the rules a level rests on, driving the game from the splash screen as a player would. It
 * covers what Loading saves for each mode and level, and how stars, score and saved bests follow
 * the time taken. It also covers where Retry and Next lead, the parking heading, the Easy and Fun
 * sub-modes, and the menus reachable from a level. Progress is seeded and read straight through
 * PlayerPrefs keys built from the mode, sub-mode and level numbers. For example, "111STAR" holds
 * the stars for mode 1, sub-mode 1, level 1, and "1SubMode1UnlockLevel" holds that sub-mode's
 * highest open level.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The rules a level rests on: Loading's table, sub-modes, stars and score, best time and unlock,
// the parking heading, what comes after a loss, and the level's own menus.
public class LevelRuleTests
{
    /// <summary>
    /// Looked up on each use, so it follows the PlayArea of whatever level a retry or reselect has
    /// just loaded.
    /// </summary>
    static PlayArea Area { get { return Play.Find<PlayArea>(); } }

    /// <summary>A sub-mode as if bought: set here, among the tests alone.</summary>
    static void Bought(int mode, int subMode)
    {
        // For mode 1, sub-mode 2 the keys are "1SubMode2", which marks it owned, and
        // "1SubMode2UnlockLevel", which opens its level 1.
        PlayerPrefs.SetInt(mode + "SubMode" + subMode, 1);
        PlayerPrefs.SetInt(mode + "SubMode" + subMode + "UnlockLevel", 1);
    }

    static void Select(int mode, int subMode, int level)
    {
        Play.Run("tap ModeSelect " + mode, "tap SubModeClick " + subMode, "tap SelectLevel " + level, "wait 4");
    }

    [Theory]
    [InlineData(1, 4, 2, 50f, 180)]
    [InlineData(2, 4, 1, 65f, -1)]
    [InlineData(3, 7, 2, 180f, 270)]
    public void Loading_sets_car_time_and_heading_by_mode_and_level(int mode, int level, int car, float time, int turn)
    {
        // Presets Mode and Level and loads Loading directly, skipping the menu; a single 0.02 s
        // step is enough for it to write the three values read below.
        Play.Start();
        PlayerPrefs.SetInt("Mode", mode);
        PlayerPrefs.SetInt("Level", level);
        SceneManager.LoadScene("Loading");
        Play.Run("wait 0.02");
        Assert.Equal(car, PlayerPrefs.GetInt("My_Car"));
        Assert.Equal(time, PlayerPrefs.GetFloat("TargetTime"));
        Assert.Equal(turn, PlayerPrefs.GetInt("TurnAround"));
    }

    [Fact]
    public void Stars_and_score_fall_with_the_time_taken()
    {
        // Each tuple holds the seconds waited, the stars expected, and the lowest and highest
        // score allowed per second taken.
        foreach (var (wait, stars, low, high) in new[] { (28, 2, 50, 68), (38, 1, 15, 24) })
        {
            Play.ToLevel();
            Play.Run("wait " + wait);
            Play.Park();
            // The win screen shows only minutes and seconds, so "00:" is put in front for TimeSpan
            // to read hours first. For example, "00:31.20" becomes 0 h 0 min 31.2 s, which the
            // cast turns into 31.
            int seconds = (int)TimeSpan.Parse("00:" + Area.GameWinCurrentTimeTxt.text).TotalSeconds;
            int score = int.Parse(Area.GameWinScoreTxt.text);
            Assert.Same(Area.GameWinStarTex[stars - 1], Area.GameWinStars.texture);
            Assert.Equal(stars, PlayerPrefs.GetInt("111STAR"));
            // With 31 seconds and the two-star bounds of 50 and 68, the score must lie between
            // 1550 and 2108.
            Assert.InRange(score, seconds * low, seconds * high);
        }
    }

    [Fact]
    public void A_slower_win_keeps_the_best_time_stars_and_unlock()
    {
        Play.ToLevel();
        Play.Park();
        float best = PlayerPrefs.GetFloat("111BESTTIME");
        // Raising the unlock level to 5 first lets the slower win show that it is not lowered back
        // to 2.
        PlayerPrefs.SetInt("1SubMode1UnlockLevel", 5);
        Play.Run("tap RetryClick", "wait 4");
        Assert.Equal("01", Area.MissionNo[0].text);
        // Thirty seconds later the second park is slower than the first, yet the best time, the 3
        // stars and unlock level 5 all stay, while Level moves on to 2.
        Play.Run("wait 30");
        Play.Park();
        Assert.Equal(best, PlayerPrefs.GetFloat("111BESTTIME"));
        Assert.Equal(3, PlayerPrefs.GetInt("111STAR"));
        Assert.Equal(5, PlayerPrefs.GetInt("1SubMode1UnlockLevel"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void Retry_replays_the_level_played()
    {
        Play.ToMenu();
        PlayerPrefs.SetInt("1SubMode1UnlockLevel", 10);
        Select(1, 1, 9);
        Play.Run("drive 30 30 180");
        Play.Park();
        Play.Run("tap RetryClick", "wait 4");
        // Retry replays level 9 rather than the next one; the lines below show the same holds
        // after a loss on level 1.
        Assert.Equal("09", Area.MissionNo[0].text);
        Play.Run("tap HomeClick", "wait 1");
        Select(1, 1, 1);
        Play.Run("hit Obstacle", "wait 2", "tap CloseRewindClick", "tap RetryClick", "wait 4");
        Assert.Equal("01", Area.MissionNo[0].text);
        Play.NoErrors();
    }

    [Fact]
    public void The_last_level_stays_the_last_and_an_even_level_asks_for_a_rating()
    {
        Play.ToMenu();
        PlayerPrefs.SetInt("1SubMode1UnlockLevel", 10);
        // Level 10 is the last one here, so after the win Level stays at 10; being even, it also
        // raises the rating alert.
        Select(1, 1, 10);
        Play.Park();
        Assert.Equal(10, PlayerPrefs.GetInt("Level"));
        Assert.True(Play.Logged("Analytics event level_win (levelNo=10,"));
        Assert.True(Area.RateUsAlert.enabled);
        Play.Run("tap RateLaterClick");
        Assert.False(Area.RateUsAlert.enabled);
        Play.Run("tap RateUs");
        Assert.Equal(1, PlayerPrefs.GetInt("RateClick"));
        Assert.True(Play.Logged("OpenURL: https://play.google.com/store/apps/details?id=com.zenvono.realcarparking3dgame"));
    }

    [Fact]
    public void Parking_needs_the_level_heading_when_it_has_one()
    {
        Play.ToMenu();
        PlayerPrefs.SetInt("1SubMode1UnlockLevel", 4);
        PlayerPrefs.SetInt("2SubMode1UnlockLevel", 4);
        Select(1, 1, 4);
        CarCollision collision = Play.Find<CarCollision>();
        // Facing 90 on the parking place with three checkpoints still to pass shows
        // ClearCheckpoint instead of filling the bar.
        Play.Run("drive 30 30 90", "enter CheckPoint", "ground ParkingPlace");
        Assert.True(collision.ClearCheckpoint.enabled);
        // With all four checkpoints passed but the car still facing 90, level 4 (saved heading
        // 180) shows the TurnAround hint and the bar stays at 0.
        Play.Run("enter CheckPoint", "enter CheckPoint", "enter CheckPoint", "wait 1");
        Assert.True(collision.TurnAround.enabled);
        Assert.Equal(0f, collision.FillBar.fillAmount);
        Play.Run("drive 30 30 180", "wait 1");
        float filled = collision.FillBar.fillAmount;
        Assert.True(filled > 0.4f);
        // "ground" with no name takes the car off the parking place, which hides the hint and
        // drains the bar.
        Play.Run("ground", "wait 0.1");
        Assert.False(collision.TurnAround.enabled);
        Assert.True(collision.FillBar.fillAmount < filled);
        // Back on the parking place at 180, 2.5 s finish the fill and win the level.
        Play.Run("ground ParkingPlace", "wait 2.5");
        Assert.True(Area.GameWinAlert.enabled);

        Play.Run("tap HomeClick", "wait 0.1");
        // Mode 2 level 4, saved with -1, still shows the hint at 90, but a heading of 10 wins.
        Select(2, 1, 4);
        Play.Run("enter CheckPoint", "enter CheckPoint", "enter CheckPoint", "enter CheckPoint", "drive 30 30 90", "ground ParkingPlace", "wait 1");
        Assert.True(Play.Find<CarCollision>().TurnAround.enabled);
        Play.Run("drive 30 30 10", "wait 2.5");
        Assert.True(Area.GameWinAlert.enabled);
    }

    [Fact]
    public void Next_after_a_loss_goes_on_to_an_unlocked_or_video_unlocked_level()
    {
        // With level 2 open, Next after a loss goes to Loading with Level set to 2.
        Play.ToLevel();
        Play.Run("hit Obstacle", "wait 2", "tap CloseRewindClick");
        PlayerPrefs.SetInt("1SubMode1UnlockLevel", 2);
        Play.Run("tap NextFailedClick");
        Assert.Equal("Loading", Play.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        // Three seconds of Loading, then a loss on level 2. Level 3 is past the unlock level of 2,
        // yet the video unlock key set to 3 lets Next reach it.
        Play.Run("wait 3.1", "hit Obstacle", "wait 2", "tap CloseRewindClick");
        PlayerPrefs.SetInt("ShowAdd1_1Unlock", 3);
        Play.Run("tap NextFailedClick");
        Assert.Equal("Loading", Play.Scene);
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void A_second_crash_loses_and_videos_need_the_internet()
    {
        Play.ToLevel();
        Play.Run("hit Obstacle", "wait 2");
        // Clearing STANDIN_WEB takes the game offline, so the rewind video cannot play: the
        // no-internet alert shows and no rewind starts.
        Environment.SetEnvironmentVariable("STANDIN_WEB", null);
        Play.Run("tap ShowAddRewind");
        Assert.True(Area.NoInternetAlert.enabled);
        Assert.False(TimeKeeper.isRewinding);
        Environment.SetEnvironmentVariable("STANDIN_WEB", Play.Web);
        // Back online, one rewind is used; the second crash skips the rewind offer and goes
        // straight to the loss panel.
        Play.Run("tap CloseInternetAlert", "tap ShowAddRewind", "wait 2", "tap ResumeRewind", "hit Obstacle", "wait 2");
        Assert.False(Area.RewindAlert.enabled);
        Assert.True(Area.GameLossAlert.enabled);
        // Offline again, the free unlock fails, so Unlock1_1 stays 0, and closing its alert hides
        // it.
        Environment.SetEnvironmentVariable("STANDIN_WEB", null);
        Play.Run("tap NextFailedClick", "tap UnlockFree");
        Assert.True(Area.NoInternetAlert.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("Unlock1_1"));
        Play.Run("tap CloseFreeUnlock");
        Assert.False(Area.FreeUnlockAlert.enabled);
    }

    [Fact]
    public void Easy_sub_mode_doubles_the_time_and_rewinds_without_a_video()
    {
        Play.ToMenu();
        Bought(1, 2);
        Select(1, 2, 1);
        // Easy is sub-mode 2. Its level 1 shows as mission 11 and opens with the one-time rewind
        // notice and a car scaled to 0.92.
        Assert.Equal("11", Area.MissionNo[0].text);
        Assert.True(Area.OneTimeRewindAlert.activeSelf);
        Assert.Equal(0.92f, Play.Find<CarCamera>().car.localScale.x);
        // Its rewind starts without a rewarded video. The loss after a second crash shows a target
        // time of 50 s, twice the 25 s of level 1 in sub-mode 1.
        Play.Run("hit Obstacle", "wait 2", "tap ShowAddRewind");
        Assert.True(TimeKeeper.isRewinding);
        Assert.False(Play.Logged("Ads: rewarded video"));
        Play.Run("wait 2", "tap ResumeRewind", "hit Obstacle", "wait 2");
        Assert.Equal("00:50.00", Area.GameLossTargetTimeTxt.text);
    }

    [Fact]
    public void Fun_sub_mode_ignores_crashes_and_unlimited_rewinds_again()
    {
        Play.ToMenu();
        Bought(1, 3);
        Bought(1, 4);
        Select(1, 3, 1);
        // In sub-mode 3 a crash neither ends the game nor shows the crash alert.
        Play.Run("hit Obstacle");
        Assert.False(Area.GameOver);
        Assert.False(Area.CrashAlert.enabled);
        Play.Run("tap HomeClick", "wait 0.1");
        Select(1, 4, 1);
        // Sub-mode 4 shows the rewind purchase. After one rewind, a second crash still offers the
        // rewind alert, and the purchase stays shown after PermanentRewind is tapped.
        Assert.True(Area.PurchaseRewind.activeSelf);
        Play.Run("hit Obstacle", "wait 2", "tap ShowAddRewind", "wait 2", "tap ResumeRewind", "hit Obstacle", "wait 2");
        Assert.True(Area.RewindAlert.enabled);
        Play.Run("tap PermanentRewind");
        Assert.True(Area.PurchaseRewind.activeSelf);
    }

    [Fact]
    public void Level_menus_lead_back_to_the_panel_asked_for()
    {
        Play.ToLevel();
        // From a level, ChooseLevelClick opens the menu on the level panel rather than the mode
        // panel.
        Play.Run("tap ChooseLevelClick");
        ChooseMode menu = Play.Find<ChooseMode>();
        Assert.True(menu.LevelAlert.enabled);
        Assert.False(menu.ModeAlert.enabled);
        // ChooseSubModeClick opens the sub-mode panel, and the menu's ForSound object carries the
        // audio listener.
        Play.Run("tap SelectLevel 1", "wait 3.1", "tap ChooseSubModeClick");
        Assert.True(Play.Find<ChooseMode>().SubModeAlert.enabled);
        Assert.True(GameObject.Find("ForSound").GetComponent<AudioListener>());
        Play.Run("tap SubModeClick 1", "tap SelectLevel 1", "wait 3.1", "tap RestartClick");
        Assert.Equal("Loading", Play.Scene);
    }

    [Fact]
    public void Level_panels_controller_gear_and_poster()
    {
        Play.ToLevel();
        PlayArea area = Area;
        Play.Run("tap ControllClick");
        Assert.True(area.ControllerAlert.enabled);
        // Closing the controller panel hides it. Each gear tap moves the button's pivot: after the
        // first tap it is y -0.5 with gear 0, and after the second it is y 1.5 with gear -1.
        Play.Run("tap ControllCloseClick", "tap GearClick");
        Assert.False(area.ControllerAlert.enabled);
        Assert.Equal(new Vector2(0.125f, -0.5f), area.GearButton.rectTransform.pivot);
        Assert.Equal(0, area.PlayerController.currentGear);
        Play.Run("tap GearClick");
        Assert.Equal(new Vector2(0.125f, 1.5f), area.GearButton.rectTransform.pivot);
        Assert.Equal(-1, area.PlayerController.currentGear);
        Play.Run("tap MoreGameURLClick", "tap CloseTryAgainAlert");
        Assert.True(Play.Logged("OpenURL: " + area.moreGameURL));
        Assert.StartsWith("https://play.google.com/store/apps/details?id=com.standin.", area.moreGameURL);
    }
}
