/*
 * Drives a wheeled rigidbody along an ordered list of waypoint transforms taken from the children
 * of PathGroup. Each frame Update calls GetSteer, which aims the steered wheels at the current
 * waypoint and then advances or wraps the index, and then RunCar, which uses the resulting
 * newSteer to choose throttle or braking against a speed cap, so GetSteer has to run first. The
 * AccidentCheck coroutine puts the car back at its starting pose when it has stopped moving.
 * Trigger contacts with other cars halt the car and later resume it, and isRewinding, set from
 * outside, suspends driving while steering continues.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AICarDriving : MonoBehaviour
{
    public enum Loop { Yes, No };

    /// <summary>
    /// Speed cap in km/h while turning, compared with the Speed that RunCar derives from the
    /// rigidbody.
    /// </summary>
    public float TurnSpeed = 5;
    public float Speed;
    /// <summary>
    /// Arrival radius: once the flattened distance to the current waypoint is this or less,
    /// GetSteer moves on to the next one.
    /// </summary>
    public float distance;
    public float maxTorque = 20;
    public float brakeTroue = 20;
    /// <summary>
    /// Applied as brake torque, not as a speed, whenever RunCar finds the car over its current
    /// speed cap.
    /// </summary>
    public float deaccelarationSpeed = 20;
    /// <summary>
    /// Degrees per second of direct yaw that RunCar adds to the transform on top of wheel steering
    /// while turning.
    /// </summary>
    public float TurnRotate = 15;
    public float TopSpeed;
    public float maxSteer = 50;
    public Transform COM;

    Rigidbody myCarRB;
    /// <summary>
    /// All four wheel colliders get motor and brake torque; only the first two are steered.
    /// </summary>
    public WheelCollider[] WC;

    public List<Transform> Path;
    public Transform PathGroup;
    /// <summary>
    /// Index into Path of the waypoint being driven to; GetSteer brings it back inside Path after
    /// each advance.
    /// </summary>
    public int currentObj;

    public Loop CurrentLoop = Loop.No;

    public bool IsRunnable;

    private float resetTime = 5f;
    private bool Reset = true;
    private int DefaultValue;

    private float newSteer;

    public bool isRewinding = false;

    // Use this for initialization
    void Start()
    {
        myoldPostion = transform.position;
        myoldRotation = transform.rotation;

        myCarRB = GetComponent<Rigidbody>();
        myCarRB.centerOfMass = transform.InverseTransformPoint(COM.transform.position);

        GetPath();
        MyLastPosition = transform.position;

         DefaultValue = 0;

        if (IsRunnable)
            StartCoroutine("AccidentCheck");
    }

    // Update is called once per frame
    void Update()
    {
        if (IsRunnable)
        {
            if (!isRewinding)
            {
                GetSteer();
                RunCar();
            }
            else
            {
                // While rewinding, waypoints are still tracked but all torque is released, so the
                // wheels roll freely.
                GetSteer();

                WC[0].brakeTorque = 0;
                WC[1].brakeTorque = 0;
                WC[2].brakeTorque = 0;
                WC[3].brakeTorque = 0;

                WC[0].motorTorque = 0;
                WC[1].motorTorque = 0;
                WC[2].motorTorque = 0;
                WC[3].motorTorque = 0;
            }
        }
        else
        {
            if (!isRewinding)
            {
                brakeCar();
            }
        }
    }

    void GetPath()
    {
        // GetComponentsInChildren also returns PathGroup's own transform and every deeper
        // descendant in hierarchy order; the parent is dropped, so Path lists the waypoints in
        // that order.
        Transform[] PathTransform = PathGroup.GetComponentsInChildren<Transform>();
        Path = new List<Transform>();

        for (int i = 0; i < PathTransform.Length; i++)
        {
            if (PathTransform[i] != PathGroup)
                Path.Add(PathTransform[i]);
        }
    }
    void GetSteer()
    {
        // The waypoint is moved to the car's height and expressed in local space, so x is its
        // sideways offset and x divided by the magnitude is the sine of the bearing. Example:
        // local (3, 0, 4) has magnitude 5 and ratio 0.6, which with maxSteer 50 gives a steer of
        // 30 degrees to the right.
        Vector3 RelativeVector = transform.InverseTransformPoint(new Vector3(Path[currentObj].position.x,transform.position.y,Path[currentObj].position.z));
        newSteer = maxSteer * (RelativeVector.x / RelativeVector.magnitude);

        WC[0].steerAngle = newSteer;
        WC[1].steerAngle = newSteer;

        if (RelativeVector.magnitude <= distance)
        {
            currentObj++;

        }
        // Past the last waypoint: without looping, the car stays aimed at the last one and stops
        // running; with looping it starts again at index 0.
        if (currentObj >= Path.Count)
        {
            if (CurrentLoop == Loop.No)
            {
                currentObj = Path.Count - 1;
                IsRunnable = false;
                return;
            }

            currentObj = 0;
        }
    }
    void RunCar()
    {
        // Converts m/s to km/h, so 10 m/s reads as 36.
        Speed = myCarRB.velocity.magnitude * 3.6f;

        // A steer above 1 counts as a right turn and one below -2 as a left turn; anything in
        // between is driven straight with TopSpeed as the cap.
        if (newSteer > 1)
        {
            if (Speed < TurnSpeed)
            {
                WC[0].brakeTorque = 0;
                WC[1].brakeTorque = 0;
                WC[2].brakeTorque = 0;
                WC[3].brakeTorque = 0;

                WC[0].motorTorque = maxTorque;
                WC[1].motorTorque = maxTorque;
                WC[2].motorTorque = maxTorque;
                WC[3].motorTorque = maxTorque;

            }
            else
            {
                WC[0].brakeTorque = deaccelarationSpeed;
                WC[1].brakeTorque = deaccelarationSpeed;
                WC[2].brakeTorque = deaccelarationSpeed;
                WC[3].brakeTorque = deaccelarationSpeed;

                WC[0].motorTorque = 0;
                WC[1].motorTorque = 0;
                WC[2].motorTorque = 0;
                WC[3].motorTorque = 0;
            }

            this.transform.Rotate(0, Time.deltaTime * TurnRotate, 0);

        }
        else if (newSteer < -2)
        {
            if (Speed < TurnSpeed)
            {
                WC[0].brakeTorque = 0;
                WC[1].brakeTorque = 0;
                WC[2].brakeTorque = 0;
                WC[3].brakeTorque = 0;

                WC[0].motorTorque = maxTorque;
                WC[1].motorTorque = maxTorque;
                WC[2].motorTorque = maxTorque;
                WC[3].motorTorque = maxTorque;

            }
            else
            {
                WC[0].brakeTorque = deaccelarationSpeed;
                WC[1].brakeTorque = deaccelarationSpeed;
                WC[2].brakeTorque = deaccelarationSpeed;
                WC[3].brakeTorque = deaccelarationSpeed;

                WC[0].motorTorque = 0;
                WC[1].motorTorque = 0;
                WC[2].motorTorque = 0;
                WC[3].motorTorque = 0;
            }

            this.transform.Rotate(0, Time.deltaTime * -TurnRotate, 0);

        }
        else
        {
            if (Speed < TopSpeed)
            {
                WC[0].brakeTorque = 0;
                WC[1].brakeTorque = 0;
                WC[2].brakeTorque = 0;
                WC[3].brakeTorque = 0;

                WC[0].motorTorque = maxTorque;
                WC[1].motorTorque = maxTorque;
                WC[2].motorTorque = maxTorque;
                WC[3].motorTorque = maxTorque;

            }
            else
            {
                WC[0].brakeTorque = deaccelarationSpeed;
                WC[1].brakeTorque = deaccelarationSpeed;
                WC[2].brakeTorque = deaccelarationSpeed;
                WC[3].brakeTorque = deaccelarationSpeed;

                WC[0].motorTorque = 0;
                WC[1].motorTorque = 0;
                WC[2].motorTorque = 0;
                WC[3].motorTorque = 0;
            }
        }
    }

    public void ResetMe()
    {
        if (Reset)
        {
            // Restores the pose recorded at Start and restarts the route from DefaultValue, which
            // Start sets to 0.
            this.transform.position = myoldPostion;
            this.transform.rotation = myoldRotation;
            currentObj = DefaultValue; 
            IsRunnable = true;
        }
    }

    IEnumerator AccidentCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(resetTime);
            // Every resetTime seconds, x and z rounded to two decimals are compared with the
            // previous sample. If they are unchanged while the car is runnable, it counts as stuck
            // and is reset; height is ignored.
            if (IsRunnable && System.Math.Round(this.transform.position.x,2) == System.Math.Round(MyLastPosition.x,2) && System.Math.Round(this.transform.position.z,2) == System.Math.Round(MyLastPosition.z,2))
            {
                ResetMe();
            }
            MyLastPosition = transform.position;
        }
    }

    public void brakeCar()
    {
        WC[0].brakeTorque = 90000;
        WC[1].brakeTorque = 90000;
        WC[2].brakeTorque = 90000;
        WC[3].brakeTorque = 90000;

        WC[0].motorTorque = 0;
        WC[1].motorTorque = 0;
        WC[2].motorTorque = 0;
        WC[3].motorTorque = 0;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!isRewinding)
        {
            // The player or another AI car entering this trigger stops and brakes the car; its
            // leaving lets the car drive again.
            if (other.CompareTag("Player") || other.CompareTag("AICar"))
            {
                IsRunnable = false;
                brakeCar();
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("AICar"))
        {
            if (!isRewinding)
                IsRunnable = true;
        }
    }
}
