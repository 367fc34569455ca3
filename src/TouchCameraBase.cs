/*
 * Shared logic for touch and mouse cameras. Lean Touch swipe, drag and pinch events and the scroll
 * wheel write into a movement vector, whose x and y drive rotation and whose z drives zoom. Each
 * Update the subclass's updateBase hook applies movement, then CameraUpdate pulls rotation and
 * zoom softly back inside their limits and decays movement. How zoom is shown is left to the
 * subclass. A double tap or Reset tweens rotation and zoom back with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using Lean.Touch;

public class TouchCameraBase : MonoBehaviour {
	
	[Header ("Zoom")]
	public float minZoom = 60f;
	public float maxZoom = 100f;
	public float mouseZoomSpeed = 0.1f;
	public float zoomSpeed = 0.1f;
	public float zoomSmooth = 10f;
	public float zoomBorderSmooth = 0.1f;

	[Header ("Rotation")]
	public float minRotationX = 0;
	public float minRotationY;
	public float maxRotationX = 90;
	public float maxRotationY = 360;
	public float dragSpeed = 0.1f;
	public float swipeSpeed = 0.1f;
	public float rotationSmooth = 10;
	public float rotationBorderSmooth = 0.1f;

	[Header ("Reset")]
	public float tweenDuration = 0.5f;
	public Ease tweenEase = Ease.Linear;
	public float doubleTapTime = 0.5f;
	public float tweenDelay = 0f;
	public Vector3 resetRotation;
	public float resetZoom;

	[Header ("Screensaver")]
	public float screensaverDelay = 0.5f;

	/// <summary>
	/// Time of the previous tap; two taps closer than doubleTapTime trigger Reset.
	/// </summary>
	protected float tapTimer;
	protected Vector3 rotation;
	protected float zoom;
	protected Vector3 movement = Vector3.zero;

	protected delegate void UpdateBase();
	protected UpdateBase updateBase;
	
	// Awake, since the subclasses' own Start hides a Start here.
	void Awake () {
		rotation = transform.localRotation.eulerAngles;
		
	}

	void OnEnable () {
		LeanTouch.OnFingerSwipe += OnSwipe;
		LeanTouch.OnDrag += OnDrag;
		LeanTouch.OnPinch += OnPinch;
		LeanTouch.OnFingerTap += OnFingerTap;
	}

	void OnDisable () {
		LeanTouch.OnFingerSwipe -= OnSwipe;
		LeanTouch.OnDrag -= OnDrag;
		LeanTouch.OnPinch -= OnPinch;
		LeanTouch.OnFingerTap -= OnFingerTap;
	}
	
	void Update () {
		// updateBase is assigned only by subclasses, so it must be set before the first Update.
		updateBase();
		CameraUpdate();
		CheckMouse();
	}

	void CameraUpdate()
	{
		//rotation limiting
		rotation.x -= (rotation.x-ClampAngle(rotation.x, minRotationX, maxRotationX))*rotationBorderSmooth;

		//dont focus this if player turns off motion already
		if(maxRotationY-minRotationY < 360)
			rotation.y -= (rotation.y-ClampAngle(rotation.y, minRotationY, maxRotationY))*rotationBorderSmooth;

		// Rotation has just been eased back by a fraction of its overshoot instead of
		// hard-clamped: x at 100 with max 90 and factor 0.1 becomes 99.
		transform.localRotation = Quaternion.Euler(rotation);
		
		//zoom
		zoom += movement.z;
		// Zoom uses the same soft limit: 110 with max 100 and zoomBorderSmooth 0.1 becomes 109.
		zoom -= (zoom-Mathf.Clamp(zoom, minZoom, maxZoom))*zoomBorderSmooth;

		// Movement decays toward zero at a rate set by rotationSmooth, so rotation and zoom drift
		// on after a swipe, drag or scroll.
		if (movement != Vector3.zero)
			movement = Vector3.Lerp(movement, Vector3.zero, Time.deltaTime*rotationSmooth);
		
	}

	void OnSwipe(LeanFinger finger)
	{
		// Swipes replace movement only with at most one finger down and no GUI in use.
		if ( !LeanTouch.GuiInUse && LeanTouch.Fingers.Count <= 1 )
			movement = finger.SwipeScaledDelta * swipeSpeed;
		
	}

	void OnDrag(Vector2 delta)
	{
		if(!LeanTouch.GuiInUse)
			movement = delta * dragSpeed;
	}

	void OnPinch( float scale )
	{
		// A pinch scale above 1, with fingers spreading, lowers zoom.
		if ( !LeanTouch.GuiInUse )
			movement.z -= (scale-1f) * zoomSpeed;

	}

	public void OnFingerTap( LeanFinger finger )
	{
		// The timer updates on every tap, so a third quick tap resets again.
		if ( Time.time - tapTimer < doubleTapTime )
		{
			Reset();
		}
		tapTimer = Time.time;
	}


	void CheckMouse()
	{

		if ( Input.GetAxis( "Mouse ScrollWheel" ) != 0 )
			movement.z -= Input.GetAxis( "Mouse ScrollWheel" ) * mouseZoomSpeed;

	}


	public void GoTo( Vector3 toRot, float toZoom, float duration, float delay )
	{
		// Both tweens share the id camera-movement, so they can be found or killed together.
		DOTween.To(() => rotation, r => rotation = r, toRot, duration ).SetDelay( delay ).SetEase( tweenEase ).SetId( "camera-movement" );
		DOTween.To(() => zoom, x => zoom = x, toZoom, duration ).SetDelay( delay ).SetEase( tweenEase ).SetId( "camera-movement" );
		
	}

	public void Reset()
	{
		GoTo( resetRotation, resetZoom, tweenDuration, tweenDelay );

	}

	public void ResetForScreensaver()
	{
		// Jumps with zero duration once screensaverDelay seconds have passed.
		GoTo( resetRotation, resetZoom, 0f, screensaverDelay );
	}

	static float ClampAngle (float angle, float min, float max) {
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		return Mathf.Clamp (angle, min, max);
	}
}
