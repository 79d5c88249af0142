/*
 * Drives the main menu: a mode panel, a sub-mode panel and a level panel, plus settings, exit and
 * no-internet dialogs, switched by enabling their canvases. Progress lives in PlayerPrefs under
 * keys built from numbers. "{mode}SubMode{sub}" is 1 when a sub-mode is open,
 * "{mode}SubMode{sub}UnlockLevel" holds the highest playable level, and "{mode}{sub}{level}STAR"
 * and "BESTSCORE" keys hold per-level results. Start seeds first-run unlocks, fills the star,
 * score and lock displays, and loads random cross-promotion images. Click handlers then move
 * between panels using Mode and SubMode, set up purchase buttons and log each tap through
 * AnalyticsManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public class ChooseMode : MonoBehaviour
{
    /// <summary>
    /// Filled in Start in the same order as moreGamesImage, so image slot i opens moreGamesURL[i].
    /// </summary>
    public List <string> moreGamesURL = new List<string>();
    public Animation bg;
    public RawImage posterImage;
	public RawImage[] moreGamesImage;
	public GameObject[] moreGamesObj;

    public Canvas ModeAlert,SubModeAlert,LevelAlert,SettingAlert,NoInternetAlert,ExitAlert;

    public Text[]  ModesStar,LevelScores;
    public RawImage[] LevelStars;

    public Texture[] StarTex;
    public RawImage[] ControllerImg,SoundOn_Off,MusicOn_Off,SubModeLocks,LevelLocks;
    public RawImage RemoveAddImg;
    /// <summary>
    /// Current mode (1 to 3) and sub-mode; every PlayerPrefs key helper below reads these two
    /// fields.
    /// </summary>
    public int Mode = 1;
    private int SubMode = 1;
    public IAPButton unlockALLModeIAPButton, unlockEasyModeIAPButton, unlockFunModeIAPButton, unlockInvincibleModeIAPButton;

    public static ChooseMode instance;
    /// <summary>
    /// Static, so its value outlives this object; CheckMode opens the mode panel for 1, the
    /// sub-mode panel for 2 and the level panel for 3.
    /// </summary>
    public static int ModeSelectNo = 1;

     /// <summary>
     /// A newer menu object replaces any earlier one in instance; nothing here guards against
     /// copies.
     /// </summary>
     void Awake()
     {
         instance=this;
     }

    // Use this for initialization
    void Start ()
	{
        // First launch: sub-mode 1 and its first level of each mode are open; the rest is bought or won.
        if (PlayerPrefs.GetInt("1SubMode1") == 0)
        {
            // Modes 1 to 3 each get sub-mode 1 and level 1. The check of "1SubMode1" alone
            // decides, since GetInt returns 0 for a missing key.
            for (int m = 1; m < 4; m++)
            {
                PlayerPrefs.SetInt(m + "SubMode1", 1);
                PlayerPrefs.SetInt(m + "SubMode1UnlockLevel", 1);
            }
        }

        // Indices into the parallel gameURL and gameImageURL lists; each pick is removed, so no
        // game shows twice.
        List<int> allGamesInt = new List<int>();
		for (int i = 0; i < AnalyticsManager.instance.gameURL.gameURL.Count; i++)
	    {
	    	allGamesInt.Add(i);
	    }

		for (int i = 0; i < moreGamesImage.Length; i++)
		{
			// Random.Range with int bounds excludes the upper bound, so the index is valid while
			// the list is non-empty. There must be at least as many games as image slots, or
			// allGamesInt runs empty and indexing it throws.
			int UniqueIndex = Random.Range(0, allGamesInt.Count);
			if (UniqueIndex == allGamesInt.Count)
				UniqueIndex = Random.Range(0, allGamesInt.Count - 1);
			StartCoroutine(moreGames(moreGamesImage[i], AnalyticsManager.instance.gameURL.gameImageURL[allGamesInt[UniqueIndex]],moreGamesObj[i]));
			moreGamesURL.Add(AnalyticsManager.instance.gameURL.gameURL[allGamesInt[UniqueIndex]]);
			allGamesInt.RemoveAt(UniqueIndex);
		}

        // Resets the time scale to 1, so scaled-time waits such as the one in ShowAdd can advance.
        Time.timeScale=1;
        // These displays read Mode and SubMode as they stand before the reset to 1 just below.
        SetModeStars();       
        SetLevelScore();      
        SetLevelStars();
        CheckMode();
        SetSubModeLocks();
        ClearUnlock();

        Mode=1;
        SubMode=1;
       
        // Remove_Add of 0, which is also the value for a missing key, shows the image.
        if(PlayerPrefs.GetInt("Remove_Add")==0)
            RemoveAddImg.enabled=true;
        else
            RemoveAddImg.enabled=false;

        // Clears the highlight on all controller buttons, then marks the stored choice; a missing
        // "Controller" key marks the first one.
        foreach(RawImage ri in ControllerImg)
            ri.color= new Color32(255, 255, 255, 255);
            ControllerImg[PlayerPrefs.GetInt("Controller")].color= new Color32(104, 255, 0, 255);

        StartCoroutine("ShowAdd");

        // On the first run, the toggles Music and ChangeSound flip the stored 0 to 1, which turns
        // music and sound on and saves that. Later runs use Music1 and ChangeSound1, which only
        // show the saved state.
        if(PlayerPrefs.GetInt("FirstTimeSound")==0)
        {
            Music();
            ChangeSound();
            PlayerPrefs.SetInt("FirstTimeSound",123456);
        }
        else
        {
            Music1();
            ChangeSound1();
        }
    }   
 

    /// <summary>
    /// The slot stays hidden unless the texture downloads without error; the using block disposes
    /// the request either way.
    /// </summary>
    IEnumerator moreGames(RawImage rawImage, string URL, GameObject game)
    {
        game.SetActive(false);
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(URL))
        {
            yield return www.SendWebRequest();
            if (string.IsNullOrEmpty(www.error))
            {
                rawImage.texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                game.SetActive(true);
            }
            else
                Debug.LogWarning("error:" + www.error);
        }
        yield return null;
    }
    
    // This function is used to set URL, Means when user click on more game link then app will be redirect to particular URL
    public void MoreGamesURLClick(int URLNo)
	{
	    // URLNo must be below the number of slots filled in Start.
	    Application.OpenURL(moreGamesURL[URLNo]);
	    AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMarketing, moreGamesURL[URLNo], true);
	}

    public void ClosePoster()
    {
        BTPlay();
        bg.Play("Close"); 
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMarketing, "Close", true);
    }

    public void PosterClick()
    {
        BTPlay();
        Application.OpenURL(GoogleMobileAdsDemoScript.Instance.applinkURL);
        bg.Play("Close"); 
        GoogleMobileAdsDemoScript.Instance.ShowBanner();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMarketing, GoogleMobileAdsDemoScript.Instance.marketingAppName, true);
    }
    /// <summary>
    /// Toggles background music: a stored SoundImage of 0 starts playing and stores 1, and 1 stops
    /// it and stores 0. The two MusicOn_Off images show the new state. Nothing happens if no
    /// "ForSound" object exists.
    /// </summary>
    public void Music()
    {
     GameObject go =  GameObject.Find("ForSound");
     if(go)
        {
           BGSound  script = go.GetComponent<BGSound>();
            if(PlayerPrefs.GetInt("SoundImage")==0)
            {
                script.Play_BG_Sound();
                MusicOn_Off[0].enabled=true;
                MusicOn_Off[1].enabled=false;
                PlayerPrefs.SetInt("SoundImage",1);
            }
            else
            {
                script.Stop_BG_Sound();
                MusicOn_Off[0].enabled=false;
                MusicOn_Off[1].enabled=true;
                PlayerPrefs.SetInt("SoundImage",0);
            }
        }
    }

    /// <summary>
    /// Applies the saved SoundImage value without changing it.
    /// </summary>
    public void Music1()
    {
     GameObject go =  GameObject.Find("ForSound");
     if(go)
        {
           BGSound  script = go.GetComponent<BGSound>();
           if(PlayerPrefs.GetInt("SoundImage")==0)
            {
                script.Stop_BG_Sound();
                MusicOn_Off[0].enabled=false;
                MusicOn_Off[1].enabled=true;
            }
            else
            {
                script.Play_BG_Sound();
                MusicOn_Off[0].enabled=true;
                MusicOn_Off[1].enabled=false;
            }
        }
    }
    
    /// <summary>
    /// Toggles the stored SoundImage1 flag and its two images only; no audio is touched here.
    /// </summary>
    public void ChangeSound()
    {
        if(PlayerPrefs.GetInt("SoundImage1")==0)
        {
            SoundOn_Off[0].enabled=true;
            SoundOn_Off[1].enabled=false;
            PlayerPrefs.SetInt("SoundImage1",1);
        }
        else
        {
            SoundOn_Off[0].enabled=false;
            SoundOn_Off[1].enabled=true;
            PlayerPrefs.SetInt("SoundImage1",0);
        }
    }

    
    /// <summary>
    /// Shows the saved SoundImage1 state without changing it.
    /// </summary>
    public void ChangeSound1()
    {
        if(PlayerPrefs.GetInt("SoundImage1")==0)
        {
            SoundOn_Off[0].enabled=false;
            SoundOn_Off[1].enabled=true;
        }
        else
        {
            SoundOn_Off[0].enabled=true;
            SoundOn_Off[1].enabled=false;
        }
    }

    /// <summary>
    /// Waits 0.2 seconds of scaled time before showing the banner.
    /// </summary>
    IEnumerator ShowAdd()
    {
        yield return new WaitForSeconds (0.2f);
        GoogleMobileAdsDemoScript.Instance.ShowBanner();
    }
    void BTPlay()
    {
     GameObject go =  GameObject.Find("ForSound");
     if(go)
        {
           BGSound  script = go.GetComponent<BGSound>();
           script.BT_Sound_Effect();
        }
    }

    /// <summary>
    /// Values other than 1 to 3 leave the three panels as they were; the no-internet and exit
    /// dialogs are closed in every case.
    /// </summary>
    void CheckMode()
    {
        if(ModeSelectNo==1)
        {
            ModeAlert.enabled=true;
            SubModeAlert.enabled=false;
            LevelAlert.enabled=false;
        }
        else if( ModeSelectNo==2)
        {
            ModeAlert.enabled=false;
            SubModeAlert.enabled=true;
            LevelAlert.enabled=false;
        }
        else if( ModeSelectNo==3)
        {
            ModeAlert.enabled=false;
            SubModeAlert.enabled=false;
            LevelAlert.enabled=true;
        }
        
        NoInternetAlert.enabled=false;
        ExitAlert.enabled=false;
    }
    /// <summary>
    /// For each mode, sums stars over the ten levels of every sub-mode 1 to 4 whose unlock level is
    /// at least 1. The total is shown against 30 per such sub-mode, three per level. Example: mode
    /// 1 with sub-modes 1 and 2 open and 12 stars shows "12/60". The key for mode 1, sub-mode 2,
    /// level 10 is "1210STAR".
    /// </summary>
    void SetModeStars()
    {
        int Stars=0,count=0;
        for(int i=1;i<4;i++)
        {
            for(int j=1;j<5;j++)
            {
                if(PlayerPrefs.GetInt(i+"SubMode"+j+"UnlockLevel")>=1)
                { 
                   for(int k=1;k<=10;k++)
                   {
                       string str;
                       str=i+""+j+k+"STAR";
                       Stars+=PlayerPrefs.GetInt(str);
                   }
                 count++;
                }
            }
        ModesStar[i-1].text = Stars+"/"+(count*30);
        Stars=0;
        count=0;
     }  
    }
    /// <summary>
    /// Locks every level icon, then unlocks the first UnlockLevel of them for the current mode and
    /// sub-mode. The stored value must not exceed LevelLocks.Length, or indexing throws.
    /// </summary>
    public void ClearUnlock()
    {
        for (int i=0;i<LevelLocks.Length;i++)
        {
            LevelLocks[i].enabled=true;
        }

        int UnlockedLevel=PlayerPrefs.GetInt(Mode+"SubMode"+SubMode+"UnlockLevel");
        for (int i=0;i<UnlockedLevel;i++)
        {
            LevelLocks[i].enabled=false;
        }
    }
    /// <summary>
    /// StarTex is indexed by the stored star count, so it needs an entry for every count from 0 to
    /// the highest one saved.
    /// </summary>
    void SetLevelStars()
    {
        for (int i=1;i<=LevelStars.Length;i++)
        {
            int Stars=PlayerPrefs.GetInt(""+Mode+SubMode+i+"STAR");
            
            LevelStars[i-1].texture = StarTex[Stars];
            
        }
    }
    /// <summary>
    /// A missing BESTSCORE key shows as 0.
    /// </summary>
    void SetLevelScore()
    {
        
        for (int i=1;i<=LevelScores.Length;i++)
        {
            int Scores=PlayerPrefs.GetInt(""+Mode+SubMode+i+"BESTSCORE");
      
            LevelScores[i-1].text = Scores.ToString();
        }
    }

    /// <summary>
    /// Checks sub-modes 1 to 5 of the current mode, so SubModeLocks needs at least five entries.
    /// </summary>
    public void SetSubModeLocks()
    {
        for(int i=1; i<6; i++)
        {
            if(PlayerPrefs.GetInt(Mode+"SubMode"+i)==1)
                SubModeLocks[i-1].enabled=false;
            else
                SubModeLocks[i-1].enabled=true;
        }
    }

    /// <summary>
    /// Escape, which is also the Android back button, opens the exit dialog.
    /// </summary>
    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
            ExitAlert.enabled=true;
    }

    /// <summary>
    /// The event is sent with fireImmediate before Quit, so it is not left pending.
    /// </summary>
    public void ExitYesClick()
    {
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapSplash, "ExitYes", true);
        Application.Quit();
    }
    public void ExitNoClick()
    {
        BTPlay();
        ExitAlert.enabled=false;
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapSplash, "ExitNo", true);
    }

    /// <summary>
    /// Stores the mode, moves to the sub-mode panel, refreshes its locks and sets up the purchase
    /// buttons for the new Mode; the banner is hidden on this panel.
    /// </summary>
    public void ModeSelect(int ModeNo)
    {
        BTPlay();
        PlayerPrefs.SetInt("Mode",ModeNo);
        Mode = ModeNo;
        ModeAlert.enabled=false;
        SubModeAlert.enabled=true;
        SetSubModeLocks();
        GoogleMobileAdsDemoScript.Instance.HideBanner();

        UnlockAllSubModes();

        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMode, "" + ModeNo, true);
    }

    /// <summary>
    /// SubMode changes even when the chosen sub-mode is locked; in that case the panel stays as it
    /// is and nothing else happens.
    /// </summary>
    public void SubModeClick(int SubModeNo)
    {
        BTPlay();
        SubMode=SubModeNo;
        if(PlayerPrefs.GetInt(Mode+"SubMode"+SubModeNo)==1)
        {
            SetLevelStars();
            SetLevelScore();
            SubModeAlert.enabled=false;
            LevelAlert.enabled=true;
            GoogleMobileAdsDemoScript.Instance.ShowBanner();
            PlayerPrefs.SetInt("SubMode",SubModeNo);
            SubMode=SubModeNo;
            ClearUnlock();
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMode, "" + Mode + "SubMode" + SubModeNo, true);
        }
    }

    /// <summary>
    /// Sets product IDs on the four purchase buttons for the current Mode. While sub-mode 5 is not
    /// open, each of sub-modes 2 to 4 that is still locked gets its product and each open one gets
    /// an empty ID. When all three are open, the unlock-all ID is emptied too. Once sub-mode 5 is
    /// open, every ID is emptied and the unlock-all button is disabled. A Mode outside 1 to 3 only
    /// makes the unlock-all button interactable.
    /// </summary>
    public void UnlockAllSubModes()
    {
        if(PlayerPrefs.GetInt(Mode+"SubMode5")==0)
        {
            unlockALLModeIAPButton.GetComponent<Button>().interactable=true;          
            if (Mode == 1)
            {
                int temp = 0;
                unlockALLModeIAPButton.productId = "com.zenvono.normal_unlockall";

                if (PlayerPrefs.GetInt(Mode + "SubMode2") == 0)
                    unlockEasyModeIAPButton.productId = "com.zenvono.normal_easy";
                else
                {
                    temp++;
                    unlockEasyModeIAPButton.productId = "";
                }

                if (PlayerPrefs.GetInt(Mode + "SubMode3") == 0)
                    unlockFunModeIAPButton.productId = "com.zenvono.normal_fun";
                else
                {
                    temp++;
                    unlockFunModeIAPButton.productId = "";
                }

                if (PlayerPrefs.GetInt(Mode + "SubMode4") == 0)
                    unlockInvincibleModeIAPButton.productId = "com.zenvono.normal_deluxe";
                else
                {
                    temp++;
                    unlockInvincibleModeIAPButton.productId = "";
                }

                if (temp.Equals(3))
                {
                    unlockALLModeIAPButton.GetComponent<Button>().interactable = true;
                    unlockALLModeIAPButton.productId = "";
                }
            }
            
            else if(Mode==2)
            {
                int temp=0;
                unlockALLModeIAPButton.productId="com.zenvono.medium_unlockall";

                if(PlayerPrefs.GetInt(Mode+"SubMode2")==0)
                    unlockEasyModeIAPButton.productId="com.zenvono.medium_easy";
                else
                {
                    temp++;
                    unlockEasyModeIAPButton.productId="";
                }

                if(PlayerPrefs.GetInt(Mode+"SubMode3")==0)
                    unlockFunModeIAPButton.productId="com.zenvono.medium_fun"; 
                else
                {
                    temp++;
                    unlockFunModeIAPButton.productId=""; 
                }

                if(PlayerPrefs.GetInt(Mode+"SubMode4")==0)
                    unlockInvincibleModeIAPButton.productId="com.zenvono.medium_deluxe";  
                else
                {
                    temp++;
                    unlockInvincibleModeIAPButton.productId=""; 
                }
                if(temp.Equals(3))
                {
                    unlockALLModeIAPButton.GetComponent<Button>().interactable=true; 
                    unlockALLModeIAPButton.productId="";
                }
            }
            
            else if(Mode==3)
            {
                int temp=0;
                unlockALLModeIAPButton.productId="com.zenvono.hard_unlockall";

                if(PlayerPrefs.GetInt(Mode+"SubMode2")==0)
                    unlockEasyModeIAPButton.productId="com.zenvono.hard_easy";
                else
                {
                    temp++;
                    unlockEasyModeIAPButton.productId="";
                }

                if(PlayerPrefs.GetInt(Mode+"SubMode3")==0)
                    unlockFunModeIAPButton.productId="com.zenvono.hard_fun"; 
                else
                {
                    temp++;
                    unlockFunModeIAPButton.productId=""; 
                }

                if(PlayerPrefs.GetInt(Mode+"SubMode4")==0)
                    unlockInvincibleModeIAPButton.productId="com.zenvono.hard_deluxe";  
                else
                {
                    temp++;
                    unlockInvincibleModeIAPButton.productId=""; 
                }
                if(temp.Equals(3))
                {
                    unlockALLModeIAPButton.GetComponent<Button>().interactable=true; 
                    unlockALLModeIAPButton.productId="";
                }
            }
        }
        else
        {
            unlockALLModeIAPButton.GetComponent<Button>().interactable=false; 
            unlockInvincibleModeIAPButton.productId="";
            unlockFunModeIAPButton.productId="";
            unlockEasyModeIAPButton.productId="";
            unlockALLModeIAPButton.productId="";
        }
    }

    public void SelectLevel(int LevelNo)
    {
        BTPlay();
        var key = Mode+"SubMode"+SubMode+"UnlockLevel";
        // Level numbers above the stored unlock level do nothing. The chosen level is saved under
        // "Level" before the "Loading" scene loads.
        if(LevelNo<=PlayerPrefs.GetInt(key))
        {
            PlayerPrefs.SetInt("Level",LevelNo);
            SceneManager.LoadScene("Loading");
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapLevel, "" + Mode + "SubMode" + SubMode + LevelNo, true);
        }
    }

    public void CloseInternetAlert()
    {
        BTPlay();
        NoInternetAlert.enabled=false;
    }

    /// <summary>
    /// Recomputes the mode star totals for the mode panel it returns to.
    /// </summary>
    public void BackSubMode()
    {
        BTPlay();
        SetModeStars();
        ModeAlert.enabled=true;
        SubModeAlert.enabled=false;
        GoogleMobileAdsDemoScript.Instance.ShowBanner();
        GoogleMobileAdsDemoScript.Instance.Show_I();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapMode, "Back", true);
    }
    /// <summary>
    /// Refreshes the sub-mode locks on returning to that panel.
    /// </summary>
    public void BackLevel()
    {
        BTPlay();
        SetSubModeLocks();
        SubModeAlert.enabled=true;
        LevelAlert.enabled=false;
        GoogleMobileAdsDemoScript.Instance.HideBanner();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapLevel, "Back", true);
    }
    public void SettingClick()
    { 
        BTPlay();
        SettingAlert.GetComponentInChildren<Animation>().Play("Setting");
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapSplash, "Setting", true);
    }

    public void SettingcloseClick()
    {
        BTPlay();
        SettingAlert.GetComponentInChildren<Animation>().Play("SettingClose");
    }

    /// <summary>
    /// Only 0, 1 and 2 are logged; any other number is still saved and highlighted, and it must be
    /// a valid ControllerImg index.
    /// </summary>
    public void ChangeController(int no)
    {
        BTPlay();
        foreach(RawImage ri in ControllerImg)
            ri.color= new Color32(255, 255, 255, 255);
        ControllerImg[no].color= new Color32(104,255,0, 255);
    
        PlayerPrefs.SetInt("Controller",no);
        if (no == 0)
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapController, "Arrow", true);
        else if (no == 1)
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapController, "Steer", true);
        else if (no == 2)
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapController, "Tilt", true);
        
    }

    public void MoreGame()
    {
        BTPlay();
        GoogleMobileAdsDemoScript.Instance.MoreGames();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapSplash, "MoreGame", true);
    }
    public void RateUs()
    {
        BTPlay();
        GoogleMobileAdsDemoScript.Instance.RateUs();
        AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.ScreenButtonTapSplash, "RateUs", true);
    }

}
