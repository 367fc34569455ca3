/*
 * Covers small showroom components one at a time: scaling from numbers and text, shared snapping
 * settings, order rows, clone renaming, the canvas arrow, the build date label, connector contact
 * and the connector gizmo helper. Every test works on the freshly loaded showroom scene. Frames
 * are stepped only where a component reacts during its update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowroomBasicsTests : SceneTest
{
    public ShowroomBasicsTests() : base(Scenes.Showroom) { }

    [Fact]
    public void BasisScalesFromNumbersAndTypedText()
    {
        Basis basis = Find<Basis>();
        basis.SetScaleX(2f);
        basis.SetScaleY("1.5");
        // Text that can't be parsed leaves Z at its previous scale of 1.
        basis.SetScaleZ("abc");
        Assert.Equal(new Vector3(2f, 1.5f, 1f), basis.transform.localScale);
    }

    [Fact]
    public void ConfigSnappingSettingsAreSharedByEveryConfig()
    {
        Config first = Find<Config>();
        Config second = new GameObject("Another Config").AddComponent<Config>();
        // The value is set through one Config and read through the other, so the setting is not
        // per instance.
        first.SetSnappingRange("0.25");
        Assert.Equal(0.25f, second.SnappingRange);
        second.IsSnapToGrid = true;
        Assert.True(first.IsSnapToGrid);
        // Set back to false so the shared setting is not left on after this test.
        second.IsSnapToGrid = false;
    }

    [Fact]
    public void OrderRowTotalsParsesAndLists()
    {
        Assert.Equal(7.5f, new OrderRow("Chair", 3, 2.5f).totalPrice);
        var row = new OrderRow();
        row.ParseList(new List<string> { "Desk", "2", "4" });
        // ToList appends the computed total, here 2 × 4 = 8, just as 3 × 2.5 gives 7.5 above.
        Assert.Equal(new[] { "Desk", "2", "4", "8" }, row.ToList());
    }

    [Fact]
    public void InstantiatedProductIsTaggedAndLosesClone()
    {
        GameObject copy = UnityEngine.Object.Instantiate(Find("Table"));
        Assert.Equal("Table(Clone)", copy.name);
        // One frame must pass before the (Clone) suffix is dropped and the tag is set.
        Player.Step();
        Assert.Equal("Table", copy.name);
        Assert.Equal("MellavioObject", copy.tag);
    }

    [Fact]
    public void CanvasArrowTurnsToTheDelta()
    {
        var arrow = Find<Lean.Touch.LeanCanvasArrow>();
        // A delta along +X turns the arrow to -90° about Z.
        arrow.RotateToDelta(new Vector2(1, 0));
        Player.Step();
        Near(Quaternion.Euler(0, 0, -90), arrow.transform.rotation);
    }

    [Fact]
    public void BuildDateShowsThisBuildsTime()
    {
        string text = Find<BuildDate>().GetComponent<Text>().text;
        Assert.StartsWith("Build:\n", text);
        // Substring(7) skips the six characters of "Build:" plus the newline.
        DateTime shown = DateTime.ParseExact(text.Substring(7), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        DateTime built = File.GetLastWriteTime(typeof(BuildDate).Assembly.Location);
        // The label is compared with the assembly file's last write time, allowing up to two hours
        // of difference.
        Assert.True(Math.Abs((built - shown).TotalHours) < 2, $"shown {shown}, built {built}");
    }

    [Fact]
    public void ConnectorsOfOneModelThatTouchAreNotFree()
    {
        Connector a = Find("Connector A").GetComponent<Connector>(), b = Find("Connector B").GetComponent<Connector>();
        Assert.True(a.free && b.free);
        // B is placed 0.1 from A along X; after one frame both count as touching, and giving B a
        // different model frees them again.
        b.transform.position = a.transform.position + new Vector3(0.1f, 0, 0);
        Player.Step();
        Assert.False(a.free || b.free);
        b.model = "other";
        Player.Step();
        Assert.True(a.free && b.free);
    }

    [Fact]
    public void SelectedConnectorDrawsItsHelper()
    {
        Player.selected = Find("Connector A");
        Player.Step();
        var tri = Gizmos.drawn.ToList();
        Player.selected = Find("Connector B");
        Player.Step();
        var quad = Gizmos.drawn.ToList();

        Assert.Equal(3, tri.Count(d => d.shape == "sphere"));
        Assert.Equal(4, quad.Count(d => d.shape == "sphere"));
        // Both helpers share the 63 lines, and the extra lines differ: six for A and four for B.
        Assert.Equal(63 + 6, tri.Count(d => d.shape == "line"));
        Assert.Equal(63 + 4, quad.Count(d => d.shape == "line"));
        Vector3 center = Find("Connector A").transform.position;
        // Every shape drawn in this colour starts 0.14 from Connector A's position.
        Assert.All(tri.Where(d => d.color == new Color(1f, 0.2f, 0f, 1)), d => Near(0.14f, (d.from - center).magnitude));
    }
}
