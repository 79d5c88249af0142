/*
 * ClearSight adds this to a renderer that stands between the camera and the car, and calls
 * BeTransparent every frame while it is in the way. The material's colour is see-through then;
 * after a frame without a call the original colour comes back and the component removes itself.
 */
using UnityEngine;

public class AutoTransparent : MonoBehaviour
{
    private Renderer rend;
    private Color oldColor;
    private bool inTheWay = false;
    private float targetAlpha = 0.3f;

    void Awake()
    {
        rend = GetComponent<Renderer>();
        oldColor = rend.material.color;
    }

    public void BeTransparent()
    {
        Color seeThrough = oldColor;
        seeThrough.a = targetAlpha;
        rend.material.color = seeThrough;
        inTheWay = true;
    }

    // LateUpdate comes after every Update, so a call from ClearSight in this frame is always seen.
    void LateUpdate()
    {
        if (!inTheWay)
        {
            rend.material.color = oldColor;
            Destroy(this);
        }
        inTheWay = false;
    }
}
