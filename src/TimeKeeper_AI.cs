/*
 * Each frame while recording, the car's position, rotation, velocity and its AICarDriving
 * currentObj are appended to four lists, and Rewind steps back through them to restore that state.
 * Recording starts in Start only for objects tagged AICar, or after Reset, which OnDisable calls
 * so that a re-enabled car starts with an empty history. A rewind picks up its starting index from
 * TimeKeeper.indexVal on the first call, before isRewinding is set. From then on it uses its own
 * indexVal, and Update keeps calling Rewind until that index falls to rewindTill.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeKeeper_AI : MonoBehaviour
{
    /// <summary>
    /// The four lists are kept in step: the same index in each one holds the state of a single
    /// recorded frame.
    /// </summary>
    List<Vector3> positionVal = new List<Vector3>();
    List<Vector3> rotationVal = new List<Vector3>();
    List<Vector3> velocityVal = new List<Vector3>();
    List<int> current_objVal = new List<int>();
    public int indexVal = 0;
    float counter = 0f;

    public bool isRewinding = false;
    public bool isRecording = false;
    Transform transformVal;
    Rigidbody rb;
    /// <summary>
    /// After indexVal reaches this cap, each recorded frame also drops the oldest entry, so the
    /// history stops growing.
    /// </summary>
    int listLimit = 200;
    int timeLimitInSeconds = 3;
    public int rewindTill = 0;

    public AICarDriving AICar;

    void Start()
    {
        rewindTill = 0;
        indexVal = 0;
        isRewinding = false;
        isRecording = false;
        AICar = GetComponent<AICarDriving>();
        rb = GetComponent<Rigidbody>();
        transformVal = GetComponent<Transform>();

        if (transform.CompareTag("AICar"))
            isRecording = true;
    }

    public void Reset()
    {
        rewindTill = 0;
        indexVal = 0;
        isRewinding = false;
        isRecording = true;
        positionVal.Clear();
        rotationVal.Clear();
        velocityVal.Clear();
        current_objVal.Clear();
    }

    void Update()
    {
        if (isRecording)
        {
            if (counter < timeLimitInSeconds)
            {
                counter += Time.deltaTime;
            }

            positionVal.Add(transform.position);
            rotationVal.Add(transform.eulerAngles);
            velocityVal.Add(rb.velocity);
            current_objVal.Add(AICar.currentObj);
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
                current_objVal.RemoveAt(0);
            }
        }

        if (isRewinding)
        {
            if (indexVal > rewindTill)
            {
                indexVal -= (int)Time.deltaTime;
                Rewind();
            }
            else
            {
                isRewinding = false;
            }
        }
    }

    public void Rewind()
    {
        // The first call takes its position from TimeKeeper.indexVal, so this car rewinds from the
        // same point as the object that keeps that index.
        if (isRewinding == false)
        {
            indexVal = TimeKeeper.indexVal;
        }

        // This guard makes sure that indexVal is at least 0 after the decrement, so the list
        // lookups below stay in range.
        if (indexVal > 0)
        {

            indexVal--;

            transformVal.position = positionVal[indexVal];
            transformVal.eulerAngles = rotationVal[indexVal];
            rb.velocity = velocityVal[indexVal];
            AICar.currentObj = current_objVal[indexVal];
        }
    }

    private void OnDisable()
    {
        Reset();
    }
}
