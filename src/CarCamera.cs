/*
 * Sets up the scene's player car from saved PlayerPrefs values and switches the camera views for
 * it. Awake may shrink every car; Start then shows only the car stored under My_Car, points the
 * RCC camera at it, hands it and the audio object to the PlayArea on this object, moves it to a
 * start pose for the saved mode and level, and starts its engine after a short delay.
 * ChangeCameraAngle and ChangeCameraColor are public hooks that switch between the car's own
 * camera and the RCC orbit camera and highlight the matching button image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarCamera : MonoBehaviour {
    /// <summary>
    /// The chosen car; null until Start runs, so SetPosition and ChangeCameraAngle rely on Start
    /// having run first.
    /// </summary>
    public Transform car;
    /// <summary>
    /// PlayerPrefs My_Car indexes this array, so it must hold that many cars or Start throws.
    /// </summary>
    public Transform[] ALL_Cars;

    /// <summary>
    /// Start highlights entry 4, so this needs at least five images.
    /// </summary>
    public RawImage[] CameraImg;

    /// <summary>
    /// Awake runs before any Start, so with SubMode 2 every car, active or not, is scaled to 0.92
    /// before one is chosen.
    /// </summary>
    void Awake(){
        if (PlayerPrefs.GetInt("SubMode").Equals(2)){
            foreach (Transform t in ALL_Cars){ t.localScale = new Vector3(0.92f, 0.92f, 0.92f); }
        }
    }
    // Use this for initialization
    void Start (){

        // Hiding all cars first leaves exactly the chosen one active; an unsaved My_Car reads as
        // 0, the first car.
        foreach (Transform t in ALL_Cars){  t.gameObject.SetActive(false);}
        ALL_Cars[PlayerPrefs.GetInt("My_Car")].gameObject.SetActive(true);
        RCC_Camera.instance.SetTarget(ALL_Cars[PlayerPrefs.GetInt("My_Car")].gameObject);
        GameObject audioSources = GameObject.Find("All Audio Sources");
        GetComponent<PlayArea>().CarSounds = audioSources;
        // The coroutine waits 0.2 seconds and reads ALL_Cars and My_Car itself, so it does not
        // need the car field set below.
        StartCoroutine("StartEngine");
        car = ALL_Cars[PlayerPrefs.GetInt("My_Car")];
        GetComponent<PlayArea>().PlayerController = car.GetComponent<RCC_CarControllerV3>();
        car.GetComponent<RCC_CarControllerV3>().semiAutomaticGear = true;
        SetPosition();
        // Same result as ChangeCameraColor(4): all images white, then entry 4 tinted green (RGB
        // 104, 255, 0).
        foreach (RawImage img in CameraImg){ img.color = new Color32(255, 255, 255, 255); }
        CameraImg[4].color = new Color32(104, 255, 0, 255);
        CheckSound();
        // The car's own camera starts off so the RCC camera is the active view;
        // ChangeCameraAngle(40) turns it back on.
        if (car.GetComponentInChildren<Camera>()){ car.GetComponentInChildren<Camera>().enabled = false; }
    }
    /// <summary>
    /// Acts only when a ForSound object exists: it always stops that object's background sound, and
    /// when SoundImage1 is 0, also the unsaved default, it deactivates the CarSounds object set in
    /// Start.
    /// </summary>
    void CheckSound(){
        GameObject sound = GameObject.Find("ForSound");
        if (sound){
            if(PlayerPrefs.GetInt("SoundImage1") == 0){ GetComponent<PlayArea>().CarSounds.SetActive(false); }
            sound.GetComponent<BGSound>().Stop_BG_Sound();
        }
    }

    /// <summary>
    /// Picks a fixed position and Y rotation from Mode 1 to 3 and Level 1 to 10; any other pair,
    /// including unsaved 0, leaves the car where the scene placed it. For example Mode 2, Level 4
    /// puts it at (-5.96, -25.84, -18.31) facing -60 degrees.
    /// </summary>
    void SetPosition(){
        int M = PlayerPrefs.GetInt("Mode");
        if (M == 1) {
            int L = PlayerPrefs.GetInt("Level");
            if (L == 1) {
                car.position = new Vector3(-11.98785f, -25.86f, 12.73592f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }else if (L == 2) {
                car.position = new Vector3(-8.15f, -26.294f, 12.93f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }else if (L == 3) {
                car.position = new Vector3(37.77f, -26.14f, 22.62f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 4) {
                car.position = new Vector3(23.56f, -21.98f, 19.4f);
                car.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }else if (L == 5) {
                car.position = new Vector3(19.31f, -21.81f, 19.08f);
                car.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }else if (L == 6) {
                car.position = new Vector3(-7.05f, -26.26f, 9.74f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }else if (L == 7) {
                car.position = new Vector3(25.79f, -21.81f, -31.761f);
                car.rotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
            }else if (L == 8) {
                car.position = new Vector3(11.26f, -21.77f,-6.53f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }else if (L == 9) {
                car.position = new Vector3(-8.53f, -26.24f, 8.96f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }else if (L == 10) {
                car.position = new Vector3(-8.62f, -26.03f, 13.22f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }
        }else if(M == 2){
            int L = PlayerPrefs.GetInt("Level");
            if (L == 1){
                car.position = new Vector3(28.53f, -16.93f, -16.39f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 2){
                car.position = new Vector3(10.98f, -17.35f, 19.33f);
                car.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }else if (L == 3){
                car.position = new Vector3(10.35f, -21.84f, 9.72f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }else if (L == 4){
                car.position = new Vector3(-5.96f, -25.84f, -18.31f);
                car.rotation = Quaternion.Euler(0.0f, -60.0f, 0.0f);
            }else if (L == 5){
                car.position = new Vector3(27.8f, -17.34f, 19.33f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 6){
                car.position = new Vector3(25.48f, -22.52f, -20.0f);
                car.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }else if (L == 7){
                car.position = new Vector3(19.02f, -13.25f,-16.45f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 8){
                car.position = new Vector3(-3.36f, -26.45f, 37.75f);
                car.rotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
            }else if (L == 9){
                car.position = new Vector3(26.4f, -13.11f, 45.9f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 10){
                car.position = new Vector3(19.29f, -13.07f, 4.75f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }
        }else if(M == 3){
            int L = PlayerPrefs.GetInt("Level");
            if (L == 1) {
                car.position = new Vector3(33.74f, -17.58f, -31.58f);
                car.rotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
            }else if (L == 2) {
                car.position = new Vector3(-11.69f, -25.9f, -4.7f);
                car.rotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
            }else if (L == 3) {
                car.position = new Vector3(23.37f, -21.68f, 4.77f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 4) {
                car.position = new Vector3(32.1f, -21.92f, -11.37f);
                car.rotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
            }else if (L == 5) {
                car.position = new Vector3(-5.62f, -25.9f, -19.32f);
                car.rotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
            }else if (L == 6) {
                car.position = new Vector3(16.97f, -13.03f, -22.98f);
                car.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }else if (L == 7) {
                car.position = new Vector3(12.22f, -13.31f, 21.36f);
                car.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }else if (L == 8) {
                car.position = new Vector3(17.8f, -21.69f, 47.3f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 9) {
                car.position = new Vector3(12.96f, -21.34f, -3.33f);
                car.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }else if (L == 10) {
                car.position = new Vector3(-3.8f, -19.96f, 7.36f);
                car.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// Runs once: after 0.2 seconds it calls KillOrStartEngine on the chosen car, then sets the
    /// static TimeKeeper.isRecording flag.
    /// </summary>
    IEnumerator StartEngine(){
        yield return new WaitForSeconds (0.2f);
        ALL_Cars[PlayerPrefs.GetInt("My_Car")].GetComponent<RCC_CarControllerV3>().KillOrStartEngine();
        TimeKeeper.isRecording = true;
        StopCoroutine ("StartEngine");
    }

    /// <summary>
    /// All images are reset to white before indexing, so a No outside the array throws only after
    /// that reset.
    /// </summary>
    public void ChangeCameraColor(int No){
        foreach (RawImage img in CameraImg){ img.color = new Color32(255, 255, 255, 255); }
        CameraImg[No].color = new Color32(104, 255, 0, 255);
    }

    /// <summary>
    /// 360 gives the RCC camera zero distance, height 5, yaw 270 and pitch 90; 40 switches to the
    /// car's own camera; any other value becomes the RCC cameraAngle with yaw 0 and pitch 20. Each
    /// case leaves exactly one camera enabled, and the car needs a child Camera.
    /// </summary>
    public void ChangeCameraAngle(int CameraAngle){
        if (CameraAngle == 360){
            RCC_Camera.instance.TPSDistance = 0;
            RCC_Camera.instance.TPSHeight = 5;
            RCC_Camera.instance.TPSYawAngle = 270;
            RCC_Camera.instance.TPSPitchAngle = 90;
            car.GetComponentInChildren<Camera>().enabled = false;
            RCC_Camera.instance.GetComponentInChildren<Camera>().enabled = true;   
        }
        else if(CameraAngle == 40){
            car.GetComponentInChildren<Camera>().enabled = true;
            RCC_Camera.instance.GetComponentInChildren<Camera>().enabled = false;            
        }
        else{
            RCC_Camera.instance.TPSYawAngle = 0;
            RCC_Camera.instance.TPSPitchAngle = 20;
            RCC_Camera.instance.cameraAngle = CameraAngle;
            car.GetComponentInChildren<Camera>().enabled = false;
            RCC_Camera.instance.GetComponentInChildren<Camera>().enabled = true;            
            // Restores distance and height from the RCC_CameraConfig on playerCar, replacing the
            // zero distance and height 5 set by the 360 case.
            RCC_Camera.instance.TPSDistance = RCC_Camera.instance.playerCar.GetComponent<RCC_CameraConfig>().distance;
            RCC_Camera.instance.TPSHeight = RCC_Camera.instance.playerCar.GetComponent<RCC_CameraConfig>().height;
        }
    }
}
