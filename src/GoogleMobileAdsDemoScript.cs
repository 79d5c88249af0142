/*
 * The ad manager, kept across scenes. No ad network can be reached here, so it is stood in: the
 * banner and the interstitials are written to the log, and a rewarded video counts as watched at
 * once and hands its reward on: a rewind when PlayArea.ShowAddRewind asked for one, otherwise the
 * level that PlayArea.UnlockFree asked for. MoreGames and RateUs open the store pages set on the
 * scene's object.
 */
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    // The promoted app on the menu's poster
    public string applinkURL;
    public string marketingAppName;

    // The maker's store page and this game's store page
    public string moreGamesURL;
    public string rateUsURL;

    private static GoogleMobileAdsDemoScript instance;
    public static GoogleMobileAdsDemoScript Instance { get => instance; }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void ShowBanner()
    {
        Debug.Log("Ads: banner shown");
    }

    public void HideBanner()
    {
        Debug.Log("Ads: banner hidden");
    }

    public void Show_I()
    {
        Debug.Log("Ads: interstitial shown");
    }

    public void Show_I_Video()
    {
        Debug.Log("Ads: interstitial video shown");
    }

    public void Show_R()
    {
        Debug.Log("Ads: rewarded video watched");
        if (PlayerPrefs.GetInt("Rewind") == 1)
        {
            PlayerPrefs.SetInt("Rewind", 0);
            PlayArea.instance.Rewind();
        }
        else
        {
            int mode = PlayerPrefs.GetInt("Mode");
            int subMode = PlayerPrefs.GetInt("SubMode");
            PlayerPrefs.SetInt("ShowAdd" + mode + "_" + subMode + "Unlock", PlayerPrefs.GetInt("Unlock" + mode + "_" + subMode));
            PlayArea.instance.NextFailedClick();
        }
    }

    public void MoreGames()
    {
        Application.OpenURL(moreGamesURL);
    }

    public void RateUs()
    {
        Application.OpenURL(rateUsURL);
    }
}
