using UnityEngine;

public class K_CameraRange : MonoBehaviour {

	/// <summary>
	/// Letterboxes or pillarboxes the camera viewport so the visible area keeps a 9:16 portrait
	/// ratio; runs once, so later window resizes are not handled.
	/// </summary>
	void Start () {

        float targetaspect = 0.5625f; // Target Ratio (Width/Height)
        float windowaspect = (float)Screen.width / Screen.height; // window aspect : Current Ratio
		float scaleheight = windowaspect / targetaspect; // Zoom ratio = (Current ratio / target ratio)
		
		Camera camera = GetComponent<Camera>();

		// Calculates the scale ratio if the scale ratio is less than one
		if (scaleheight < 1.0f){
			Rect rect  = camera.rect;
			rect.width  = 1.0f;
			rect.height = scaleheight;
			rect.x      = 0;
			// Centres the band vertically, e.g. a 0.5 window gives scaleheight 0.889 and y 0.056.
			rect.y      = (1.0f - scaleheight) / 2.0f;
			camera.rect = rect;
		}
		else{ // Calculates the scaling ratio if the scaling ratio value is 1 or more
			float scalewidth = 1.0f / scaleheight;
			Rect rect    = camera.rect;
			rect.width   = scalewidth;
			rect.height  = 1.0f;
			// Pillarbox case: a 0.75 window gives scaleheight 1.333, width 0.75, x 0.125.
			rect.x       = (1.0f - scalewidth) / 2.0f;
			rect.y       = 0;
			camera.rect  = rect;
	
		}
	}
}
