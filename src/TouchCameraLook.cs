/*
 * Rotates the camera in place from touch movement and uses zoom as its field of view in degrees.
 */
using UnityEngine;

public class TouchCameraLook : TouchCameraBase {
	
	Camera cam;

	void Start () {

		cam = GetComponent<Camera>();
		zoom = cam.fieldOfView;

		updateBase = ThisUpdate;
	}

	void ThisUpdate()
	{
		rotation.x += movement.y;
		rotation.y -= movement.x;

		if ( cam )
			cam.fieldOfView = zoom;
		
	}

	
}
