/*
 * Drives object selection in the showroom by clicking world points through the main camera. It
 * then checks the selection list and the results of the rotate, translate, focus, measure and
 * shift-drag tools. Table and Shelf are found in the constructor. TableTop and ShelfFront are
 * points on those objects' surfaces, so moving the objects in the scene would break the clicks.
 */
using System.Linq;
using RLD;
using UnityEngine;
using Xunit;

public class SelectionTests : SceneTest
{
    readonly RTObjectSelection selection;
    readonly GameObject table, shelf;

    public SelectionTests() : base(Scenes.Showroom)
    {
        selection = Find<RTObjectSelection>();
        table = Find("Table");
        shelf = Find("Shelf");
    }

    static readonly Vector3 TableTop = new Vector3(0, 0.775f, 0), ShelfFront = new Vector3(2, 0.4f, -0.25f);

    /// <summary>
    /// Control is held around the whole click, so it is down on both the press frame and the
    /// release frame.
    /// </summary>
    void CtrlClick(Vector3 world)
    {
        Input.SetKey(KeyCode.LeftControl, true);
        Click(world);
        Input.SetKey(KeyCode.LeftControl, false);
    }

    [Fact]
    public void ClickSelectsTheRootCtrlClickAddsAndEmptySpaceDeselects()
    {
        Click(TableTop);
        Assert.Equal(new[] { table }, selection.SelectedObjects);
        CtrlClick(ShelfFront);
        Assert.Equal(new[] { table, shelf }, selection.SelectedObjects);
        // This screen point is expected to hit no object, and clicking it clears the selection.
        Input.mousePosition = new Vector3(960, 1000, 0);
        Press(KeyCode.Mouse0);
        Assert.Empty(selection.SelectedObjects);
    }

    [Fact]
    public void DeleteKeyDeletesTheSelection()
    {
        Click(TableTop);
        Press(KeyCode.Delete);
        Assert.Null(Find("Table"));
        Assert.Empty(selection.SelectedObjects);
    }

    [Fact]
    public void RotateTurnsTheSelectionAboutItsGroupCentre()
    {
        var rotate = Find<RTObjectSelectionRotate>();
        Click(TableTop);
        CtrlClick(ShelfFront);
        // With the table at the origin and the shelf at (2, 0, 0), the expected results put the
        // pivot at (0.9, 0, 0), which is not the midpoint of the two positions. A 90° turn about Y
        // maps (x, z) to (z, -x), so the table's offset (-0.9, 0) becomes (0, 0.9) and the shelf's
        // offset (1.1, 0) becomes (0, -1.1).
        rotate.RotateY("90");
        Near(new Vector3(0.9f, 0, 0.9f), table.transform.position);
        Near(new Vector3(0.9f, 0, -1.1f), shelf.transform.position);
        Near(Quaternion.Euler(0, 90, 0), shelf.transform.rotation);

        // A non-numeric angle is logged and leaves the rotation as it was.
        Assert.Contains("Rotate Failed", Logged(() => rotate.RotateX("abc")));
        Near(Quaternion.Euler(0, 90, 0), table.transform.rotation);
    }

    [Fact]
    public void TranslateMovesEachSelectedRootOnceAlongItsOwnAxis()
    {
        var translate = Find<RTObjectSelectionTranslate>();
        // With nothing selected, translating moves nothing.
        translate.TranslateX("0.5");
        Near(Vector3.zero, table.transform.position);

        Click(TableTop);
        Find<RTObjectSelectionRotate>().RotateY("90");
        // After the 90° turn about Y, the table's local X axis points along world -Z, so 0.5 along
        // X lands at (0, 0, -0.5).
        translate.TranslateX("0.5");
        Near(new Vector3(0, 0, -0.5f), table.transform.position);
        Assert.Contains("Translate Failed", Logged(() => translate.TranslateZ("x")));
        Near(new Vector3(0, 0, -0.5f), table.transform.position);

        GameObject poster = Find("Poster");
        Transform handle = poster.GetComponentInChildren<ImageHandle>().transform;
        Click(new Vector3(-2, 1, -0.01f));
        CtrlClick(new Vector3(-2, 0.2f, 0.025f));
        // The handle is the poster's child, and both are selected in click order.
        Assert.Equal(new[] { handle.gameObject, poster }, selection.SelectedObjects);
        translate.TranslateY("0.5");
        Near(new Vector3(-2, 0.5f, 0), poster.transform.position);
        // The poster moves by 0.5 while the handle's local position stays at zero, so the child
        // moves only through its parent and is not shifted twice.
        Near(Vector3.zero, handle.localPosition);
    }

    [Fact]
    public void FocusFramesTheSelectionInTheCamera()
    {
        Click(ShelfFront);
        Find<RTFocusHelper>().Focus();
        Player.Step(100);
        Transform cam = Camera.main.transform;
        Vector3 center = new Vector3(2, 0.4f, 0);
        Near((center - cam.position).normalized, cam.forward);
        // The expected distance is twice the length of (0.4, 0.4, 0.25): sqrt(0.3825) ≈ 0.618,
        // times two ≈ 1.24 units.
        Near(2 * new Vector3(0.4f, 0.4f, 0.25f).magnitude, (center - cam.position).magnitude);
    }

    [Fact]
    public void MeasuresShowTheSelectionsSizeBesideItsBox()
    {
        var measures = Find<MeasureManager>();
        Click(TableTop);
        Assert.False(measures.measureX.gameObject.activeSelf);

        measures.ShowMeasures = true;
        Player.Step();
        Assert.Equal(new[] { "120.0 cm", "75.0 cm", "60.0 cm" }, new[] { measures.measureX.text, measures.measureY.text, measures.measureZ.text });
        Assert.True(measures.measureY.gameObject.activeSelf);
        // With the table 1.2 by 0.6 centred on the origin, the X label sits 0.05 beyond the front
        // face (-0.3 - 0.05) and the Z label 0.05 beyond the left face (-0.6 - 0.05).
        Near(new Vector3(0, 0.4f, -0.35f), measures.measureX.transform.position);
        Near(new Vector3(0, 0.875f, 0), measures.measureY.transform.position);
        Near(new Vector3(-0.65f, 0.4f, 0), measures.measureZ.transform.position);

        Input.mousePosition = new Vector3(960, 1000, 0);
        Press(KeyCode.Mouse0);
        Assert.False(measures.measureZ.gameObject.activeSelf);
    }

    [Fact]
    public void SimplifiedChildAloneShowsWhileShiftDragging()
    {
        Transform simple = table.GetComponentInChildren<MellavioSimple>().transform;
        Click(TableTop);
        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetKey(KeyCode.Mouse0, true);
        // Shift plus a mouse press on the selection switches to the simplified child: its renderer
        // turns on and every other child is deactivated.
        Player.Step();
        Assert.True(simple.GetComponent<Renderer>().enabled);
        Assert.DoesNotContain(table.transform.Cast<Transform>(), c => c != simple && c.gameObject.activeSelf);

        Aim(TableTop + new Vector3(0.5f, 0, 0));
        Player.Step();
        // Moving the aim 0.5 along X drags the table the same distance, within 0.01.
        Near(new Vector3(0.5f, 0, 0), table.transform.position, 0.01f);

        Input.SetKey(KeyCode.Mouse0, false);
        Input.SetKey(KeyCode.LeftShift, false);
        // Releasing the keys reverses the switch: the simplified renderer turns off and all
        // children are active again.
        Player.Step();
        Assert.False(simple.GetComponent<Renderer>().enabled);
        Assert.True(table.transform.Cast<Transform>().All(c => c.gameObject.activeSelf));
    }
}
