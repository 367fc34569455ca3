/*
 * Drives the configurator scene through simulated clicks and frame steps, and checks how the
 * selection, the button canvas, rod placement, the parts list and the overlap outlines respond.
 * Heads are found by position to within 1 cm, and their sockets by the direction they face. A
 * selection clicks a point and asserts that the clicked object became the active one, and a button
 * press then steps 60 frames. Each rod constant is the rod's length plus two head sizes, which is
 * the spacing between the centres of the heads at its ends.
 */
using System.Linq;
using Norlador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConfiguratorTests : SceneTest
{
    const float Rod1000 = 1 + 2 * Scenes.HeadSize, Rod1495 = 1.495f + 2 * Scenes.HeadSize;
    static readonly Vector3 Left = -Vector3.right, Back = -Vector3.forward;

    // The scene's statics start empty, as after Unity's domain reload on entering play mode.
    public ConfiguratorTests() : base(Scenes.Configurator) { NorladorObject.cementary.Clear(); }

    /// <summary>
    /// First throws when no head lies within 0.01 of p, so a wrong expected position fails the test
    /// here rather than at a later assertion.
    /// </summary>
    static HeadElement HeadAt(Vector3 p) => HeadElement.headsInScene.First(h => (h.transform.position - p).magnitude < 0.01f);

    /// <summary>
    /// direction must be a unit axis such as Left or Back, because it is compared with the socket's
    /// forward vector to within 0.01.
    /// </summary>
    static HoverObject Socket(Vector3 head, Vector3 direction) =>
        HeadAt(head).GetComponentsInChildren<HoverObject>().First(s => (s.transform.forward - direction).magnitude < 0.01f);

    static void Select(NorladorObject o, Vector3 aim)
    {
        Click(aim);
        Assert.Equal(o, NorladorObject.activeObject);
    }

    static void Select(HoverObject socket) => Select(socket, socket.transform.position);

    static bool Visible(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// The flags keep this order, 1000, 1495, Custom, Delete, which is the order the assertions'
    /// arrays use; GameObject.Find finds only active objects, so a hidden button reads false.
    /// </summary>
    static bool[] Buttons() => new[] { "Add Rod 1000", "Add Rod 1495", "Add Rod Custom", "Delete" }.Select(Visible).ToArray();

    static void Press(string button)
    {
        Click(GameObject.Find(button).transform.position);
        // Long enough for the camera pivot to settle on what was placed.
        Player.Step(60);
    }

    static void AddRod(Vector3 head, Vector3 direction, string rod)
    {
        Select(Socket(head, direction));
        Press("Add Rod " + rod);
    }

    /// <summary>1000 mm rods back and left from the first head, with their heads.</summary>
    static void TwoArms()
    {
        AddRod(Vector3.zero, Back, "1000");
        AddRod(Vector3.zero, Left, "1000");
    }

    static string PartsList => Find<UsedElementsDisplay>().GetComponent<Text>().text;

    [Fact]
    public void ClickingASocketShowsTheCanvasWithTheButtonsThatFit()
    {
        HoverObject socket = Socket(Vector3.zero, Left);
        Material material = socket.GetComponent<Renderer>().material;
        // A free socket starts fully transparent; selecting it raises alpha to 0.5, and clearing
        // the selection lowers it back to 0.
        Assert.Equal(0f, material.color.a);
        Select(socket);
        Player.Step(5);
        Canvas canvas = Find<VirtualCanvas>().GetComponent<Canvas>();
        Assert.True(canvas.enabled);
        Near(socket.transform.position, canvas.transform.position);
        Near(Camera.main.transform.forward, canvas.transform.forward);
        // A free socket offers both standard rods, but not Custom and not Delete.
        Assert.Equal(new[] { true, true, false, false }, Buttons());
        Assert.Equal(0.5f, material.color.a);

        // This press is expected to land on nothing selectable, so it clears the active object and
        // hides the canvas.
        Input.mousePosition = new Vector3(960, 1000, 0);
        Press(KeyCode.Mouse0);
        Player.Step(5);
        Assert.Null(NorladorObject.activeObject);
        Assert.False(canvas.enabled);
        Assert.Equal(0f, material.color.a);
    }

    [Fact]
    public void AfterTheSceneIsLoadedAgainTheButtonsStillFollowTheSelection()
    {
        // The reload runs on the next step and builds a new canvas, which must still follow the
        // selection.
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Configurator);
        Player.Step();
        Select(Socket(Vector3.zero, Left));
        Assert.Equal(new[] { true, true, false, false }, Buttons());
    }

    [Fact]
    public void AFingerThatStartsOnTheCanvasLeavesTheCameraStill()
    {
        Select(Socket(Vector3.zero, Left));
        Transform pivot = Find("Camera Pivot").transform;
        Quaternion view = pivot.rotation;
        // The finger starts on a button of the canvas and moves 100 pixels to the right, so the
        // pivot's rotation must stay what it was.
        Vector2 button = Camera.main.WorldToScreenPoint(GameObject.Find("Add Rod 1000").transform.position);
        Input.mousePosition = new Vector3(960, 1000, 0);
        TouchCameraLookTests.Finger(button, button + new Vector2(100, 0), 20);
        Near(view, pivot.rotation);
    }

    [Fact]
    public void AddButtonsShowOnlyTheRodsThatFitTheGap()
    {
        // The three arms give heads at 0, (0,0,-Rod1000) and (-Rod1000,0,0), and the next rod adds
        // a fourth head at (-Rod1000,0,-Rod1000).
        TwoArms();
        AddRod(new Vector3(0, 0, -Rod1000), Left, "1000");
        // The gap from this socket to the fourth head is exactly Rod1000, so only the 1000 button
        // shows, and the rod it adds closes the square without a new head.
        Select(Socket(new Vector3(-Rod1000, 0, 0), Back));
        Assert.Equal(new[] { true, false, false, false }, Buttons());
        Press("Add Rod 1000");
        Assert.Equal(4, HeadElement.headsInScene.Count);

        AddRod(new Vector3(-Rod1000, 0, 0), Left, "1495");
        AddRod(new Vector3(-Rod1000, 0, -Rod1000), Left, "1000");
        AddRod(new Vector3(-Rod1000 - Rod1495, 0, 0), Back, "1000");
        // The next head along -x sits at -Rod1000-Rod1495, so the gap between centres is
        // Rod1495-Rod1000 = 0.495 plus the head terms, which matches neither standard rod, and
        // only Custom shows.
        Select(Socket(new Vector3(-2 * Rod1000, 0, -Rod1000), Left));
        Assert.Equal(new[] { false, false, true, false }, Buttons());
        Press("Add Rod Custom");
        RodElement custom = RodElement.rodsInScene.Single(r => r.type == NorladorElement.Types.rodOther);
        // The custom rod's length is the centre gap minus two head sizes, and there are 7 heads
        // because the custom rod, like the rod that closed the square, adds no head.
        Near(Rod1495 - Rod1000 - 2 * Scenes.HeadSize, custom.transform.localScale.z);
        Assert.Equal(7, HeadElement.headsInScene.Count);
    }

    [Fact]
    public void AddingARodPlacesAHeadAtItsEndAndCountsTheParts()
    {
        AddRod(Vector3.zero, Left, "1495");
        RodElement rod = RodElement.rodsInScene.Single();
        // A rod's origin sits on the socket it grew from, and its far end carries a new head at
        // -Rod1495 on x.
        Near(Socket(Vector3.zero, Left).transform.position, rod.transform.position);
        HeadElement far = HeadAt(new Vector3(-Rod1495, 0, 0));
        Player.Step(100);
        Near(far.transform.position, Find("Camera Pivot").transform.position, 0.01f);
        Assert.Contains("Głowica:</b>\t2", PartsList);
        Assert.Contains("Kształtownik 1494,82mm:</b>\t1", PartsList);

        // The socket is already taken, so a second press adds no rod.
        AddRod(Vector3.zero, Left, "1495");
        Assert.Single(RodElement.rodsInScene);

        // The click lands 0.7 along the rod from its origin, away from both heads.
        Select(rod, rod.transform.position + Left * 0.7f);
        Assert.Equal(new[] { true, true, false, true }, Buttons());
        Press("Delete");
        Assert.Empty(RodElement.rodsInScene);
        Assert.Single(HeadElement.headsInScene);
        Assert.DoesNotContain("Kształtownik", PartsList);

        HeadElement left = HeadElement.headsInScene.Single();
        AddRod(left.transform.position, Left, "1495");
        // Adding from the remaining head brings back the same rod object that was deleted, which
        // is why the constructor empties NorladorObject.cementary before each test.
        Assert.Same(rod, RodElement.rodsInScene.Single());
        Assert.Equal(2, HeadElement.headsInScene.Count);
    }

    [Fact]
    public void OverlapsAreOutlinedAsErrorsAndTheSelectionAsSelected()
    {
        TwoArms();
        // The two 1495 rods run past the heads of the square and cross near (-Rod1000,0,-Rod1000),
        // so both get outline colour 2, while the 1000 rod has no outline until it is selected and
        // takes colour 0.
        AddRod(new Vector3(0, 0, -Rod1000), Left, "1495");
        AddRod(new Vector3(-Rod1000, 0, 0), Back, "1495");
        Player.Step();
        var crossing = RodElement.rodsInScene.Where(r => r.type == NorladorElement.Types.rod1495).ToList();
        Assert.All(crossing, r => Assert.Equal((true, 2), (r.GetComponent<cakeslice.Outline>().enabled, r.GetComponent<cakeslice.Outline>().color)));
        RodElement straight = RodElement.rodsInScene.First(r => r.type == NorladorElement.Types.rod1000);
        Assert.False(straight.GetComponent<cakeslice.Outline>().enabled);

        Select(straight, straight.transform.position + straight.transform.forward * 0.5f);
        Player.Step();
        Assert.Equal((true, 0), (straight.GetComponent<cakeslice.Outline>().enabled, straight.GetComponent<cakeslice.Outline>().color));

        HeadElement head = HeadAt(Vector3.zero);
        // The rod's buttons cover the head's middle, so the click is on its top.
        Click(head.transform.position + Vector3.up * 0.04f);
        Assert.Null(NorladorObject.activeObject);
        // A copy of the head placed on its exact position overlaps it, and after another rod is
        // added the original head carries the error outline as well.
        UnityEngine.Object.Instantiate(head).transform.position = head.transform.position;
        AddRod(new Vector3(0, 0, -Rod1000), Back, "1000");
        Player.Step();
        Assert.True(head.GetComponent<cakeslice.Outline>().enabled);
        Assert.Equal(2, head.GetComponent<cakeslice.Outline>().color);
    }
}
