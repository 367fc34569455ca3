/*
 * Orbit camera for mouse and touch: Update turns input into target rotation, pivot position, zoom
 * and field of view, and FixedUpdate eases the camera toward them. The camera sits distance units
 * behind a pivot transform along its own forward axis; panning moves the pivot and rotating swings
 * the camera around it. 2D mode looks straight down through an orthographic camera, pano turns in
 * place with inverted rotation and zooms by field of view, and 3D orbits freely. After autoDelay
 * seconds without input the view turns on its own. GoTo and Reset set new targets that use the
 * same easing.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.EventSystems;

public class InteCamera : MonoBehaviour {

    public enum Modes
    {
        mode2d,
        mode3d,
        pano
    }

    [Header( "Keys" )]
    public KeyCode key0 = KeyCode.Mouse0;
    public KeyCode key1 = KeyCode.Mouse1;
    public KeyCode blockKey = KeyCode.LeftShift;

    [Header( "Rotation" )]
    public float thetaSpeed = 5f;
    public float phiSpeed = 2f;
    public float phiBoundMin = -89f;
    public float phiBoundMax = 89f;
    [Range( 0f, 1f )]
    public float rotateSmoothing = 0.1f;

    [Header( "Move" )]
    public float moveSpeed = 10f;
    [Range( 0f, 1f )]
    public float moveSmoothing = 0.1f;
    public bool useMoveBounds = true;
    public float moveBounds = 100f;


    [Header( "Zoom" )]
    public float zoomSpeed = 5f;
    public float zoomMin = 1f;
    public float zoomMax = 10f;
    public float orthoFactor = 0.5f;
    public float distance = 2f;

    [Header( "FOV" )]
    public float fovSpeed = 20f;
    public float fovMin = 15f;
    public float fovMax = 120f;

    [Header( "AutoRotation" )]
    [Tooltip( "Po jakim czasie odpalic autorotacje" )]
    public float autoDelay = 10f;
    public float autoThetaSpeed = 0.1f;
    public float autoPhiSpeed = 0f;
    private float lastInputTime;

    [Header( "Reset" )]
    public Vector3 resetPosition;
    public Vector3 resetRotation;
    public float resetZoom;
    public float resetFov;
    public bool doubleClickReset;
    private float doubleClickTime = 0.5f;

    [Header( "Input Bounds" )]
    [Tooltip( "Obszar ekranu w ktorym wykrywane sa zdarzenia" )]
    public Rect paramInputBounds = new Rect(0f,0f,1f,1f);
    /// <summary>
    /// Pixel rectangle rebuilt each Update from paramInputBounds, whose fields are fractions of the
    /// camera's pixel size; (0,0,0.5,1) on a 1920 by 1080 view keeps input to the left 960 by 1080.
    /// </summary>
    private Rect inputBounds;

    [Header( "Pivot" )]
    public Transform target;
    public bool usePivotPoint = true;
    public Transform pivotTransform;
    public Vector3 pivotPoint= new Vector3(0,0,0);
    
    public Modes mode = Modes.mode3d;

    /// <summary>
    /// euler.x is yaw around world up and euler.y is pitch, both in degrees, so pitch can be
    /// clamped before targetRot is built.
    /// </summary>
    private Vector2 euler;
    private Quaternion targetRot;
    private Vector3 targetPos;
    private float targetZoom;
    private float targetFov;

    // Use this for initialization
    public void Start () {
        EulerInit(transform.eulerAngles); //set euler values

        if (!target)
        {
            GameObject go = new GameObject("_FreeCameraTarget");
            go.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;
            target = go.transform;
        }
        
        // The pivot comes from the fixed pivotPoint, else from pivotTransform projected onto the
        // camera's forward line, else from a point distance units straight ahead.
        if (usePivotPoint)
        {
            target.position = pivotPoint;
            targetZoom = ( transform.position - target.position ).magnitude;
        }
        else if (pivotTransform != null)
        {
            usePivotPoint = true;
            // In camera space, dropping x and y projects the pivot onto the forward line, and its
            // z becomes the zoom. With unit scale, a pivot 5 ahead and 1 to the right gives zoom 5
            // and a pivot 5 straight ahead.
            Vector3 localPos = transform.worldToLocalMatrix.MultiplyPoint3x4( pivotTransform.position );
            localPos.x = 0;
            localPos.y = 0;
            targetZoom = localPos.z;
            target.position = transform.localToWorldMatrix.MultiplyPoint3x4( localPos );
        }
        else
        {
            target.position = transform.position + transform.forward * distance;
            targetZoom = distance;
        }

        targetRot = transform.rotation;
        targetPos = target.position;
        targetFov = GetComponent<Camera>().fieldOfView;
              
    }

    private void EulerInit(Vector3 angles)
    {
        euler.x = angles.y;
        euler.y = angles.x;
        // Repeat shifts pitch into -180 to 180, so 350 degrees becomes Repeat(530, 360) - 180 =
        // -10 and the phi bounds clamp it correctly.
        euler.y = Mathf.Repeat(euler.y + 180f, 360f) - 180f;
    }
	
	// Update is called once per frame
	public void Update () {
        
        //update input rectangle
        inputBounds.x = GetComponent<Camera>().pixelWidth * paramInputBounds.x;
        inputBounds.y = GetComponent<Camera>().pixelHeight * paramInputBounds.y;
        inputBounds.width = GetComponent<Camera>().pixelWidth * paramInputBounds.width;
        inputBounds.height = GetComponent<Camera>().pixelHeight * paramInputBounds.height;

        // Autorotation is checked before the UI and block-key returns, so it keeps running while
        // the pointer is over UI or the block key is held.
        CheckAutorotation();
        

        //do not perform any key events if mouse is over SampleModel UI
        if ( EventSystem.current && EventSystem.current.IsPointerOverGameObject() )
        {
            return;
        }

        // Holding blockKey stops all camera input this frame, including scroll zoom.
        if ( Input.GetKey( blockKey ) )
        {
            return;
        }

        if( target && inputBounds.Contains(Input.mousePosition) )
        {
            float axisX = Input.GetAxis("Mouse X");
            float axisY = Input.GetAxis("Mouse Y");

            // One touch counts as the rotate button and two touches pinch to zoom.
            bool key0Pressed = Input.GetKey(key0) || Input.touchCount == 1;
            bool key1Pressed = Input.GetKey(key1);
            bool pinch = Input.touchCount == 2;

            {
                // Pan is tested first, so holding the pan button while two fingers touch pans.
                if (key1Pressed)
                {
                    lastInputTime = Time.time;

                    //move
                    axisX = axisX * moveSpeed * 0.005f * targetZoom;
                    // Pan speed grows with targetZoom: at zoom 10 and moveSpeed 10, one axis unit
                    // moves the pivot 10 * 0.005 * 10 = 0.5.
                    axisY = axisY * moveSpeed * 0.005f * targetZoom;
                    // The pivot's height is saved and restored, so panning moves it only
                    // horizontally.
                    float y = targetPos.y;
                    targetPos -= transform.up * axisY + transform.right * axisX;
                    targetPos.y = y;

                    //clamp move
                    if ( useMoveBounds )
                    {
                        // The bounds form a cube of half-size moveBounds around the origin; y is
                        // clamped too, which also limits MoveY.
                        targetPos.x = Mathf.Clamp( targetPos.x, -moveBounds, moveBounds );
                        targetPos.y = Mathf.Clamp( targetPos.y, -moveBounds, moveBounds );
                        targetPos.z = Mathf.Clamp( targetPos.z, -moveBounds, moveBounds );
                    }

                    
                }
                else if(pinch)
                {
                    //zoom in touch devices
                    lastInputTime = Time.time;

                    // Vertical movement while two touches are down changes the zoom, scaled by the
                    // current zoom in the same way as panning.
                    axisY = axisY * zoomSpeed * 0.005f * targetZoom;
                    targetZoom += axisY;
                    targetZoom = Mathf.Max(0.1f, targetZoom);
                    
                }
                else if (key0Pressed)
                {

                    //double click reset
                    if ( Input.GetMouseButtonDown( 0 ) && doubleClickReset )
                    {
                        // lastInputTime is refreshed on held frames and other input but not on the
                        // press frame itself, so a press within doubleClickTime of the last such
                        // frame resets the view.
                        if ( Time.time - lastInputTime < doubleClickTime )
                        {
                            Reset();
                            Debug.Log("2click");
                            // Setting the time back by doubleClickTime stops a third click from
                            // resetting again; autorotation starts doubleClickTime before autoDelay.
                            lastInputTime = Time.time - doubleClickTime;
                        }
                    }
                    else
                    {


                    //rotation
                    lastInputTime = Time.time;
                    // The axes become degrees of yaw and pitch; pano mode flips both, so dragging
                    // turns the view the other way.
                    axisX *= thetaSpeed;
                    axisY *= phiSpeed;
                    if( mode == Modes.pano )
                    {
                        axisX *= -1;
                        axisY *= -1;
                    }
                    euler.x += axisX;
                    euler.y -= axisY;
                    
                    // Pitch stays within phiBoundMin to phiBoundMax, -89 to 89 by default, just
                    // short of looking straight up or down.
                    euler.y = ClampAngle(euler.y, phiBoundMin, phiBoundMax);

                    if( mode == Modes.mode2d)
                    {
                        // 2D mode forces a straight-down pitch while yaw still changes.
                        euler.y = 90;
                    }
                    
                    targetRot = Quaternion.Euler(euler.y, euler.x, 0);
                    }
                }
                
                //always zoom even if not pressing mouse key
                targetZoom -= Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
                // Scroll zoom runs whenever the pointer is inside the bounds, whatever is held.
                // The clamp to zoomMin and zoomMax also limits pinch zoom.
                targetZoom = Mathf.Max(0.1f, targetZoom);
                targetZoom = Mathf.Clamp( targetZoom, zoomMin, zoomMax );
                if( mode == Modes.pano )
                {
                    // In pano, scrolling changes the field of view by fovSpeed degrees per scroll
                    // unit, within fovMin to fovMax.
                    targetFov = Mathf.Clamp( targetFov - Input.GetAxis("Mouse ScrollWheel") * fovSpeed, fovMin, fovMax );
                }
            }

           

           
        }
    }

    private void CheckAutorotation()
    {
        //autorotation
        if ( Time.time - lastInputTime > autoDelay && autoDelay > 0f )
        {

            // autoThetaSpeed and autoPhiSpeed are added once per Update, so they are degrees per
            // frame.
            euler.x += autoThetaSpeed;
            euler.y -= autoPhiSpeed;

            euler.y = ClampAngle( euler.y, phiBoundMin, phiBoundMax );

            if( mode == Modes.mode2d)
            {
                euler.y = 90;
            }

            targetRot = Quaternion.Euler(euler.y, euler.x, 0);
        }


    }

    public void FixedUpdate()
    {
        // Easing by a fixed fraction each physics step closes part of the remaining gap: with
        // smoothing 0.1, about 10 percent per step.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, rotateSmoothing);
        target.position = Vector3.Lerp(target.position, targetPos, moveSmoothing);
        if(mode == Modes.pano)
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, targetFov, moveSmoothing);
        else {
            // distance eases toward targetZoom, the camera is placed that far behind the pivot,
            // and orthographicSize follows so zoom also works in 2D.
            distance = moveSmoothing*targetZoom+(1-moveSmoothing)*distance;
            transform.position = target.position - transform.rotation * new Vector3(0f, 0f, distance);
            GetComponent<Camera>().orthographicSize = distance*orthoFactor;    
        }
        
    }

    private static float ClampAngle(float angle, float min, float max)
    {
        // One wrap of 360 brings angles just outside a full turn back before clamping; 370 becomes
        // 10.
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    public void GoTo(Vector3 toPos, Vector3 toRot, float toZoom )
    {
        // Counting as input delays autorotation. Re-deriving euler from toRot lets later drags
        // continue from the new angles.
        lastInputTime = Time.time;
        targetPos = toPos;
        targetRot = Quaternion.Euler( toRot );
        targetZoom = toZoom;
        EulerInit( toRot );
    }

    public void Reset()
    {
        GoTo(resetPosition, resetRotation, resetZoom);
    }

    public void MoveY( float val = 1 )
    {
        targetPos.y += val;
    }

    public void Mode2D()
    {
        mode = Modes.mode2d;
        this.GetComponent<Camera>().orthographic = true;
        // Pitch in euler is left as it was; the next rotation input or autorotation sets it to 90.
        targetRot = Quaternion.Euler( 90, euler.x, 0 );
    }

    public void Mode3D()
    {
        mode = Modes.mode3d;
        this.GetComponent<Camera>().orthographic = false;
        // Resets pitch to 30 degrees and keeps the yaw.
        euler.y = 30;
        targetRot = Quaternion.Euler( 30, euler.x, 0 );
    }

    public void ModePano()
    {
        mode = Modes.pano;
        this.GetComponent<Camera>().orthographic = false;
        targetRot = Quaternion.Euler( 0, euler.x, 0 );
    }

}
