/*
 * The player car's recorder, TimeKeeper_AI's counterpart. Each player car has one, but the state is
 * static, so CarCamera and PlayArea reach it without a reference: only the car that CarCamera leaves
 * active records and is moved back. Each frame while recording, the car's position, rotation and
 * velocity are appended to three lists, and Rewind steps back through them to restore that state.
 * While rewinding, Update keeps calling Rewind until indexVal falls to rewindTill.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeKeeper : MonoBehaviour
{
    /// <summary>
    /// The three lists are kept in step: the same index in each one holds the state of a single
    /// recorded frame.
    /// </summary>
    static List<Vector3> positionVal = new List<Vector3>();
    static List<Vector3> rotationVal = new List<Vector3>();
    static List<Vector3> velocityVal = new List<Vector3>();
    public static int indexVal = 0;

    public static bool isRewinding = false;
    public static bool isRecording = false;
    static Transform transformVal;
    static Rigidbody rb;
    /// <summary>
    /// After indexVal reaches this cap, each recorded frame also drops the oldest entry, so the
    /// history stops growing.
    /// </summary>
    static int listLimit = 200;
    public static int rewindTill = 0;

    // The car that is switched on is the one that is recorded and moved.
    void OnEnable()
    {
        transformVal = transform;
        rb = GetComponent<Rigidbody>();
    }

    // A new level starts with an empty history; CarCamera starts the recording with the engine.
    void Start()
    {
        Reset();
        isRecording = false;
    }

    public static void Reset()
    {
        rewindTill = 0;
        indexVal = 0;
        isRewinding = false;
        isRecording = true;
        positionVal.Clear();
        rotationVal.Clear();
        velocityVal.Clear();
    }

    void Update()
    {
        if (isRecording)
        {
            positionVal.Add(transform.position);
            rotationVal.Add(transform.eulerAngles);
            velocityVal.Add(rb.velocity);
            if (indexVal < listLimit && isRewinding == false)
            {
                indexVal++;
            }
            // The oldest entry is not dropped while rewinding, so the frames that are being played
            // back are not shifted out from under indexVal.
            if (indexVal >= listLimit && isRewinding == false)
            {
                positionVal.RemoveAt(0);
                rotationVal.RemoveAt(0);
                velocityVal.RemoveAt(0);
            }
        }

        if (isRewinding)
        {
            if (indexVal > rewindTill)
            {
                Rewind();
            }
            else
            {
                isRewinding = false;
            }
        }
    }

    public static void Rewind()
    {
        // This guard makes sure that indexVal is at least 0 after the decrement, so the list
        // lookups below stay in range.
        if (indexVal > 0)
        {
            indexVal--;

            transformVal.position = positionVal[indexVal];
            transformVal.eulerAngles = rotationVal[indexVal];
            rb.velocity = velocityVal[indexVal];
        }
    }
}
