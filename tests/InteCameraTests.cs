/*
 * Tests InteCamera, an orbit camera in the Inte scene whose pivot lies distance units ahead of the
 * camera. Drag sets the mouse axes and holds a button for some frames, then clears both and steps
 * 100 frames so the motion settles before the checks. The tests cover orbiting with a pitch clamp,
 * panning within bounds, zooming by touch and by wheel, blocked input, turning after idling, a
 * reset on double click, and the GoTo, MoveY and mode calls.
 */
using UnityEngine;
using Xunit;

public class InteCameraTests : SceneTest
{
    readonly InteCamera inte;
    readonly Transform cam;
    readonly Vector3 start;

    public InteCameraTests() : base(Scenes.Inte)
    {
        inte = Find<InteCamera>();
        cam = inte.transform;
        start = cam.position;
        // The pointer starts at the middle of a 1920 by 1080 screen, inside the input area.
        Input.mousePosition = new Vector3(960, 540, 0);
    }

    Vector3 Pivot => cam.position + cam.forward * inte.distance;

    void Drag(KeyCode button, float x, float y, int frames)
    {
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Input.SetKey(button, true);
        Player.Step(frames);
        Input.SetKey(button, false);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Player.Step(100);
    }

    [Fact]
    public void LeftDragOrbitsWithPitchClamped()
    {
        float distance = (start - Pivot).magnitude;
        Drag(KeyCode.Mouse0, 2, 0, 10);
        // Orbiting keeps the pivot at (0,0.5,0) and the distance to it, and swings the camera
        // beyond -1 on x.
        Near(new Vector3(0, 0.5f, 0), Pivot);
        Near(distance, (cam.position - Pivot).magnitude);
        Assert.True(cam.position.x < -1, cam.position.ToString());

        Drag(KeyCode.Mouse0, 0, -100, 10);
        // A large downward drag stops the pitch at 89 degrees.
        Near(89f, cam.eulerAngles.x, 0.5f);
    }

    [Fact]
    public void RightDragPansInAHorizontalPlaneWithinBounds()
    {
        Drag(KeyCode.Mouse1, 1, 1, 5);
        Assert.True(Pivot.x < -0.5f, Pivot.ToString());
        // Panning moves the pivot only in the horizontal plane, so its height stays 0.5.
        Near(0.5f, Pivot.y);

        Drag(KeyCode.Mouse1, -10000, 0, 5);
        Player.Step(200);
        // A huge pan is held at the bound, 100 on x.
        Near(new Vector3(100, 0.5f, 0), Pivot, 0.5f);
    }

    [Fact]
    public void TwoTouchesZoom()
    {
        float distance = (start - Pivot).magnitude;
        Input.SetTouches(new Vector2(900, 500), new Vector2(1000, 500));
        Input.SetAxis("Mouse Y", 1);
        Player.Step(5);
        Input.SetTouches();
        Input.SetAxis("Mouse Y", 0);
        Player.Step(100);
        // Spreading two touches zooms out by more than 0.5 while the pivot stays where it was.
        Near(new Vector3(0, 0.5f, 0), Pivot);
        Assert.True(inte.distance > distance + 0.5f, inte.distance.ToString());
    }

    [Fact]
    public void WheelZoomsWithinLimits()
    {
        Input.SetAxis("Mouse ScrollWheel", 1);
        Player.Step(200);
        // A positive wheel zooms in down to zoomMin, and a negative one zooms out up to zoomMax.
        Near(inte.zoomMin, inte.distance);
        Input.SetAxis("Mouse ScrollWheel", -1);
        Player.Step(200);
        Near(inte.zoomMax, inte.distance);
    }

    [Fact]
    public void NoInputOverUiWhileBlockedOrOutsideTheInputBounds()
    {
        // Each of the three drags is meant to be ignored: the first starts over the UI at
        // (100,40), the second is made while LeftShift is held, and the third starts at x 0.5 of
        // the screen, outside bounds that cover only its left quarter.
        Input.mousePosition = new Vector3(100, 40, 0);
        Drag(KeyCode.Mouse0, 2, 0, 10);
        Input.mousePosition = new Vector3(960, 540, 0);
        Input.SetKey(KeyCode.LeftShift, true);
        Drag(KeyCode.Mouse0, 2, 0, 10);
        Input.SetKey(KeyCode.LeftShift, false);
        inte.paramInputBounds = new Rect(0, 0, 0.25f, 1);
        Drag(KeyCode.Mouse0, 2, 0, 10);
        Near(start, cam.position);
    }

    [Fact]
    public void TurnsByItselfAfterTheAutoDelay()
    {
        Player.Step(450);
        Near(start, cam.position);
        Player.Step(150);
        // 450 idle frames leave the camera still, and by 600 it has started turning on its own.
        Assert.True((start - cam.position).magnitude > 0.1f);
    }

    [Fact]
    public void DoubleClickResets()
    {
        // The reset distance is set to 3, so the check below does not depend on the scene's value.
        inte.resetZoom = 3;
        Drag(KeyCode.Mouse0, 2, 0, 10);
        Press(KeyCode.Mouse0, 2);
        Press(KeyCode.Mouse0);
        Player.Step(200);
        Near(inte.resetPosition, Pivot);
        Near(3f, inte.distance);
        Near(Quaternion.Euler(inte.resetRotation), cam.rotation);
    }

    [Fact]
    public void GoToMoveYAndModes()
    {
        // GoTo sets the pivot, the angles and a distance of 4, and MoveY then raises the pivot by
        // 1 to (1,1,1).
        inte.GoTo(new Vector3(1, 0, 1), new Vector3(45, 90, 0), 4);
        inte.MoveY(1);
        Player.Step(100);
        Near(new Vector3(1, 1, 1), Pivot);
        Near(4f, inte.distance);
        Near(Quaternion.Euler(45, 90, 0), cam.rotation);

        inte.Mode2D();
        Player.Step(100);
        Assert.True(Camera.main.orthographic);
        // In 2D the camera is orthographic, looks straight down and has a size of 2.
        Near(-1f, cam.forward.y);
        Near(2f, Camera.main.orthographicSize);

        inte.Mode3D();
        Player.Step(100);
        Assert.False(Camera.main.orthographic);
        // Back in 3D the camera is perspective again, with a pitch of 30 degrees.
        Near(30f, cam.eulerAngles.x, 0.01f);

        inte.ModePano();
        Input.SetAxis("Mouse ScrollWheel", -1);
        Player.Step(100);
        // In pano mode, zooming out by wheel widens the view to fovMax.
        Near(inte.fovMax, Camera.main.fieldOfView, 0.01f);
        float yaw = cam.eulerAngles.y;
        Input.SetAxis("Mouse ScrollWheel", 0);
        Drag(KeyCode.Mouse0, 1, 0, 10);
        // The press frame is the double-click check, so nine frames turn.
        Near(Mathf.Repeat(yaw - 9 * inte.thetaSpeed, 360), cam.eulerAngles.y, 0.5f);
    }
}
