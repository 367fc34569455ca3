/*
 * Orbits a child camera: this object rotates from touch movement, and zoom sets how far behind it
 * the camera sits along local z.
 */
using UnityEngine;

public class TouchCameraOrbit : TouchCameraBase {


	Transform cameraTransform;
	// Use this for initialization
	void Start () {
		cameraTransform = GetComponentInChildren<Camera>().transform;
		zoom = -cameraTransform.localPosition.z;

		updateBase = ThisUpdate;
	}

	void ThisUpdate()
	{
		rotation.x -= movement.y;
		rotation.y += movement.x;

		if ( cameraTransform )
			cameraTransform.localPosition = new Vector3( 0, 0, -zoom );
		
	}
}
