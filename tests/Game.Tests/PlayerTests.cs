/*
 * Runs one short scenario for each feature, starting each time from a fresh install at the splash
 * screen. The game is driven by the same commands that a player's taps, keys and drives become.
 * The scenarios cover startup and the menu, loading, the timer and stars, checkpoints and parking,
 * crashes, rewind, pause and cameras. They also cover the AI car, see-through obstacles, UI
 * helpers, rewarded unlocks and purchases. Results are read from scene objects, from PlayerPrefs,
 * and from the log lines Play captures, such as the "Ads:" and "Analytics event" entries.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One short test for each thing the game offers, driven through the Player as a person would.
public class PlayerTests
{
    /// <summary>
    /// The color the menu and the camera panel give the selected option; the others stay white, as
    /// the camera test checks.
    /// </summary>
    static readonly Color Green = new Color32(104, 255, 0, 255);

    [Fact]
    public void Startup_readies_firebase_and_loads_the_menu()
    {
        // The splash first shows LOADING.. and, with the web reachable, has Firebase ready and the
        // menu loaded three seconds in, without an internet failure or any error line.
        Play.Start();
        Assert.Equal("Splash", Play.Scene);
        Play.Run("wait 0.6");
        Assert.Equal("LOADING..", Play.Find<FirebaseInit>().loadingTxt.text);
        Play.Run("wait 2.4");
        Assert.True(AnalyticsManager.IsFirebaseInitied);
        Assert.False(Play.Logged("Internet is not Connected"));
        Assert.Equal("ChooseMode", Play.Scene);
        Play.NoErrors();
    }

    [Fact]
    public void Sheet_lists_the_other_games()
    {
        Play.ToMenu();
        // The other games come from the fetched sheet: three entries, none of them this game's own
        // store page.
        var games = AnalyticsManager.instance.gameURL;
        Assert.Equal(new[] { "City Taxi Driver", "Truck Parking Pro", "Bus Driver 3D" }, games.gameName);
        Assert.DoesNotContain(games.gameURL, u => u.Contains("realcarparking3dgame"));
        Assert.Equal("https://lh3.googleusercontent.com/posters/citytaxi.png", games.gameImageURL[0]);
    }

    [Fact]
    public void Analytics_of_the_session_are_sent()
    {
        // The first session counts 1 and sends app_open, the session count as both a user property
        // and an event, and install day 1; LastPlayed is then stored.
        Play.ToMenu();
        Assert.Equal(1, AnalyticsManager.SessionCount);
        Assert.True(Play.Logged("Analytics event app_open"));
        Assert.True(Play.Logged("Analytics user property session_count = 1"));
        Assert.True(Play.Logged("Analytics event session_count (count=1)"));
        Assert.True(Play.Logged("Analytics event install_day (day_count=1)"));
        Assert.NotEqual("", PlayerPrefs.GetString("LastPlayed"));
    }

    [Fact]
    public void Sound_toggles_and_the_level_silences_the_music()
    {
        // Music plays on the menu with SoundImage1 at 1. Turning music and sound off stops both
        // sources and shows the off image.
        Play.ToMenu();
        BGSound sound = Play.Find<BGSound>();
        Assert.True(sound.BG_Sound.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundImage1"));
        Play.Run("tap Music", "tap ChangeSound", "tap SettingClick");
        Assert.False(sound.BG_Sound.isPlaying);
        Assert.False(sound.BT_Sound.isPlaying);
        Assert.True(Play.Find<ChooseMode>().SoundOn_Off[1].enabled);
        // Entering a level removes the menu's "All Audio Sources" object.
        Play.Run("tap ModeSelect 1", "tap SubModeClick 1", "tap SelectLevel 1", "wait 4");
        Assert.Null(GameObject.Find("All Audio Sources"));
    }

    [Fact]
    public void Menu_opens_on_the_modes_with_first_launch_unlocks()
    {
        // A first launch opens on the modes with 0/30 stars, and only the first sub-mode and first
        // level are open. It also shows the remove-ads image, marks the first controller green,
        // shows every more-games entry with its poster, and logs a banner ad.
        Play.ToMenu();
        ChooseMode menu = Play.Find<ChooseMode>();
        Assert.True(menu.ModeAlert.enabled);
        Assert.Equal("0/30", menu.ModesStar[0].text);
        Assert.False(menu.SubModeLocks[0].enabled);
        Assert.True(menu.SubModeLocks[1].enabled);
        Assert.False(menu.LevelLocks[0].enabled);
        Assert.True(menu.LevelLocks[1].enabled);
        Assert.True(menu.RemoveAddImg.enabled);
        Assert.Equal(Green, menu.ControllerImg[0].color);
        Assert.All(menu.moreGamesObj, o => Assert.True(o.activeSelf));
        Assert.All(menu.moreGamesImage, i => Assert.NotNull(i.texture));
        Assert.True(Play.Logged("Ads: banner shown"));
    }

    [Fact]
    public void Mode_sub_mode_and_level_lead_to_loading()
    {
        Play.ToMenu();
        ChooseMode menu = Play.Find<ChooseMode>();
        // Mode 2 opens its sub-modes with the Easy product id set; the locked sub-mode 2 opens no
        // level panel.
        Play.Run("tap ModeSelect 2");
        Assert.True(menu.SubModeAlert.enabled);
        Assert.Equal("com.zenvono.medium_easy", menu.unlockEasyModeIAPButton.productId);
        Play.Run("tap SubModeClick 2");
        Assert.False(menu.LevelAlert.enabled);
        // Level 2 is locked, so the tap leaves the level panel open and the game stays in the
        // menu.
        Play.Run("tap SubModeClick 1", "tap SelectLevel 2");
        Assert.True(menu.LevelAlert.enabled);
        Assert.Equal("ChooseMode", Play.Scene);
        // Going back twice returns to the modes; after that, picking an open level loads Loading
        // with Mode 2 saved.
        Play.Run("tap BackLevel", "tap BackSubMode");
        Assert.True(menu.ModeAlert.enabled);
        Play.Run("tap ModeSelect 2", "tap SubModeClick 1", "tap SelectLevel 1");
        Assert.Equal("Loading", Play.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("Mode"));
    }

    [Fact]
    public void Menu_extras_settings_controller_exit_and_links()
    {
        Play.ToMenu();
        ChooseMode menu = Play.Find<ChooseMode>();
        // Settings plays its opening animation; choosing controller 2 saves it and marks it green.
        Play.Run("tap SettingClick");
        Assert.True(menu.SettingAlert.GetComponentInChildren<Animation>().IsPlaying("Setting"));
        Play.Run("tap ChangeController 2");
        Assert.Equal(2, PlayerPrefs.GetInt("Controller"));
        Assert.Equal(Green, menu.ControllerImg[2].color);
        // Escape raises the exit alert and No hides it; Yes, at the end, quits the host.
        Play.Run("key Escape");
        Assert.True(menu.ExitAlert.enabled);
        Play.Run("tap ExitNoClick");
        Assert.False(menu.ExitAlert.enabled);
        // These four taps open the developer page, the store page, and the poster's game (sending
        // its name to analytics). They also open the first more-games link, and the poster's Close
        // animation plays.
        Play.Run("tap MoreGame", "tap RateUs", "tap PosterClick", "tap MoreGamesURLClick 0");
        Assert.True(Play.Logged("OpenURL: https://play.google.com/store/apps/developer?id=StandIn+Games"));
        Assert.True(Play.Logged("OpenURL: https://play.google.com/store/apps/details?id=com.zenvono.realcarparking3dgame"));
        Assert.True(Play.Logged("marketing_game=City Taxi Driver"));
        Assert.True(Play.Logged("OpenURL: " + menu.moreGamesURL[0]));
        Assert.True(menu.bg.IsPlaying("Close"));
        Play.Run("tap ExitYesClick");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void Loading_sets_the_level_and_opens_it_after_three_seconds()
    {
        Play.ToMenu();
        // At 0.6 s Loading shows its text and has saved level 1's target time of 25 s and car 1;
        // about three seconds in, PlayArea opens.
        Play.Run("tap ModeSelect 1", "tap SubModeClick 1", "tap SelectLevel 1", "wait 0.6");
        Assert.Equal("LOADING..", Play.Find<Loading>().loadingText.text);
        Assert.Equal(25f, PlayerPrefs.GetFloat("TargetTime"));
        Assert.Equal(1, PlayerPrefs.GetInt("My_Car"));
        Play.Run("wait 2.5");
        Assert.Equal("PlayArea", Play.Scene);
    }

    [Fact]
    public void Level_starts_with_its_car_checkpoints_and_poster()
    {
        Play.ToLevel();
        PlayArea area = Play.Find<PlayArea>();
        CarCamera camera = Play.Find<CarCamera>();
        // Only the first checkpoint group is active. Of its four checkpoints, the first is tagged
        // as the one to reach and the second shows orange, while the third and the parking place
        // wait hidden.
        Assert.True(area.AllCheckPoint[0].gameObject.activeSelf);
        Assert.False(area.AllCheckPoint[1].gameObject.activeSelf);
        Assert.Equal(4, area.CheckPoint.Count);
        Assert.Equal("CheckPoint", area.CheckPoint[0].tag);
        Assert.Equal((Color)area.Orange, area.CheckPoint[1].GetComponent<ParticleSystem>().startColor);
        Assert.False(area.CheckPoint[2].gameObject.activeSelf);
        Assert.False(area.ParkingPlace.activeSelf);
        Assert.Equal("01", area.MissionNo[0].text);
        // Car 1, as saved by Loading, makes the second of the three cars the active one, placed at
        // its start x.
        Assert.Equal(new[] { false, true, false }, camera.ALL_Cars.Select(c => c.gameObject.activeSelf));
        Assert.Equal(-11.98785f, camera.car.position.x, 3);
        // The engine runs, recording has begun, the camera follows this car, and the in-app rewind
        // and more-games objects are shown.
        Assert.True(area.PlayerController.engineRunning);
        Assert.True(TimeKeeper.isRecording);
        Assert.Same(area.PlayerController, RCC_Camera.instance.playerCar);
        Assert.True(area.InappRewind.activeSelf);
        Assert.True(area.moreGameObj.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void Timer_runs_and_stars_fall_with_time()
    {
        Play.ToLevel();
        PlayArea area = Play.Find<PlayArea>();
        // At 26 s the timer reads 00:2x and the third star is gone; by 38 s the second star is
        // gone too.
        Play.Run("wait 26");
        Assert.StartsWith("00:2", area.TimeText.text);
        Assert.Same(area.StarTex[0], area.PlayAreaStars[2].texture);
        Assert.NotSame(area.StarTex[0], area.PlayAreaStars[1].texture);
        Play.Run("wait 12");
        Assert.Same(area.StarTex[0], area.PlayAreaStars[1].texture);
    }

    [Fact]
    public void Checkpoints_light_the_next_and_show_the_parking_place()
    {
        Play.ToLevel();
        PlayArea area = Play.Find<PlayArea>();
        // Passing a checkpoint hides it, turns the next one green, and shows the one after it and
        // the parking place; four passes bring the count to 4.
        Play.Run("enter CheckPoint");
        Assert.Equal(1, area.CurrentCheckPoint);
        Assert.False(area.CheckPoint[0].gameObject.activeSelf);
        Assert.Equal("CheckPoint", area.CheckPoint[1].tag);
        Assert.Equal((Color)area.Green, area.CheckPoint[1].GetComponent<ParticleSystem>().startColor);
        Assert.True(area.CheckPoint[2].gameObject.activeSelf);
        Assert.True(area.ParkingPlace.activeSelf);
        Play.Run("enter CheckPoint", "enter CheckPoint", "enter CheckPoint");
        Assert.Equal(4, area.CurrentCheckPoint);
    }

    [Fact]
    public void Parking_wins_and_unlocks_the_next_level()
    {
        Play.ToLevel();
        PlayArea area = Play.Find<PlayArea>();
        // Parking on level 1 wins with 3 stars, saves the score and time, opens level 2, and logs
        // the win and an interstitial video.
        Play.Park();
        Assert.True(area.GameWinAlert.enabled);
        Assert.Equal("00:25.00", area.GameWinTargetTimeTxt.text);
        Assert.Equal(3, PlayerPrefs.GetInt("111STAR"));
        Assert.Equal(int.Parse(area.GameWinScoreTxt.text), PlayerPrefs.GetInt("111BESTSCORE"));
        Assert.True(PlayerPrefs.GetFloat("111BESTTIME") > 2);
        Assert.Equal(2, PlayerPrefs.GetInt("1SubMode1UnlockLevel"));
        Assert.True(Play.Logged("Analytics event level_win (levelNo=1"));
        Assert.True(Play.Logged("Ads: interstitial video shown"));
    }

    [Fact]
    public void Crash_offers_a_rewind_and_closing_it_loses()
    {
        Play.ToLevel();
        PlayArea area = Play.Find<PlayArea>();
        // A crash shows the crash alert, ends the game and stops recording. Two seconds later a
        // rewind is offered, and closing it shows the loss with a target of 25 s and no best time.
        Play.Run("hit Obstacle");
        Assert.True(area.CrashAlert.enabled);
        Assert.True(area.GameOver);
        Assert.False(TimeKeeper.isRecording);
        Play.Run("wait 2");
        Assert.True(area.RewindAlert.enabled);
        Play.Run("tap CloseRewindClick");
        Assert.True(area.GameLossAlert.enabled);
        Assert.Equal("00:25.00", area.GameLossTargetTimeTxt.text);
        Assert.Equal("00:00.00", area.GameLossBestTimeTxt.text);
    }

    [Fact]
    public void Rewind_steps_the_cars_back_and_resumes()
    {
        Play.ToLevel();
        // The car stands for a second each at x=0, 10 and 20 before the crash, so the rewind has
        // distinct positions to step back through.
        Play.Run("drive 0 12 90", "wait 1", "drive 10 12 90", "wait 1", "drive 20 12 0", "wait 1", "hit Obstacle", "wait 2", "tap ShowAddRewind");
        Assert.True(TimeKeeper.isRewinding);
        Assert.True(Play.Logged("Ads: rewarded video watched"));
        Transform car = Play.Find<CarCamera>().car;
        // Two seconds after the rewarded video the rewind has stopped, with the car at its x=10
        // position.
        Play.Run("wait 2");
        Assert.False(TimeKeeper.isRewinding);
        Assert.Equal(10f, car.position.x, 3);
        // Slide 10 reaches the start position at index 9; resuming restarts recording for both
        // cars and clears GameOver.
        Play.Run("slide 10");
        Assert.Equal(-11.98785f, car.position.x, 3);
        Assert.Equal(9, TimeKeeper.indexVal);
        Play.Run("tap ResumeRewind");
        Assert.True(TimeKeeper.isRecording);
        Assert.False(Play.Find<PlayArea>().GameOver);
        Assert.True(Play.Find<TimeKeeper_AI>().isRecording);
    }

    [Fact]
    public void Pause_resume_and_home()
    {
        Play.ToLevel();
        PlayArea area = Play.Find<PlayArea>();
        // Pausing sets the time scale and volume to 0 after 0.4 s; resuming restores time.
        Play.Run("tap PauseClick", "wait 0.4");
        Assert.True(area.PauseAlert.enabled);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Play.Run("tap ResumeClick");
        Assert.Equal(1f, Time.timeScale);
        // Resuming straight after a pause, before 0.4 s have passed, leaves time running
        // afterwards too.
        Play.Run("tap PauseClick", "tap ResumeClick", "wait 0.4");
        Assert.Equal(1f, Time.timeScale);
        Play.Run("tap HomeClick");
        Assert.Equal("ChooseMode", Play.Scene);
        Assert.True(Play.Find<ChooseMode>().ModeAlert.enabled);
        Assert.True(Play.Logged("Ads: interstitial shown"));
    }

    [Fact]
    public void Camera_angles_and_highlight()
    {
        Play.ToLevel();
        CarCamera camera = Play.Find<CarCamera>();
        Camera interior = camera.car.GetComponentInChildren<Camera>();
        // Angle 360 gives a top-down view at distance 0 and pitch 90, and 40 switches to the car's
        // interior camera. Angle 10 returns to the follow camera at the car's configured distance.
        Play.Run("tap ChangeCameraAngle 360");
        Assert.Equal(0f, RCC_Camera.instance.TPSDistance);
        Assert.Equal(90f, RCC_Camera.instance.TPSPitchAngle);
        Play.Run("tap ChangeCameraAngle 40");
        Assert.True(interior.enabled);
        Assert.False(RCC_Camera.instance.GetComponentInChildren<Camera>().enabled);
        Play.Run("tap ChangeCameraAngle 10");
        Assert.False(interior.enabled);
        Assert.Equal(10, RCC_Camera.instance.cameraAngle);
        Assert.Equal(camera.car.GetComponent<RCC_CameraConfig>().distance, RCC_Camera.instance.TPSDistance);
        Play.Run("tap ChangeCameraColor 2");
        Assert.Equal(Green, camera.CameraImg[2].color);
        Assert.Equal(Color.white, camera.CameraImg[4].color);
    }

    [Fact]
    public void AI_car_starts_stops_for_the_player_and_resets_when_stuck()
    {
        Play.ToLevel();
        AICarDriving ai = Play.Find<AICarDriving>();
        // The AI waits for the StartCar trigger and then drives at maxTorque; entering the AI
        // trigger stops it with a 90000 brake torque.
        Assert.False(ai.IsRunnable);
        Play.Run("enter StartCar");
        Assert.True(ai.IsRunnable);
        Assert.Equal(ai.maxTorque, ai.WC[0].motorTorque);
        Play.Run("enter AICar");
        Assert.False(ai.IsRunnable);
        Assert.Equal(90000f, ai.WC[3].brakeTorque);
        // After the player leaves, the AI turns past 30 degrees and, stuck, is reset near 0 about
        // a second later, twice over; its recorder then holds a full 200 frames.
        Play.Run("exit AICar", "wait 4");
        Assert.True(ai.transform.eulerAngles.y > 30);
        Play.Run("wait 1.2");
        Assert.True(ai.transform.eulerAngles.y < 10);
        Play.Run("wait 4");
        Assert.True(ai.transform.eulerAngles.y > 30);
        Play.Run("wait 1.2");
        Assert.True(ai.transform.eulerAngles.y < 10);
        Assert.Equal(200, Play.Find<TimeKeeper_AI>().indexVal);
    }

    [Fact]
    public void What_hides_the_car_turns_see_through_and_back()
    {
        Play.ToLevel();
        GameObject obstacle = Play.Object("Obstacle");
        // With the car at (0, 3) the obstacle gets an AutoTransparent component and a see-through
        // material; at (30, 3) both are undone.
        Play.Run("drive 0 3 0", "wait 0.1");
        Assert.NotNull(obstacle.GetComponent<AutoTransparent>());
        Assert.True(obstacle.GetComponent<Renderer>().material.color.a < 1);
        Play.Run("drive 30 3 0", "wait 0.1");
        Assert.Null(obstacle.GetComponent<AutoTransparent>());
        Assert.Equal(1f, obstacle.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void UI_helpers_pedal_button_and_path()
    {
        Play.ToLevel();
        Transform pedal = Play.Find<ScaleRawimage>().transform;
        // The pedal shrinks below 0.75 while pressed and grows back above 0.98 after release. The
        // scaled button is 180 wide, and the gizmo path has four points.
        Play.Run("press", "wait 0.2");
        Assert.True(pedal.localScale.y < 0.75f);
        Play.Run("release", "wait 0.5");
        Assert.True(pedal.localScale.y > 0.98f);
        Assert.Equal(180f, Play.Find<BTScale>().GetComponent<RectTransform>().sizeDelta.x, 2);
        DrawGizmo gizmo = Play.Find<DrawGizmo>();
        gizmo.gameObject.SendMessage("OnDrawGizmos");
        Assert.Equal(4, gizmo.path.Count);
    }

    [Fact]
    public void Rewarded_video_unlocks_the_next_level()
    {
        Play.ToLevel();
        // After a loss, Next offers a free unlock. Its rewarded video saves 2 as the
        // video-unlocked level, sets Level to 2 and loads it.
        Play.Run("hit Obstacle", "wait 2", "tap CloseRewindClick", "tap NextFailedClick");
        Assert.True(Play.Find<PlayArea>().FreeUnlockAlert.enabled);
        Play.Run("tap UnlockFree");
        Assert.True(Play.Logged("Ads: rewarded video watched"));
        Assert.Equal(2, PlayerPrefs.GetInt("ShowAdd1_1Unlock"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Loading", Play.Scene);
    }

    [Fact]
    public void Purchases_set_product_ids_and_nothing_is_bought()
    {
        Play.ToMenu();
        ChooseMode menu = Play.Find<ChooseMode>();
        // Mode 1 gets its unlock-all and invincible product ids; tapping the unowned sub-mode 2
        // buys nothing.
        Play.Run("tap ModeSelect 1");
        Assert.Equal("com.zenvono.normal_unlockall", menu.unlockALLModeIAPButton.productId);
        Assert.Equal("com.zenvono.normal_deluxe", menu.unlockInvincibleModeIAPButton.productId);
        Play.Run("tap SubModeClick 2");
        Assert.Equal(0, PlayerPrefs.GetInt("1SubMode2"));
        // The loss panel's purchase button gets its product id, and the rewind price stays empty.
        Play.Run("tap SubModeClick 1", "tap SelectLevel 1", "wait 4", "hit Obstacle", "wait 2", "tap CloseRewindClick", "tap NextFailedClick");
        PlayArea area = Play.Find<PlayArea>();
        Assert.Equal("com.zenvono.normal_normal_unlockall", area.iAPButton.productId);
        Assert.Equal("", area.rewindPriceTxt.text);
    }
}
