/*
 * Keeps the camera's visible half-width at orthoWidth world units, recomputing orthographicSize at
 * start and whenever the aspect ratio changes.
 */
using UnityEngine;

public class OrthographicCameraController : MonoBehaviour
{
	float aspectRatio;
	float orthoWidth = 14.56f;

	void Awake () 
	{ 
		UpdateCamera();
	}
	
	void Update ()
	{
		float newAspectRatio = (float)Screen.width/Screen.height;
        if (newAspectRatio != aspectRatio)
        {
			UpdateCamera();
		}
	}

	void UpdateCamera()
	{
		aspectRatio = (float)Screen.width/Screen.height;
		GetComponent<Camera>().orthographicSize = orthoWidth/Screen.width*Screen.height;
    }
}
