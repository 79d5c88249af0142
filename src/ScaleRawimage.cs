/*
 * While the UI controller reports a press, the object's Y scale shrinks at sensitivity per second,
 * and after release it grows back at gravity per second. input is kept between 0.2 and 0.5, and
 * the Y scale is 0.5 plus input, which gives 0.7 to 1.0. For example, pressing at 60 fps takes 5 ×
 * 0.0167 ≈ 0.083 off per frame, so input falls from 0.5 to 0.2 in about four frames.
 */
using UnityEngine;

public class ScaleRawimage : MonoBehaviour
{
    public float sensitivity = 5f;
    public float gravity = 2f;
    public float input;
    float scaleY;
    RCC_UIController UI;

    // Use this for initialization
    void Start()
    {
        input = 0.5f;
        scaleY = 0.5f;
        UI = GetComponent<RCC_UIController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (UI.pressing)
        {
            if (input > 0.2f)
            {
                input -= Time.deltaTime * sensitivity;
                transform.localScale = new Vector3(1f, scaleY + input, 1f);
            }
        }
        else
        {
            if (input < 0.49f)
            {
                input += Time.deltaTime * gravity;

                transform.localScale = new Vector3(1f, scaleY + input, 1f);
            }
        }

        if(input < 0.2f)
        {
            input = 0.2f;
        }

        if(input > 0.5f)
        {
            input = 0.5f;
        }
    }
}
