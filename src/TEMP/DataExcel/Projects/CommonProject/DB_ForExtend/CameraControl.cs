/*
 * Sets the camera's vertical field of view once at Start, in the editor as well because of
 * ExecuteInEditMode. Screens narrower than the 1.7786666 aspect threshold get a wider angle
 * computed from height over width, while wider screens use a fixed 45°.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraControl : MonoBehaviour {

	public CameraControl()
    {
    }

	void Awake()
	{
	}

    void Start()
    {
        UpdateCameraResolution();
    }

    void UpdateCameraResolution()
    {
        Camera camera = GetComponent<Camera>();
        if (camera)
        {
            float screenWidth = UnityEngine.Screen.width;
            float screenHeight = UnityEngine.Screen.height;
            // Example: at 1024x768, atan(0.7367 × 0.75) ≈ 0.505 rad, which doubles to about 57.9°.
            if((screenWidth / screenHeight) < 1.7786666f)
            {
                double x = 0.7367478562742784;
                double angle = System.Math.Atan(x * screenHeight / screenWidth);
                camera.fieldOfView = (float)angle * Mathf.Rad2Deg * 2;
            }
            else
            {
                camera.fieldOfView = 45f;
            }
        }
    }
}
