/*
 * Every frame, resizes this UI element to realwidth by realheight, scaled to fit its parent.
 */
using UnityEngine;

public class BTScale : MonoBehaviour
{
	public RectTransform parentsize;

	public float realwidth;
	public float realheight;

	void Update()
	{
		float zoomwidth = parentsize.rect.width / 1032;
		float zoomheight = parentsize.rect.height / 600;
		// The smaller ratio against 1032 by 600 is used, so the element never overflows the
		// parent.
		float zoom = 0;
		if (zoomwidth < zoomheight)
		{
			zoom = zoomwidth;
		}
		else
		{
			zoom = zoomheight;
		}
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(realwidth * zoom, realheight * zoom);
	}
}
