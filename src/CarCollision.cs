/*
 * Watches the player car's wheels and collisions to decide a win or a crash for the PlayArea in
 * PA. Each frame while the game runs, GetHited checks which wheels rest on ParkingPlace ground,
 * whether every checkpoint is cleared and whether the heading matches the saved TurnAround target,
 * then fills a progress bar that calls GameWinMethod once it is full. Checkpoint triggers and
 * obstacle or AICar hits are forwarded to PA.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarCollision : MonoBehaviour {
    public WheelCollider[] AllWheelColliders;
    /// <summary>
    /// Index of the last wheel that met the parking conditions; it keeps its value across frames,
    /// and only index 3 makes the bar fill.
    /// </summary>
    int checkwheelhit;
    public Image FillBar;
    public RawImage TurnAround;
    public RawImage ClearCheckpoint;
    public PlayArea PA;
    Rigidbody rigid;
    /// <summary>
    /// True until the win fires; clearing it stops all further parking checks and filling.
    /// </summary>
    bool hited = true;
    // Use this for initialization
    void Start (){
        rigid = GetComponent<Rigidbody> ();
        FillBar.transform.parent.gameObject.SetActive(false);
        FillBar.fillAmount = 0;
        TurnAround.enabled = false;
        ClearCheckpoint.enabled = false;
    }

    void Update(){
        if (!PA.GameOver){
            GetHited();
        }else{
            FillBar.fillAmount = 0;
            FillBar.transform.parent.gameObject.SetActive(false);
        }
    }

    void GetHited(){
        for (int wheelColliderIndex = 0; wheelColliderIndex < AllWheelColliders.Length; wheelColliderIndex++) {
            WheelHit wheelHit;
            if (AllWheelColliders [wheelColliderIndex].GetGroundHit (out wheelHit)) {
                if (wheelHit.collider.CompareTag ("ParkingPlace")) {
                    if(hited){
                        if(PA.CurrentCheckPoint == PA.CheckPoint.Count){
                            // TurnAround 0, also the default for an unsaved key, skips the heading
                            // check; a positive value needs the Y angle within 20 degrees either
                            // side, so 90 accepts 71 to 109; a negative value needs a heading
                            // within 30 degrees of 0, covering the wrap at 360.
                            if(PlayerPrefs.GetInt("TurnAround") == 0) {
                                checkwheelhit = wheelColliderIndex;
                            }else if(PlayerPrefs.GetInt("TurnAround") > 0){
                                int heading = (int)transform.localEulerAngles.y;
                                if (heading > PlayerPrefs.GetInt("TurnAround") - 20 && heading < PlayerPrefs.GetInt("TurnAround") + 20) {
                                    checkwheelhit = wheelColliderIndex;
                                }else{
                                    TurnAround.enabled = true;
                                }
                            }else if(PlayerPrefs.GetInt("TurnAround") < 0){
                                int heading = (int)transform.localEulerAngles.y;
                                if ((heading >= 330 && heading <= 360) || (heading >= 0 && heading <= 30)) {
                                    checkwheelhit = wheelColliderIndex;
                                }else{
                                    TurnAround.enabled = true;
                                }
                            }
                        }else{
                            ClearCheckpoint.enabled = true;
                        }
                     }
                } else {
                    // Each wheel on other ground drains the bar at 0.5 per second and hides both
                    // warnings, so one such wheel cancels the fill below in that frame.
                    FillBar.fillAmount -= Time.deltaTime*0.5f;
                    if (FillBar.fillAmount < 0.01f) {
                        FillBar.transform.parent.gameObject.SetActive (false);
                    }
                    TurnAround.enabled = false;
                    ClearCheckpoint.enabled = false;
                }
            } //if  
        } //for

        // The fill rises 0.5 per second, so an empty bar is full after about two seconds; the win
        // rechecks that every checkpoint is cleared, then freezes the rigidbody.
        if (checkwheelhit == 3 && hited) { 
            FillBar.transform.parent.gameObject.SetActive (true);
            FillBar.fillAmount+= Time.deltaTime*0.5f;
            if (FillBar.fillAmount >= 1 && PA.CurrentCheckPoint >= PA.CheckPoint.Count) {
                rigid.isKinematic = true;
                PA.GameWinMethod ();
                hited = false;
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("CheckPoint")) {
            PA.EnableDisable();
        }
    }

    void OnCollisionEnter(Collision Other){
        if (PlayArea.subMode != 3) {
            if (Other.collider.CompareTag ("Obstacle") || Other.collider.CompareTag("AICar")) {
                PA.StartCoroutine ("GameCrashMethod");
                GetComponent<Rigidbody> ().isKinematic = true;
            }
        }
	}
}
