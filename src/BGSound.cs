/*
 * Keeps one audio holder alive across scene loads and offers play and stop for the background
 * track, plus a button sound.
 */
using UnityEngine;

public class BGSound : MonoBehaviour
{
	// SE設定
	public AudioSource BG_Sound;
	public AudioSource BT_Sound;

	// instance
	private static BGSound instance;
	public static BGSound Instance { get => instance; }

	void Awake()
	{
		// instance設定
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	// BGM
	public void Play_BG_Sound()
	{
		BG_Sound.Play();
	}

    public void Stop_BG_Sound()
    {
        BG_Sound.Stop();
    }

    public void BT_Sound_Effect()
    {
        if (PlayerPrefs.GetInt("SoundImage1") == 1)
        {
            BT_Sound.Play();
        }
    }
}
