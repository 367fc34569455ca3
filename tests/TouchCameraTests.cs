/*
 * Tests the camera control scenes by feeding touches, mouse buttons and the scroll axis frame by
 * frame. The look tests start with the camera at Euler (20, 30, 0) and measure yaw change as 30
 * minus the current y angle, wrapped into 0 to 360. The orbit test turns a pivot rather than the
 * camera. The free-look test checks that mouse axes move the rig only while the left mouse button
 * is held.
 */
using UnityEngine;
using Xunit;

public class TouchCameraLookTests : SceneTest
{
    readonly Transform cam;
    readonly Quaternion start = Quaternion.Euler(20, 30, 0);

    public TouchCameraLookTests() : base(Scenes.Look) { cam = Camera.main.transform; }

    /// <summary>One finger from a to b; held holds it there before it lifts.</summary>
    internal static void Finger(Vector2 a, Vector2 b, int held)
    {
        Input.SetTouches(a);
        Player.Step();
        Input.SetTouches(b);
        Player.Step(held);
        Input.SetTouches();
        // Stepping 100 frames after the lift lets the motion settle before the caller reads the
        // camera.
        Player.Step(100);
    }

    [Fact]
    public void KeepsItsAngleOnTheFirstFrame() => Near(start, cam.rotation);

    [Fact]
    public void SwipeTurnsFartherThanAHeldDragOfTheSameLength()
    {
        Finger(new Vector2(900, 500), new Vector2(1000, 500), 20);
        // Dragging to the right lowers the yaw, and wrapping gives the degrees turned: for
        // example, y = 340 gives Repeat(-310, 360) = 50.
        float dragged = Mathf.Repeat(30 - cam.eulerAngles.y, 360);
        Finger(new Vector2(900, 500), new Vector2(1000, 500), 1);
        // The total turn minus the drag's share isolates the swipe, which is expected to go 5 to
        // 20 degrees farther.
        float swiped = Mathf.Repeat(30 - cam.eulerAngles.y, 360) - dragged;
        Assert.InRange(dragged, 40, 60);
        Assert.InRange(swiped, dragged + 5, dragged + 20);
    }

    [Fact]
    public void PinchAndWheelZoomAndSpringBack()
    {
        Camera camera = Camera.main;
        Input.SetTouches(new Vector2(800, 500), new Vector2(1100, 500));
        Player.Step();
        Input.SetTouches(new Vector2(900, 500), new Vector2(1000, 500));
        Player.Step(3);
        // Moving the two fingers closer widens the field of view above 60.
        Assert.True(camera.fieldOfView > 60.1f, camera.fieldOfView.ToString());
        Input.SetTouches();

        Input.SetAxis("Mouse ScrollWheel", -100);
        Player.Step();
        Input.SetAxis("Mouse ScrollWheel", 0);
        Player.Step(20);
        // The large scroll-out first overshoots past 100, and within 200 more frames it springs
        // back to 100.
        Assert.True(camera.fieldOfView > 100.5f, camera.fieldOfView.ToString());
        Player.Step(200);
        Near(100f, camera.fieldOfView, 0.01f);
        // Both fingers lifted at once are not read as one-finger swipes.
        Near(start, cam.rotation);
    }

    [Fact]
    public void PitchSpringsBackInsideTheLimits()
    {
        Finger(new Vector2(960, 600), new Vector2(960, 400), 20);
        Player.Step(200);
        // After the spring-back the camera is level, with forward.y ≈ 0, not back at its starting
        // 20° pitch.
        Near(0f, cam.forward.y, 0.01f);
    }

    [Fact]
    public void DoubleTapTweensBackToTheReset()
    {
        Finger(new Vector2(900, 500), new Vector2(1100, 500), 20);
        Camera.main.fieldOfView = 80;
        Input.mousePosition = new Vector3(960, 540, 0);
        Press(KeyCode.Mouse0);
        // Two two-frame presses in a row form the double tap.
        Press(KeyCode.Mouse0);
        Player.Step(10);
        // Ten frames in, the tween is still under way; by thirty it has reached the start rotation
        // and a 60° view.
        Assert.True(Quaternion.Angle(start, cam.rotation) > 1);
        Player.Step(20);
        Near(start, cam.rotation);
        Near(60f, Camera.main.fieldOfView);
    }

    [Fact]
    public void ScreensaverResetJumpsAfterItsDelay()
    {
        Finger(new Vector2(900, 500), new Vector2(1100, 500), 20);
        var look = cam.GetComponent<TouchCameraLook>();
        // The reset is delayed: the camera is still turned after 20 frames and back at the start
        // by 30.
        look.ResetForScreensaver();
        Player.Step(20);
        Assert.True(Quaternion.Angle(start, cam.rotation) > 1);
        Player.Step(10);
        Near(start, cam.rotation);
    }
}

public class TouchCameraOrbitTests : SceneTest
{
    public TouchCameraOrbitTests() : base(Scenes.Orbit) { }

    [Fact]
    public void DragTurnsThePivotAndWheelMovesTheCameraWithinLimits()
    {
        Transform pivot = Find("Pivot").transform, cam = Camera.main.transform;
        Near(Quaternion.Euler(20, 45, 0), pivot.rotation);

        TouchCameraLookTests.Finger(new Vector2(900, 500), new Vector2(1000, 500), 20);
        Assert.InRange(Mathf.Repeat(pivot.eulerAngles.y - 45, 360), 40, 60);
        // A horizontal drag changes only the pivot's yaw, and its pitch stays at 20.
        Near(20f, pivot.eulerAngles.x, 0.01f);

        Input.SetAxis("Mouse ScrollWheel", -100);
        Player.Step();
        Input.SetAxis("Mouse ScrollWheel", 0);
        Player.Step(300);
        // The scroll-out stops the camera at its limit of local z -10.
        Near(new Vector3(0, 0, -10), cam.localPosition, 0.01f);
    }
}

public class FreeLookTests : SceneTest
{
    public FreeLookTests() : base(Scenes.FreeLook) { }

    [Fact]
    public void AxesFollowTheMouseOnlyWhileFire1IsHeld()
    {
        var freeLook = Find<Cinemachine.CinemachineFreeLook>();
        Vector3 start = freeLook.transform.position;
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 1);
        Player.Step(10);
        // While Fire1 is not held, the mouse axes leave the rig in place.
        Near(start, freeLook.transform.position);

        Input.SetKey(KeyCode.Mouse0, true);
        Player.Step(10);
        Assert.True(freeLook.m_XAxis.Value > 10 && freeLook.m_YAxis.Value > 0.6f);
        Assert.True((start - freeLook.transform.position).magnitude > 1);
        // The camera stays on the line through its LookAt target, facing it.
        Near((Camera.main.transform.position - freeLook.LookAt.position).normalized, -Camera.main.transform.forward);
    }
}
