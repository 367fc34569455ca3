/*
 * Checks the showroom's panel effects by stepping frames with Player.Step and then reading the
 * panel's CanvasGroup or RectTransform. The fade tests count onShow and onHide callbacks to see
 * when each fade completes. The slide test reads its show and hide positions from the IntePanel
 * component, so it keeps working if those values change.
 */
using UnityEngine;
using Xunit;

public class PanelTests : SceneTest
{
    public PanelTests() : base(Scenes.Showroom) { }

    [Fact]
    public void FadeInShowsAHiddenPanelAndFadeOutHidesIt()
    {
        // GetChild(3) is the fourth child under Canvas, so reordering the canvas children would
        // aim these tests at a different panel.
        GameObject help = GameObject.Find("Canvas").transform.GetChild(3).gameObject;
        var effects = help.GetComponent<CanvasGroupEffects>();
        var group = help.GetComponent<CanvasGroup>();
        int shown = 0, hidden = 0;
        effects.onShow.AddListener(() => shown++);
        effects.onHide.AddListener(() => hidden++);
        // Deactivating the panel first lets the test confirm that FadeIn reactivates it.
        help.SetActive(false);

        effects.FadeIn();
        Player.Step();
        Assert.True(help.activeSelf);
        Assert.InRange(group.alpha, 0.0001f, 0.1f);
        Player.Step(10);
        // After 11 frames onShow has not fired yet; by frame 26 the fade is complete and the panel
        // blocks raycasts.
        Assert.Equal(0, shown);
        Player.Step(15);
        Assert.Equal((1f, 1, true), (group.alpha, shown, group.blocksRaycasts));

        effects.FadeOut();
        Player.Step(25);
        Assert.Equal((0f, 1, false), (group.alpha, hidden, group.blocksRaycasts));
    }

    [Fact]
    public void FadeSwapShowsTheHiddenPanelAndReversesAnUnfinishedFade()
    {
        GameObject help = GameObject.Find("Canvas").transform.GetChild(3).gameObject;
        var effects = help.GetComponent<CanvasGroupEffects>();
        var group = help.GetComponent<CanvasGroup>();

        effects.FadeSwap();
        Player.Step(10);
        Assert.True(group.alpha > 0);
        // This second swap arrives ten frames into the first fade, and the panel is expected to
        // reverse toward alpha 0 instead of finishing the first fade.
        effects.FadeSwap();
        Player.Step(30);
        Assert.Equal(0f, group.alpha);

        effects.FadeSwap();
        Player.Step(30);
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void IntePanelSlidesBetweenItsPositions()
    {
        var panel = Find("Side Panel").GetComponent<IntePanel>();
        var rect = panel.GetComponent<RectTransform>();

        panel.ShowOrHide(true);
        Player.Step(10);
        // The one-unit margins pass only if hidePosition.x is less than showPosition.x and the
        // slide is partway through.
        Assert.InRange(rect.anchoredPosition.x, panel.hidePosition.x + 1, panel.showPosition.x - 1);
        Player.Step(20);
        Assert.Equal((Vector2)panel.showPosition, rect.anchoredPosition);

        panel.ShowOrHide(false);
        Player.Step(30);
        Assert.Equal((Vector2)panel.hidePosition, rect.anchoredPosition);

        panel.Show();
        Player.Step(5);
        // Hide sent five frames after Show must win, so after 30 frames the panel rests at
        // hidePosition.
        panel.Hide();
        Player.Step(30);
        Assert.Equal((Vector2)panel.hidePosition, rect.anchoredPosition);
    }
}
