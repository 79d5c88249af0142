/*
 * Shows a loading screen that first writes the chosen level's settings into PlayerPrefs. It then
 * animates a dotted LOADING label while it waits a fixed time, and finally starts loading the next
 * scene. Start runs as a coroutine, so these steps happen in that order and the values are written
 * before the scene load begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Loading : MonoBehaviour {

    //シーンをロードするまで止める秒数を入れておく変数
    public float timeToLoadScene = 3f;
    //ロードするシーン名を入れておく変数
    public string sceneName = "PlayArea";

    //ロードって文字を出す処理を記入するテキスト
    public Text loadingText;
    /// <summary>
    /// Looks up Mode and Level in PlayerPrefs and writes three settings for that pair: My_Car,
    /// TargetTime as a float, and TurnAround. Modes 1 to 3 each have levels 1 to 10. Any other mode
    /// or level writes nothing, so whatever values were stored before stay in place.
    /// </summary>
    void LoadData()
    {
        // GetInt returns 0 for a missing key, and 0 matches no mode branch.
        int _mode = PlayerPrefs.GetInt("Mode");
        if (_mode == 1)
        {
            int _level = PlayerPrefs.GetInt("Level");
            // Level is read inside each mode branch, and the same level number maps to different
            // settings per mode. For example, level 4 gives car 2, time 50 and turn 180 in mode 1,
            // but car 1, time 65 and turn -1 in mode 2.
            if (_level == 1)      //0:Orange  1:Red  2:Yello
            {
                PlayerPrefs.SetInt("My_Car", 1);        //My Car

                // TargetTime is stored with SetFloat while the other two use SetInt, so it has to
                // be read back with GetFloat.
                PlayerPrefs.SetFloat("TargetTime", 25);    //Clear Time

                PlayerPrefs.SetInt("TurnAround", 0);    //0:Left 180:Forward 270:Right NA:Yes
            }
            else if (_level == 2)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 33);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 3)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 34);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 4)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 50);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
            else if (_level == 5)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 55);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 6)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 50);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 7)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 45);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
            else if (_level == 8)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 65);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 9)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 50);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
            else if (_level == 10)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 55);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
        }
        else if(_mode == 2)
        {
            int _level = PlayerPrefs.GetInt("Level");
            if (_level == 1)      //0:Orange  1:Red  2:Yello
            {
                PlayerPrefs.SetInt("My_Car", 1);        //My Car

                PlayerPrefs.SetFloat("TargetTime", 40);    //Clear Time

                PlayerPrefs.SetInt("TurnAround", 0);    //0:Left 180:Forward 270:Right NA:Yes
            }
            else if (_level == 2)
            {
                // Writes 2 to the Unity console when mode 2, level 2 is loaded; it changes no
                // setting.
                Debug.Log(2);
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 90);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 3)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 75);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 4)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 65);
                // The TurnAround values written across all modes are -1, 0, 180 and 270.
                PlayerPrefs.SetInt("TurnAround", -1);
            }
            else if (_level == 5)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 130);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 6)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 75);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 7)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 75);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 8)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 50);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
            else if (_level == 9)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 63);
                PlayerPrefs.SetInt("TurnAround", 270);
            }
            else if (_level == 10)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 55);
                PlayerPrefs.SetInt("TurnAround", -1);
            }
        }

        else if (_mode == 3)
        {
            int _level = PlayerPrefs.GetInt("Level");
            if (_level == 1)      //0:Orange  1:Red  2:Yello
            {
                PlayerPrefs.SetInt("My_Car", 2);        //My Car

                // Mode 3 target times span 65 to 180, against 25 to 65 in mode 1 and 40 to 130 in
                // mode 2.
                PlayerPrefs.SetFloat("TargetTime", 150);    //Clear Time

                PlayerPrefs.SetInt("TurnAround", 180);    //0:Left 180:Forward 270:Right NA:Yes
            }
            else if (_level == 2)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 100);
                PlayerPrefs.SetInt("TurnAround", 0);
            }
            else if (_level == 3)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 150);
                PlayerPrefs.SetInt("TurnAround", -1);
            }
            else if (_level == 4)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 65);
                PlayerPrefs.SetInt("TurnAround", -1);
            }
            else if (_level == 5)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 90);
                PlayerPrefs.SetInt("TurnAround", -1);
            }
            else if (_level == 6)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 160);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
            else if (_level == 7)
            {
                PlayerPrefs.SetInt("My_Car", 2);
                PlayerPrefs.SetFloat("TargetTime", 180);
                PlayerPrefs.SetInt("TurnAround", 270);
            }
            else if (_level == 8)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 90);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
            else if (_level == 9)
            {
                PlayerPrefs.SetInt("My_Car", 1);
                PlayerPrefs.SetFloat("TargetTime", 150);
                PlayerPrefs.SetInt("TurnAround", -1);
            }
            else if (_level == 10)
            {
                PlayerPrefs.SetInt("My_Car", 0);
                PlayerPrefs.SetFloat("TargetTime", 110);
                PlayerPrefs.SetInt("TurnAround", 180);
            }
        }

    }
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the wait below delays the scene load
    /// without blocking frames.
    /// </summary>
    IEnumerator Start(){
        LoadData();

        // WaitForSeconds counts scaled time, so a timeScale left at 0 by an earlier paused scene
        // would stall the load forever; resetting it to 1 lets the wait finish.
        Time.timeScale = 1;

        //Conroutineを使った文字追加を行う
        StartCoroutine(LoadingTextAnim());

        //指定した秒数止めてからシーンをロードする処理
        yield return new WaitForSeconds(timeToLoadScene);

        // The returned operation is not kept; the coroutine ends here and the scene switches when
        // loading completes.
        SceneManager.LoadSceneAsync(sceneName);

    }

    /// <summary>
    /// Runs a 1.5-second cycle: LOADING, then one more dot every 0.5 s up to three, and then it
    /// restarts itself. With timeToLoadScene at 3, this gives two cycles before the load starts.
    /// </summary>
    IEnumerator LoadingTextAnim(){

        //表示するテキストをLOADINGにする
        loadingText.text = "LOADING";

        int dotMaxCount = 3;//最大3つまでにしたいので

        for (int i = 0; i < dotMaxCount; i++)
        {
            // Appending to the existing text builds LOADING., LOADING.. and LOADING... in turn.
            loadingText.text += ".";//ここでドットを追加してるっぽい

            //0.5秒ごとにドットを追加していくイメージ
            yield return new WaitForSeconds(0.5f);

        }

        //初期化してまた表示を繰り返す
        loadingText.text = "";

        // StartCoroutine runs the new copy up to its first yield at once, so the text becomes
        // LOADING. in the same frame and the blank is never shown; this copy then ends.
        StartCoroutine(LoadingTextAnim());

    }



}
