/*
 * Drives the loading screen with two coroutines started together: one polls for network access and
 * the other animates the loading text. The network check repeats every second while it fails and
 * shows the no-internet panel. Once it succeeds, it hides the panel and starts Firebase setup.
 * That setup sets the shared AnalyticsManager.IsFirebaseInitied flag, which the loading loop waits
 * on before syncing, running post-init work and loading the ChooseMode scene.
 */
using Firebase;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using ZenroVex;

public class FirebaseInit : MonoBehaviour
{
    public GameObject noInternetPanel;
    public Text loadingTxt;

    void Start()
    {
        StartCoroutine(CheckInternetConnection());
        StartCoroutine(loading());
    }

    IEnumerator CheckInternetConnection()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://google.com");
        yield return www.SendWebRequest();
        Debug.Log("Checking Internet Connection !");

        if (www.error != null)
        {
            www.Dispose();
            Debug.Log("Internet is not Connected");
            if (!noInternetPanel.activeSelf)
            {
                noInternetPanel.SetActive(true);
            }
            yield return new WaitForSeconds(1);
            // Retries by starting a fresh coroutine one second later, so the check loops until a
            // request succeeds.
            StartCoroutine(CheckInternetConnection());
        }
        else
        {
            www.Dispose();
            Debug.Log("Internet is Connected !");
            if (noInternetPanel.activeSelf)
            {
                noInternetPanel.SetActive(false);
            }
            InitializeFirebase();
        }
    }

    public void InitializeFirebase()
    {
        Debug.Log("FIREBASE TEST -->  Initing Firebase");
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Debug.Log("FIREBASE TEST --> Firebase was inited");
                // loading() reads this flag after each three-dot cycle to decide whether to move
                // on.
                AnalyticsManager.IsFirebaseInitied = true;
                AnalyticsManager.FireFireBaseInitedAction();
                Firebase.FirebaseApp app = Firebase.FirebaseApp.DefaultInstance;
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "FIREBASE TEST --> Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.
            }
        });

    }

    IEnumerator loading()
    {
        loadingTxt.text = "LOADING";
        // Appends one dot every half second, so each cycle goes from LOADING. to LOADING... over
        // 1.5 seconds.
        for (int i = 0; i < 3; i++)
        {
            loadingTxt.text = loadingTxt.text + ".";
            yield return new WaitForSeconds(0.5f);
        }
        if (AnalyticsManager.IsFirebaseInitied)
        {
            Debug.Log("=============loading -->======LoadScene");
            ZenroVex.Gdd.API.Sync(AnalyticsManager.instance.gameURL);
            AnalyticsManager.instance.DoAfterFirebaseInit();
            yield return new WaitForSeconds(.5f);
            SceneManager.LoadSceneAsync("ChooseMode");
        }
        else
        {
            // Firebase is not ready yet, so the animation restarts: it resets the text and checks
            // the flag again after another 1.5 seconds.
            StartCoroutine(loading());
        }
    }
}
