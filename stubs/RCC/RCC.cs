/*
 * Stand-in for the car-controller asset (RCC: car controller, camera, camera config, settings and
 * UI pedal; a physics asset, not rebuilt). There is no physics: the controller keeps the engine,
 * gear and control state the game sets, and the camera sits behind and above its car each frame.
 */
using System.Collections;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public bool semiAutomaticGear;
    public bool NGear;
    public bool engineRunning;
    public int currentGear;

    public void KillOrStartEngine() { engineRunning = !engineRunning; }

    public IEnumerator ChangeGear(int gear)
    {
        currentGear = gear;
        yield break;
    }
}

public class RCC_CameraConfig : MonoBehaviour
{
    public float distance = 6f;
    public float height = 2f;
}

public class RCC_Camera : MonoBehaviour
{
    public static RCC_Camera instance;

    public RCC_CarControllerV3 playerCar;
    public float TPSDistance = 6f;
    public float TPSHeight = 2f;
    public float TPSYawAngle;
    public float TPSPitchAngle;
    public int cameraAngle;

    void Awake() { instance = this; }

    public void SetTarget(GameObject player) { playerCar = player.GetComponent<RCC_CarControllerV3>(); }

    /// <summary>TPSDistance behind and TPSHeight above the car, turned the car's way.</summary>
    void LateUpdate()
    {
        if (!playerCar) return;
        Quaternion heading = Quaternion.Euler(0, playerCar.transform.eulerAngles.y, 0);
        transform.rotation = heading;
        transform.position = playerCar.transform.position + heading * new Vector3(0, TPSHeight, -TPSDistance);
    }
}

public class RCC_Settings : ScriptableObject
{
    static RCC_Settings instance;
    public static RCC_Settings Instance { get { return instance ? instance : (instance = CreateInstance<RCC_Settings>()); } }

    public bool dontUseSkidmarks;
}

public class RCC_UIController : MonoBehaviour
{
    public bool pressing;
}
