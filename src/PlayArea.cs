/*
 * Runs one timed driving level and its on-screen menus. Start reads the chosen Mode, SubMode and
 * Level from PlayerPrefs, turns on the matching obstacle and checkpoint sets, and sets the target
 * time, the rewind allowance and which rewind panel shows. While GameOver is false, Update
 * advances the timer and dims the star icons as time thresholds pass, and EnableDisable moves the
 * active checkpoint forward. GameWinMethod scores the run, stores best results and unlocks the
 * next level. GameCrashMethod offers a TimeKeeper rewind while the allowance lasts and otherwise
 * calls GameLossMethod. The other public methods are button handlers, and those that leave the
 * scene move the AudioListener from the race camera back to "ForSound".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class PlayArea : MonoBehaviour
{

    /// <summary>
    /// The promotional panel's image, root object and target link, filled in by FetchGameImage once
    /// a texture is available.
    /// </summary>
    public RawImage moreGameImage;
    public GameObject moreGameObj;
    public string moreGameURL;

    /// <summary>
    /// Active checkpoints of the current level, in hierarchy order, rebuilt by getLevelObject;
    /// index CurrentCheckPoint is the goal the player is driving to.
    /// </summary>
    public List<Transform> CheckPoint;

    /// <summary>
    /// Per-level roots indexed by Level + (Mode - 1) * 10 - 1, and only the entry for the current
    /// level is activated.
    /// </summary>
    public Transform[] AllCheckPoint,ObstaclePoint;

    public Canvas GameWinAlert, GameLossAlert,PlayAreaAlert,PauseAlert,CrashAlert,RewindAlert;

    public Canvas NoInternetAlert,ControllerAlert,FreeUnlockAlert,TryAgainAlert,RateUsAlert;

    public Text FreeUnlockLevelTxt;

    public GameObject InappRewind,OneTimeRewindAlert,PurchaseRewind;

    public GameObject RewindObject;

    public RCC_CarControllerV3 PlayerController;
    public Text GameWinTargetTimeTxt, GameWinBestTimeTxt, GameWinScoreTxt, GameWinCurrentTimeTxt;
    public Text GameLossTargetTimeTxt,GameLossBestTimeTxt;

    public Text[] MissionNo;

    /// <summary>
    /// Crashes that may still be rewound: 1 for sub-modes 1 to 3 and 10000 otherwise, decremented
    /// on each crash that offers a rewind.
    /// </summary>
    private int OneTimeRewind = 1;
    /// <summary>
    /// True only in sub-mode 1, where a rewind must be paid for with a rewarded ad instead of
    /// starting at once.
    /// </summary>
    private bool ShowAdd = true;
    /// <summary>
    /// Set when LevelUpValueSet advanced "Level", so RetryClick and the win analytics can refer
    /// back to the level just played.
    /// </summary>
    private bool LevelRaised = false;

    public RawImage[] PlayAreaStars;

    public Texture[] StarTex;
    public RawImage GameWinStars;
    public Texture[] GameWinStarTex;

    public Slider RewindSlider;

    public RawImage GearButton;

    public Text TimeText;

    /// <summary>
    /// Seconds driven so far, accumulated from scaled deltaTime, so it stops while Time.timeScale
    /// is 0. TargetTime is the three-star limit, and Timer is its TimeSpan view used for display.
    /// </summary>
    System.TimeSpan Timer;
    float TimerCounter;
    float TargetTime;

    public bool GameOver = false;

    /// <summary>
    /// Index into CheckPoint of the checkpoint currently tagged "CheckPoint".
    /// </summary>
    public int CurrentCheckPoint = 0;

    public GameObject ParkingPlace;

    public Color32 Green, Orange;

    /// <summary>
    /// Copied from PlayerPrefs "SubMode" in Start and used to build the per-level score keys.
    /// </summary>
    public static int subMode;

    /// <summary>
    /// StarP2 is the two-star limit in whole seconds, and StarP1, half the target time, serves only
    /// to compute it.
    /// </summary>
    int Minutes, Seconds, MilliSeconds, Milli, StarP1,StarP2;

    public TimeKeeper_AI[] AI_Rewind;

    public GameObject CarSounds;

    public Text rewindPriceTxt,rewindPriceTxt1;

    public IAPButton iAPButton;

    /// <summary>
    /// Points to the most recent PlayArea whose Awake ran, so other scripts can reach this scene's
    /// instance.
    /// </summary>
    public static PlayArea instance;

    private void Awake()
	{
        instance = this;
	}

    /// <summary>
    /// Polls once per frame until the shared game-link helper has a texture, then shows it with its
    /// URL. If no texture ever arrives, the loop keeps waiting and the panel stays hidden.
    /// </summary>
    IEnumerator FetchGameImage()
    {
        while (AnalyticsManager.instance.gameURL.randomTexture == null)
        {
            yield return null;
        }
        moreGameImage.texture = AnalyticsManager.instance.gameURL.randomTexture;
        moreGameURL = AnalyticsManager.instance.gameURL.randomGameUrl;

        moreGameObj.SetActive(true);
    }

    /// <summary>
    /// Opens the link captured by FetchGameImage and logs the tap with that URL as the event value.
    /// </summary>
    public void MoreGameURLClick()
    {
        Application.OpenURL(moreGameURL);
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMarketing, moreGameURL, true);
    }

    // Start is called before the first frame update
    void Start()
	{
        // The random game is picked first so that getTexture and the waiting FetchGameImage
        // coroutine work on the same choice.
        AnalyticsManager.instance.gameURL.GetRandomGame();
        StartCoroutine(AnalyticsManager.instance.gameURL.getTexture());
        StartCoroutine(FetchGameImage());
        // PauseClick leaves time stopped at 0, so every fresh play scene begins at normal speed.
        Time.timeScale = 1;
        PlayAreaAlert.enabled = true;
        PauseAlert.enabled = false;
        GameLossAlert.enabled = false;
        GameWinAlert.enabled = false;
        CrashAlert.enabled = false;
        RewindAlert.enabled = false;
        NoInternetAlert.enabled = false;
        ControllerAlert.enabled = false;
        FreeUnlockAlert.enabled = false;
        TryAgainAlert.enabled = false;
        RateUsAlert.enabled = false;

        RewindObject.SetActive(false);
        // Runs before subMode is read because it takes the level set from PlayerPrefs "Mode" and
        // "Level" directly.
        getLevelObject();

        subMode = PlayerPrefs.GetInt("SubMode");

        RewindSlider.onValueChanged.AddListener(delegate { OnValueRewind(); });

        // Shown mission number: for sub-mode 2 and Level 3, (2 - 1) * 10 + 3 = 13, displayed as
        // "13".
        int levelNo = (((subMode - 1) * 10) + PlayerPrefs.GetInt("Level"));
        MissionNo[0].text = levelNo.ToString("00");
        MissionNo[1].text = levelNo.ToString("00");
        MissionNo[2].text = levelNo.ToString("00");

        // Sub-mode 1 uses the stored target time as is, offers one rewind through an ad, and shows
        // InappRewind until the rewind purchase flag is set. Sub-modes 2 and 3 double the target
        // time and show OneTimeRewindAlert instead. Any other sub-mode doubles the target, allows
        // 10000 rewinds and shows PurchaseRewind in both branches.
        if (subMode == 1)
        {
            OneTimeRewind = 1;
            TargetTime = PlayerPrefs.GetFloat("TargetTime");
            ShowAdd = true;
            if (PlayerPrefs.GetInt("PurchaseRewind") == 1)
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(false);
                PurchaseRewind.SetActive(true);
            }
            else
            {
                InappRewind.SetActive(true);
                OneTimeRewindAlert.SetActive(false);
                PurchaseRewind.SetActive(false);
            }
        }
        else if (subMode == 2)
        {
            OneTimeRewind = 1;
            TargetTime = (PlayerPrefs.GetFloat("TargetTime")) * 2;
            ShowAdd = false;
            if (PlayerPrefs.GetInt("PurchaseRewind") == 1)
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(false);
                PurchaseRewind.SetActive(true);
            }
            else
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(true);
                PurchaseRewind.SetActive(false);
            }
        }
        else if (subMode == 3)
        {
            OneTimeRewind = 1;
            TargetTime = (PlayerPrefs.GetFloat("TargetTime")) * 2;
            ShowAdd = false;
            if (PlayerPrefs.GetInt("PurchaseRewind") == 1)
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(false);
                PurchaseRewind.SetActive(true);
            }
            else
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(true);
                PurchaseRewind.SetActive(false);
            }
        }
        else
        {
            OneTimeRewind = 10000;
            TargetTime = (PlayerPrefs.GetFloat("TargetTime")) * 2;
            ShowAdd = false;
            if (PlayerPrefs.GetInt("PurchaseRewind") == 1)
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(false);
                PurchaseRewind.SetActive(true);
            }
            else
            {
                InappRewind.SetActive(false);
                OneTimeRewindAlert.SetActive(false);
                PurchaseRewind.SetActive(true);
            }
        }

        // The cast applies to TargetTime before the division, so a 61.5 s target gives StarP1 = 61
        // / 2 = 30 and StarP2 = 30 + 61 = 91.
        StarP1 = (int)TargetTime / 2;
        StarP2 = StarP1 + (int)TargetTime;

        // The AudioListener is moved from the persistent "ForSound" object to the race camera, so
        // only one listener is active during play. Each exit handler moves it back.
        if (GameObject.Find("ForSound"))
        {
            Destroy(GameObject.Find("ForSound").GetComponent<AudioListener>());
            FindObjectOfType<RCC_Camera>().gameObject.AddComponent<AudioListener>();
        }

        // Collects every TimeKeeper_AI present at start; the rewind slider, crash freeze and
        // resume loops act only on this list.
        TimeKeeper_AI[] aiCars = FindObjectsOfType<TimeKeeper_AI>();
        AI_Rewind = new TimeKeeper_AI[aiCars.Length];
        for (int i = 0; i < aiCars.Length; i++)
        {
            AI_Rewind[i] = aiCars[i];
        }
        // Shows the localized price of the rewind product on both price labels, and leaves them
        // unchanged when the store listener does not exist.
        if (CodelessIAPStoreListener.Instance != null)
        {
            rewindPriceTxt.text = "REWIND " + CodelessIAPStoreListener.Instance.GetProduct("com.zenvono.unlimitedrewind").metadata.localizedPriceString;
            rewindPriceTxt1.text = "REWIND " + CodelessIAPStoreListener.Instance.GetProduct("com.zenvono.unlimitedrewind").metadata.localizedPriceString;
        }

        if (GoogleMobileAdsDemoScript.Instance != null)
        {
            GoogleMobileAdsDemoScript.Instance.HideBanner();
        }
    }

    /// <summary>
    /// Both branches give the same result: the purchased-rewind panel is shown and the other two
    /// panels are hidden.
    /// </summary>
    public void PermanentRewind()
    {
        if (PlayerPrefs.GetInt("PurchaseRewind") == 1)
        {
            InappRewind.SetActive(false);
            OneTimeRewindAlert.SetActive(false);
            PurchaseRewind.SetActive(true);
        }
        else
        {
            InappRewind.SetActive(false);
            OneTimeRewindAlert.SetActive(false);
            PurchaseRewind.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the button click through the BGSound on "ForSound"; it does nothing if that object is
    /// absent.
    /// </summary>
    void BTPlay()
    {
        GameObject sound = GameObject.Find("ForSound");
        if (sound)
        {
            sound.GetComponent<BGSound>().BT_Sound_Effect();
        }
    }

    /// <summary>
    /// The slider value becomes the TimeKeeper frame index, and the player and each AI car jump to
    /// it. The slider's range is set by Rewind.
    /// </summary>
    void OnValueRewind()
    {
        TimeKeeper.indexVal = ((int)RewindSlider.value);
        TimeKeeper.Rewind();
        foreach (TimeKeeper_AI t in AI_Rewind)
        {
            t.Rewind();
        }
    }

    // Update is called once per frame
    void Update()
	{
        if (!GameOver)
        {
            Show_Timer();
            PrintStar();
        }

        // While a rewind plays, the slider follows TimeKeeper's index. Assigning a different value
        // raises onValueChanged, which runs OnValueRewind with that same index.
        if (TimeKeeper.isRewinding)
        {
            RewindSlider.value = TimeKeeper.indexVal;
        }
    }

    /// <summary>
    /// Formats as mm:ss.cc, with hundredths taken as milliseconds / 10. For 75.456 s: 1 minute, 15
    /// seconds, 456 / 10 = 45, giving "01:15.45".
    /// </summary>
    void Show_Timer()
    {
        TimerCounter += Time.deltaTime;

        Timer = TimeSpan.FromSeconds(TimerCounter);

        Minutes = Timer.Minutes;
        Seconds = Timer.Seconds;
        MilliSeconds = Timer.Milliseconds;
        Milli = MilliSeconds / 10;
        TimeText.text = Minutes.ToString("00") + ":" + Seconds.ToString("00") + "." + Milli.ToString("00");

    }

    /// <summary>
    /// Past the target the third star is dimmed, and past StarP2 the second is dimmed too. The
    /// third stays dimmed because the timer crossed the first range on the way. Nothing here
    /// restores a star texture.
    /// </summary>
    void PrintStar()
    {
        if (TimerCounter > TargetTime && (TimerCounter <= StarP2))
        {
            PlayAreaStars[2].texture = StarTex[0];
        }
        else if (TimerCounter > StarP2)
        {
            PlayAreaStars[1].texture = StarTex[0];
        }
    }

    /// <summary>
    /// Picks the obstacle and checkpoint set with index Level + (Mode - 1) * 10 - 1, so Mode 2,
    /// Level 3 selects entry 12. The set needs at least two children named "CheckPoint", each with
    /// a ParticleSystem.
    /// </summary>
    void getLevelObject()
    {
        int mode = PlayerPrefs.GetInt("Mode");
        mode = mode - 1;

        int allObjectNo = PlayerPrefs.GetInt("Level") + (mode * 10) - 1;

        ObstaclePoint[allObjectNo].gameObject.SetActive(true);
        AllCheckPoint[allObjectNo].gameObject.SetActive(true);

        // This runs after SetActive(true), so GetComponentsInChildren, which skips inactive
        // objects by default, can see the set. The filter by name also drops the root and any
        // other child objects.
        Transform[] checkPoint = AllCheckPoint[allObjectNo].GetComponentsInChildren<Transform>();

        CheckPoint = new List<Transform>();
        foreach (Transform c in checkPoint)
        {
            if (c.name == "CheckPoint")
            {
                CheckPoint.Add(c);
            }
        }

        foreach (Transform c in CheckPoint)
        {
            c.gameObject.SetActive(false);
        }

        // Starting state: the first checkpoint is the tagged, green goal, the second is a visible,
        // untagged orange preview, and the rest stay hidden.
        CheckPoint[0].gameObject.SetActive(true);
        CheckPoint[0].gameObject.tag = "CheckPoint";
        CheckPoint[0].GetComponent<ParticleSystem>().startColor = Green;
        
        CheckPoint[1].gameObject.SetActive(true);
        CheckPoint[1].gameObject.tag = "Untagged";
        CheckPoint[1].GetComponent<ParticleSystem>().startColor = Orange;
        
        // FindGameObjectWithTag only finds active objects, so the parking spot is looked up before
        // being hidden, and the field keeps the reference so EnableDisable can show it later.
        ParkingPlace = GameObject.FindGameObjectWithTag("ParkingPlace");
        if (ParkingPlace)
        {
            ParkingPlace.SetActive(false);
        }
    }

    /// <summary>
    /// Advances to the next checkpoint. The one just reached is hidden, the next becomes the tagged
    /// green goal, CurrentCheckPoint is incremented, and the one after that appears as the orange
    /// preview. The ParkingPlace appears when CurrentCheckPoint reaches Count - 3: with 6
    /// checkpoints, after the third advance 3 + 1 == 6 - 2.
    /// </summary>
    public void EnableDisable()
    {
        CheckPoint[CurrentCheckPoint].gameObject.SetActive(false);
        if (CurrentCheckPoint + 1 < CheckPoint.Count)
        {
            CheckPoint[CurrentCheckPoint + 1].tag = "CheckPoint";
            CheckPoint[CurrentCheckPoint + 1].GetComponent<ParticleSystem>().startColor = Green;
        }
        CurrentCheckPoint++;
        if (CurrentCheckPoint + 1 < CheckPoint.Count)
        {
            CheckPoint[CurrentCheckPoint + 1].gameObject.SetActive(true);
            CheckPoint[CurrentCheckPoint + 1].tag = "Untagged";
            CheckPoint[CurrentCheckPoint + 1].GetComponent<ParticleSystem>().startColor = Orange;
        }
        if (CurrentCheckPoint + 1 == CheckPoint.Count - 2)
        {
            ParkingPlace.SetActive(true);
        }
    }

    public void GameWinMethod()
    {
        // The rate prompt check reads "Level" before GameWinScore can raise it, so the prompt
        // depends on the level just won being even.
        if (PlayerPrefs.GetInt("RateClick") == 0 && PlayerPrefs.GetInt("Level") % 2 == 0)
        {
            RateUsAlert.enabled = true;
        }
        GameOver = true;
        GameWinScore();
        PlayAreaAlert.enabled = false;
        GameWinAlert.enabled = true;
        GoogleMobileAdsDemoScript.Instance.Show_I_Video();
    }

    /// <summary>
    /// Coroutine, so it must be run with StartCoroutine. When a rewind remains, it freezes the AI
    /// cars and the player, stops recording, shows the crash canvas for 1.5 s of scaled time and
    /// then the rewind choice. Otherwise it mutes the car sounds and goes to the loss screen after
    /// the same delay.
    /// </summary>
    public IEnumerator GameCrashMethod()
    {
        if (OneTimeRewind != 0)
        {
            foreach (TimeKeeper_AI t in AI_Rewind)
            {
                t.isRecording = false;
                t.GetComponent<Rigidbody>().isKinematic = true;
                t.GetComponent<AICarDriving>().IsRunnable = false;
                // StopCoroutine by name only stops the AI's "AccidentCheck" if it was started by
                // that name, and ResumeRewind starts it again the same way.
                t.GetComponent<AICarDriving>().StopCoroutine("AccidentCheck");
            }
            GameOver = true;
            TimeKeeper.isRecording = false;
            PlayerController.canControl = false;
            PlayAreaAlert.enabled = false;
            CrashAlert.enabled = true;
            yield return new WaitForSeconds(1.5f);
            CrashAlert.enabled = false;
            RewindAlert.enabled = true;
            OneTimeRewind--;
        }
        else
        {
            CarSounds.SetActive(false);
            CrashAlert.enabled = true;
            yield return new WaitForSeconds(1.5f);
            CrashAlert.enabled = false;
            GameLossMethod();
        }
        StopCoroutine("GameCrashMethod");
    }

    /// <summary>
    /// Ends the run: the timer stops through GameOver, the loss times are filled in, and an
    /// interstitial video is requested.
    /// </summary>
    public void GameLossMethod()
    {
        GameOver = true;
        GameLossScore();
        PlayAreaAlert.enabled = false;
        GameLossAlert.enabled = true;
        GoogleMobileAdsDemoScript.Instance.Show_I_Video();
    }

    /// <summary>
    /// Keys join Mode, subMode and Level with a suffix, so Mode 1, sub-mode 2, Level 3 gives
    /// "123STAR". Stars come from the final time: up to TargetTime gives 3, up to StarP2 gives 2,
    /// anything slower gives 1.
    /// </summary>
    void GameWinScore()
    {
        int mode = PlayerPrefs.GetInt("Mode");
        string starScorePrefs = (mode.ToString() + subMode.ToString() + PlayerPrefs.GetInt("Level").ToString() + "STAR");
        string bestTimePrefs = (mode.ToString() + subMode.ToString() + PlayerPrefs.GetInt("Level").ToString() + "BESTTIME");
        string bestScorePrefs = (mode.ToString() + subMode.ToString() + PlayerPrefs.GetInt("Level").ToString() + "BESTSCORE");

        int star = 0;
        int score = 0;

        if (TimerCounter <= TargetTime)
        {
            star = 3;
            GameWinStars.texture = GameWinStarTex[2];
            // Random.Range with integers excludes the upper bound, giving a multiplier from 45 to
            // 49. For 40.7 s, 3 stars and 47, the score is 40 * 3 * 47 = 5640.
            score = (int)TimerCounter * star * UnityEngine.Random.Range(45, 50);
        }
        else if (TimerCounter <= StarP2)
        {
            star = 2;
            GameWinStars.texture = GameWinStarTex[1];
            score = (int)TimerCounter * star * UnityEngine.Random.Range(25, 35);
        }
        else
        {
            star = 1;
            GameWinStars.texture = GameWinStarTex[0];
            score = (int)TimerCounter * star * UnityEngine.Random.Range(15, 25);
        }

        // Best score and star count are only ever raised, never lowered.
        if (score > PlayerPrefs.GetInt(bestScorePrefs))
        {
            PlayerPrefs.SetInt(bestScorePrefs, score);
        }

        if (star > PlayerPrefs.GetInt(starScorePrefs))
        {
            PlayerPrefs.SetInt(starScorePrefs, star);
        }

        // A stored best time of 0 counts as "no best yet", so the first win is always saved, and
        // later wins replace it only when faster.
        if (PlayerPrefs.GetFloat(bestTimePrefs) == 0)
        {
            PlayerPrefs.SetFloat(bestTimePrefs, TimerCounter);
        }else if (TimerCounter < PlayerPrefs.GetFloat(bestTimePrefs))
        {
            PlayerPrefs.SetFloat(bestTimePrefs, TimerCounter);
        }
        TimeSpan BestTime = TimeSpan.FromSeconds(PlayerPrefs.GetFloat(bestTimePrefs));
        int BestTimeMin = BestTime.Minutes;
        int BestTimeSec = BestTime.Seconds;
        int BestTimeMS = BestTime.Milliseconds / 10;
        GameWinBestTimeTxt.text = BestTimeMin.ToString("00") + ":" + BestTimeSec.ToString("00") + "." + BestTimeMS.ToString("00");


        GameWinCurrentTimeTxt.text = TimeText.text;
        GameWinScoreTxt.text = score.ToString();
        TimeSpan gameWinTargetTime = TimeSpan.FromSeconds(TargetTime);
        int gWMin = gameWinTargetTime.Minutes;
        int gwSec = gameWinTargetTime.Seconds;
        int gwMS = gameWinTargetTime.Milliseconds / 10;
        GameWinTargetTimeTxt.text = gWMin.ToString("00") + ":" + gwSec.ToString("00") + "." + gwMS.ToString("00");
        // Runs after the score keys were built from the old Level, so these records belong to the
        // level just completed.
        LevelUpValueSet();
        // Subtracting one when the level was raised reports the level that was won, not the newly
        // selected one.
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapWin, (PlayerPrefs.GetInt("Level") - (LevelRaised ? 1 : 0)).ToString(), false);
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapWinTime, GameWinTargetTimeTxt.text, false);
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapWinScore, GameWinScoreTxt.text, false);
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapWinStar, star.ToString(), true);
    }

    /// <summary>
    /// Shows the stored best time, or 00:00.00 when none exists, next to the target time, then logs
    /// the failure.
    /// </summary>
    void GameLossScore()
    {
        string bestTimePrefs = (PlayerPrefs.GetInt("Mode").ToString() + subMode.ToString() + PlayerPrefs.GetInt("Level").ToString() + "BESTTIME");

        TimeSpan BestTime = TimeSpan.FromSeconds(PlayerPrefs.GetFloat(bestTimePrefs));
        int BestTimeMin = BestTime.Minutes;
        int BestTimeSec = BestTime.Seconds;
        int BestTimeMS = BestTime.Milliseconds / 10;
        GameLossBestTimeTxt.text = BestTimeMin.ToString("00") + ":" + BestTimeSec.ToString("00") + "." + BestTimeMS.ToString("00");

        TimeSpan gameLossTargetTime = TimeSpan.FromSeconds(TargetTime);
        int gLMin = gameLossTargetTime.Minutes;
        int gLSec = gameLossTargetTime.Seconds;
        int gLMS = gameLossTargetTime.Milliseconds / 10;
        GameLossTargetTimeTxt.text = gLMin.ToString("00") + ":" + gLSec.ToString("00") + "." + gLMS.ToString("00");
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapFailed, PlayerPrefs.GetInt("Level").ToString(), false);
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapFailedTime, GameLossTargetTimeTxt.text, true);
    }

    /// <summary>
    /// Moves "Level" forward unless it is already 10, and raises the per-mode unlock record, for
    /// example "1SubMode2UnlockLevel", to the new level when it is higher. At Level 10 the level
    /// stays 10 and only the record is checked.
    /// </summary>
    void LevelUpValueSet()
    {
        if (PlayerPrefs.GetInt("Level") < 10)
        {
            PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
            LevelRaised = true;
        }
        string key = (PlayerPrefs.GetInt("Mode") + "SubMode" + PlayerPrefs.GetInt("SubMode") + "UnlockLevel");

        if (PlayerPrefs.GetInt("Level") > PlayerPrefs.GetInt(key))
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt("Level"));
        }
    }

    /// <summary>
    /// Undoes the level advance from a win so "Loading" replays the same level. LoadScene finishes
    /// later, so the lines after it still run in this scene.
    /// </summary>
    public void RetryClick()
    {
        BTPlay();
        if (LevelRaised)
        {
            PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") - 1);
        }
        SceneManager.LoadScene("Loading");
        Time.timeScale = 1;
        AudioListener.volume = 1;
        if (GameObject.Find("ForSound"))
        {
            Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
            GameObject.Find("ForSound").AddComponent<AudioListener>();
        }
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "retry", true);
    }

    /// <summary>
    /// Only acts while a next level (at most 10) exists. The next level loads if the unlock record
    /// reaches it, or if the "ShowAdd&lt;mode&gt;_&lt;subMode&gt;Unlock" value equals it. Otherwise
    /// the purchase product is set and the unlock offer is shown. At Level 10 only the analytics
    /// event is logged.
    /// </summary>
    public void NextFailedClick()
    {
        BTPlay();
        string key = (PlayerPrefs.GetInt("Mode") + "SubMode" + PlayerPrefs.GetInt("SubMode") + "UnlockLevel");
        if (PlayerPrefs.GetInt("Level") + 1 <= 10)
        {
            if (PlayerPrefs.GetInt("Level") + 1 <= PlayerPrefs.GetInt(key))
            {
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);

                if (GameObject.Find("ForSound"))
                {
                    Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
                    GameObject.Find("ForSound").AddComponent<AudioListener>();
                }

                SceneManager.LoadScene("Loading");
            }
            else if (PlayerPrefs.GetInt("ShowAdd" + PlayerPrefs.GetInt("Mode") + "_" + PlayerPrefs.GetInt("SubMode") + "Unlock") == PlayerPrefs.GetInt("Level") + 1)
            {
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
                
                if (GameObject.Find("ForSound"))
                {
                    Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
                    GameObject.Find("ForSound").AddComponent<AudioListener>();
                }

                SceneManager.LoadScene("Loading");
            }
            else
            {
                BuyProductID();
                FreeUnlockLevelTxt.text = "UNLOCK MISSION " + (PlayerPrefs.GetInt("Level") + 1) + " FOR";
                FreeUnlockAlert.enabled = true;
            }
        }
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "next", true);
    }

    public void CloseFreeUnlock()
    {
        BTPlay();
        FreeUnlockAlert.enabled = false;
    }

    /// <summary>
    /// When online and a "GogleAds" object exists, stores the next level under
    /// "Unlock&lt;mode&gt;_&lt;subMode&gt;" and then requests a rewarded ad. When offline, it shows
    /// the no-internet alert instead.
    /// </summary>
    public void UnlockFree()
    {
        BTPlay();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NoInternetAlert.enabled = true;
        }
        else
        {
            if (GameObject.Find("GogleAds"))
            {
                int mode = PlayerPrefs.GetInt("Mode");
                int subMode = PlayerPrefs.GetInt("SubMode");
                PlayerPrefs.SetInt("Unlock" + mode + "_" + subMode, (PlayerPrefs.GetInt("Level") + 1));
                GoogleMobileAdsDemoScript.Instance.Show_R();
                AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapFailed, "UnlockFree", true);
            }
        }
    }

    /// <summary>
    /// Sets the IAP button's product for the current Mode (1 to 3) and SubMode (1 to 4). Any other
    /// combination leaves the previous productId in place.
    /// </summary>
    public void BuyProductID()
    {
        int i_mode = PlayerPrefs.GetInt("Mode");
        int i_subMode = PlayerPrefs.GetInt("SubMode");
        if (i_mode == 1)
        {
            if (i_subMode == 1)
            {
                iAPButton.productId = "com.zenvono.normal_normal_unlockall";
            }
            else if (i_subMode == 2)
            {
                iAPButton.productId = "com.zenvono.normal_easy_unlockall";
            }
            else if (i_subMode == 3)
            {
                iAPButton.productId = "com.zenvono.normal_fun_unlockall";
            }
            else if (i_subMode == 4)
            {
                iAPButton.productId = "com.zenvono.normal_invincible_unlockall";
            }
        }
        else if (i_mode == 2)
        {
            if (i_subMode == 1)
            {
                iAPButton.productId = "com.zenvono.medium_normal_unlockall";
            }
            else if (i_subMode == 2)
            {
                iAPButton.productId = "com.zenvono.medium_easy_unlockall";
            }
            else if (i_subMode == 3)
            {
                iAPButton.productId = "com.zenvono.medium_fun_unlockall";
            }
            else if (i_subMode == 4)
            {
                iAPButton.productId = "com.zenvono.medium_invincible_unlockall";
            }
        }
        else if (i_mode == 3)
        {
            if (i_subMode == 1)
            {
                iAPButton.productId = "com.zenvono.hard_normal_unlockall";
            }
            else if (i_subMode == 2)
            {
                iAPButton.productId = "com.zenvono.hard_easy_unlockall";
            }
            else if (i_subMode == 3)
            {
                iAPButton.productId = "com.zenvono.hard_fun_unlockall";
            }
            else if (i_subMode == 4)
            {
                iAPButton.productId = "com.zenvono.hard_invincible_unlockall";
            }
        }
    }

    /// <summary>
    /// The pause canvas appears at once, but time stops only after a 0.3 s Invoke, which runs on
    /// scaled time that is still moving.
    /// </summary>
    public void PauseClick()
    {
        BTPlay();
        PauseAlert.enabled = true;
        Invoke("TimeZero", 0.3f);
        AudioListener.volume = 0;
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "Pause", true);
    }

    void TimeZero()
    {
        Time.timeScale = 0f;
    }

    public void ResumeClick()
    {
        BTPlay();
        PauseAlert.enabled = false;
        // Cancelling the pending TimeZero stops a resume within 0.3 s of pausing from being
        // followed by time freezing again.
        CancelInvoke("TimeZero");
        Time.timeScale = 1;
        AudioListener.volume = 1;
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "Resume", true);
    }
    /// <summary>
    /// Unlike RetryClick, this keeps "Level" as it is, so after a win it loads the newly advanced
    /// level.
    /// </summary>
    public void RestartClick()
    {
        BTPlay();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        if (GameObject.Find("ForSound"))
        {
            Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
            GameObject.Find("ForSound").AddComponent<AudioListener>();
        }
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "Restart", true);
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// HomeClick, ChooseLevelClick and ChooseSubModeClick differ in the ChooseMode.ModeSelectNo
    /// value they set before loading "ChooseMode" (1, 3 and 2), and only this one also shows the
    /// banner again.
    /// </summary>
    public void HomeClick()
    {
        BTPlay();
        ChooseMode.ModeSelectNo = 1;
        Time.timeScale = 1;
        AudioListener.volume = 1;
        GoogleMobileAdsDemoScript.Instance.Show_I();
        GoogleMobileAdsDemoScript.Instance.ShowBanner();
        if (GameObject.Find("ForSound"))
        {
            Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
            GameObject.Find("ForSound").AddComponent<AudioListener>();
        }
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "Home", true);
        PlayerPrefs.SetInt("RateOpen", 1);
        SceneManager.LoadScene("ChooseMode");
    }
    public void ChooseLevelClick()
    {
        BTPlay();
        ChooseMode.ModeSelectNo = 3;
        Time.timeScale = 1;
        AudioListener.volume = 1;
        if (GameObject.Find("ForSound"))
        {
            Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
            GameObject.Find("ForSound").AddComponent<AudioListener>();
        }
        GoogleMobileAdsDemoScript.Instance.Show_I();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "ChooseLevel", true);
        PlayerPrefs.SetInt("RateOpen", 1);
        SceneManager.LoadScene("ChooseMode");
    }

    public void ChooseSubModeClick()
    {
        BTPlay();
        ChooseMode.ModeSelectNo = 2;
        Time.timeScale = 1;
        AudioListener.volume = 1;
        if (GameObject.Find("ForSound"))
        {
            Destroy(FindObjectOfType<RCC_Camera>().gameObject.GetComponent<AudioListener>());
            GameObject.Find("ForSound").AddComponent<AudioListener>();
        }
        GoogleMobileAdsDemoScript.Instance.Show_I();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "ChooseSubMode", true);
        PlayerPrefs.SetInt("RateOpen", 1);
        SceneManager.LoadScene("ChooseMode");
    }

    public void RateLaterClick()
    {
        BTPlay();

        RateUsAlert.enabled = false;
    }

    /// <summary>
    /// Turning down the rewind ends the run as a loss.
    /// </summary>
    public void CloseRewindClick()
    {
        BTPlay();
        RewindAlert.enabled = false;
        GameLossMethod();
    }

    /// <summary>
    /// In sub-mode 1 a rewind needs an internet connection and a rewarded ad. This method then only
    /// sets "Rewind" to 1 and shows the ad, and does not start the rewind itself. In other
    /// sub-modes the rewind starts at once.
    /// </summary>
    public void ShowAddRewind()
    {
        BTPlay();
        if (ShowAdd)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                NoInternetAlert.enabled = true;
            }
            else
            {
                PlayerPrefs.SetInt("Rewind", 1);
                GoogleMobileAdsDemoScript.Instance.Show_R();
                AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "WatchVideoResume", true);
            }
        }
        else
        {
            BTPlay();
            Rewind();
        }
    }

    public void CloseInternetAlert()
    {
        BTPlay();
        NoInternetAlert.enabled = false;
    }

    public void CloseTryAgainAlert()
    {
        BTPlay();
        TryAgainAlert.enabled = false;
    }

    /// <summary>
    /// Steps every recorder back one frame and starts playback. The slider spans 1 to the player's
    /// index, and each recorder's rewindTill is half its index. Example: index 200 becomes 199, the
    /// slider max is 199 and rewindTill is 99.
    /// </summary>
    public void Rewind()
    {
        RCC_Settings.Instance.dontUseSkidmarks = true;
        foreach (TimeKeeper_AI tAI in AI_Rewind)
        {
            tAI.indexVal = tAI.indexVal - 1;
            tAI.isRewinding = true;
            tAI.GetComponent<AICarDriving>().IsRunnable = true;
            tAI.GetComponent<AICarDriving>().isRewinding = true;
            tAI.rewindTill = tAI.indexVal / 2;
        }
        TimeKeeper.indexVal--;
        RewindSlider.minValue = 1;
        RewindSlider.maxValue = TimeKeeper.indexVal;
        TimeKeeper.rewindTill = TimeKeeper.indexVal / 2;
        
        TimeKeeper.isRewinding = true;
        GameLossAlert.enabled = false;
        RewindAlert.enabled = false;
        PlayAreaAlert.enabled = true;
        RewindObject.SetActive(true);
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "ResumeSuccess", true);
    }

    /// <summary>
    /// Returns control after a rewind: AI physics, driving and accident checks restart and the
    /// recorders are reset. Because GameOver becomes false, the timer resumes from the time already
    /// counted.
    /// </summary>
    public void ResumeRewind()
    {
        BTPlay();
        CarSounds.SetActive(true);
        foreach (TimeKeeper_AI t in AI_Rewind)
        {
            t.GetComponent<Rigidbody>().isKinematic = false;
            t.Reset();
            t.GetComponent<AICarDriving>().IsRunnable = true;
            t.GetComponent<AICarDriving>().isRewinding = false;
            t.GetComponent<AICarDriving>().StartCoroutine("AccidentCheck");
        }
        Time.timeScale = 1;
        GameOver = false;
        RewindObject.SetActive(false);
        PlayerController.canControl = true;
        PlayerController.GetComponent<Rigidbody>().isKinematic = false;
        TimeKeeper.Reset();
    }

    public void MoreGame()
    {
        BTPlay();
        GoogleMobileAdsDemoScript.Instance.MoreGames();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "MoreGame", true);
    }

    public void RateUs()
    {
        BTPlay();
        GoogleMobileAdsDemoScript.Instance.RateUs();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "RateUs", true);
        PlayerPrefs.SetInt("RateClick", 1);
        if (RateUsAlert.enabled)
        {
            RateUsAlert.enabled = false;
        }
    }
    
    /// <summary>
    /// The button's pivot doubles as the gear state. At (0.125, -0.5) it flips to 1.5 and starts
    /// ChangeGear with -1, and otherwise it flips back and starts ChangeGear with 0.
    /// </summary>
    public void GearClick()
    {
        BTPlay();
        PlayerController.semiAutomaticGear = true;
        if (GearButton.rectTransform.pivot == new Vector2(0.125f, -0.5f))
        {
            GearButton.rectTransform.pivot = new Vector2(0.125f, 1.5f);
            PlayerController.StartCoroutine("ChangeGear", -1);
            PlayerController.NGear = false;
        }
        else
        {
            GearButton.rectTransform.pivot = new Vector2(0.125f, -0.5f);
            PlayerController.StartCoroutine("ChangeGear", 0);
            PlayerController.NGear = false;
        }
    }

    /// <summary>
    /// Opens the controls panel and logs the tap. ControllCloseClick hides it again.
    /// </summary>
    public void ControllClick()
    {
        BTPlay();
        ControllerAlert.enabled = true;
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "Controll", true);
    }

    public void ControllCloseClick()
    {
        BTPlay();
        ControllerAlert.enabled = false;
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapPlayArea, "ControllClose", true);
    }
}
