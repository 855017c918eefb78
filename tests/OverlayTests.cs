/*
 * Tests the game's UI overlays: the message box in question and message modes, its rate-us
 * variant, the hack progress bar, the match HUD with its minimap, the back button, and two spinner
 * components. Lookup helpers find a child by a slash-separated transform path and read its Text or
 * its activeSelf. Press sends pointer-down and then click to that child and then advances one
 * frame, so effects applied on the next update are visible to the asserts. Most tests call Start()
 * first and fetch the overlay from Boot. The spinner test resets with Player.Clear instead.
 */
using System.Reflection;
using Battle_Royale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class OverlayTests : Game
{
    /// <summary>
    /// Transform.Find resolves the path relative to s. A missing path returns null, the .gameObject
    /// access then throws, and the test fails at the lookup.
    /// </summary>
    static GameObject Child(Component s, string path) => s.transform.Find(path).gameObject;
    static string Txt(Component s, string path) => Child(s, path).GetComponent<Text>().text;
    static (string, string) Two(Component s, string a, string b) => (Txt(s, a), Txt(s, b));
    static bool On(Component s, string path) => Child(s, path).activeSelf;

    static void Press(Component s, string path)
    {
        // One PointerEventData is shared by both events, delivered down-then-click in the order a
        // real tap produces them.
        var (go, e) = (Child(s, path), new PointerEventData());
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
        Player.Frame(1f / 30);
    }

    static void Escape()
    {
        // A release of Escape followed by one frame, so the overlay's escape handling has run
        // before the caller asserts.
        Input.Release(KeyCode.Escape);
        Player.Frame(1f / 30);
    }

    [Fact]
    public void MessageBoxAsksAndTells()
    {
        Start();
        var box = Boot.Get<UIMessageBox>();
        Assert.False(box.gameObject.activeSelf);
        int yes = 0, no = 0, close = 0;
        box.ShowQuestion("T", "M", () => yes++, () => no++);
        Assert.Equal(("T", "M", "Yes", "No"), (Txt(box, "title"), Txt(box, "message"), Txt(box, "btnYesText"), Txt(box, "btnNoText")));
        Assert.True(On(box, "btnYes") && On(box, "btnNo") && !On(box, "btnClose"));
        Press(box, "btnYes");
        Assert.False(box.gameObject.activeSelf);
        box.ShowMessage("I", "M", () => close++);
        Assert.True(!On(box, "btnYes") && !On(box, "btnNo") && On(box, "btnClose"));
        Press(box, "btnClose");
        // Only the pressed buttons count: btnYes once, btnClose once, and No never.
        Assert.Equal((1, 0, 1), (yes, no, close));
    }

    [Fact]
    public void MessageBoxNoEscapeStaleAndLanguage()
    {
        Start();
        var box = Boot.Get<UIMessageBox>();
        int yes = 0, no = 0;
        box.ShowQuestion("Q", "M", () => yes++, () => no++);
        Press(box, "btnNo");
        box.ShowQuestion("Q", "M", () => yes++, () => no++);
        // Escape hides the box without calling either callback, so no stays at the 1 that btnNo
        // gave.
        Escape();
        Assert.False(box.gameObject.activeSelf);
        // Null callbacks are allowed, and pressing Yes then changes neither counter, which keeps
        // the final tuple at (0, 1).
        box.ShowQuestion("Q", "M", null, null);
        Press(box, "btnYes");
        Assert.Equal((0, 1), (yes, no));

        // Switching language relabels the buttons of the box already shown, without calling
        // ShowQuestion again.
        Boot.Localization.InitLang(Localization.PseudoLanguage.Russian);
        Assert.Equal(("Да", "Нет"), Two(box, "btnYesText", "btnNoText"));
    }

    [Fact]
    public void RateUsAnswerRunsAndDestroys()
    {
        Start();
        var box = Boot.Spawn<UIMessageBoxRateUs>(Boot.UIRoot.transform);
        // The rate-us variant carries its own button captions even before ShowQuestion is called.
        Assert.Equal(("5 stars!", "1-4 stars"), Two(box, "btnYesText", "btnNoText"));
        int yes = 0, no = 0;
        box.ShowQuestion("R", "M", () => yes++, () => no++);
        Press(box, "btnYes");
        Assert.Equal((1, 0), (yes, no));
        // Unity's overloaded == reports a destroyed object as null, so this checks that answering
        // destroys the box.
        Assert.True(box == null);
    }

    [Fact]
    public void RateUsEscapeOnlyHidesAndNoAnswers()
    {
        Start();
        var box = Boot.Spawn<UIMessageBoxRateUs>(Boot.UIRoot.transform);
        int yes = 0, no = 0;
        box.ShowQuestion("R", "M", () => yes++, () => no++);
        Escape();
        // Unlike an answer, Escape only hides the rate-us box. It stays alive and can be asked
        // again.
        Assert.True(box != null && !box.gameObject.activeSelf);
        box.ShowQuestion("R", "M", () => yes++, () => no++);
        Press(box, "btnNo");
        Assert.Equal((0, 1), (yes, no));
        Assert.True(box == null);
    }

    /// <summary>
    /// Boots the game, activates the hack menu and returns its progress image so tests can read
    /// fillAmount.
    /// </summary>
    static Image Hack(out UIMenuHack hack)
    {
        Start();
        (hack = Boot.Get<UIMenuHack>()).Activate();
        return Child(hack, "_progress").GetComponent<Image>();
    }

    [Fact]
    public void HackFillsBarThenCallsBack()
    {
        var bar = Hack(out var hack);
        int done = 0;
        hack.StartHack(true, 2, () => done++);
        Player.Run(1);
        // Halfway through a 2 s hack the fill is about 0.5 and the callback has not run. Summing
        // both means a callback fired early would push the value to about 1.5 and fail.
        Assert.InRange(bar.fillAmount + done, 0.49f, 0.51f);
        Player.Run(1.1f);
        // At 2.1 s the hack has finished, the bar is back at 0 and the callback ran exactly once.
        Assert.Equal((0f, 1), (bar.fillAmount, done));
    }

    [Fact]
    public void HackFailShowsMarkAndResetStops()
    {
        var bar = Hack(out var hack);
        int done = 0;
        hack.StartHack(false, 2, () => done++);
        Player.Run(2.1f);
        // A failed hack leaves the bar full and the fail mark shown at 2.1 s without calling back.
        // One more second hides the mark, empties the bar and runs the callback.
        Assert.Equal((true, 1f, 0), (On(hack, "_animatorFail"), bar.fillAmount, done));
        Player.Run(1);
        Assert.Equal((false, 0f, 1), (On(hack, "_animatorFail"), bar.fillAmount, done));

        hack.StartHack(true, 2, () => done++);
        Player.Run(1);
        // ResetHack stops a running hack: three more seconds pass without a second callback, and
        // done stays at 1 from the failed run.
        hack.ResetHack();
        Player.Run(3);
        Assert.Equal((0f, 1), (bar.fillAmount, done));
    }

    [Fact]
    public void MatchShowsCountersAndTogglesMap()
    {
        Start();
        var match = Boot.Get<UIMatch>();
        Assert.Equal(("0", "0"), Two(match, "textTargets", "textVictims"));
        match.Activate();
        Assert.Equal(("Targets", "Victims"), Two(match, "labelTargets", "labelVictims"));
        match.SetTargets(3);
        match.SetVictims(4);
        match.SetMatch("12");
        match.SetTime("1:05");
        Assert.Equal((("3", "4"), ("12", "1:05")), (Two(match, "textTargets", "textVictims"), Two(match, "textMatch", "textTimer")));
        // SetGroup(5, 2) puts 2 in the targets text and 5 in the victims text.
        match.SetGroup(5, 2);
        Assert.Equal(("2", "5"), Two(match, "textTargets", "textVictims"));

        // btnMap does nothing until ActiveBtnMap(true) enables it.
        Press(match, "btnMap");
        Assert.False(On(match, "UIMiniMap(Clone)"));
        match.ActiveBtnMap(true);
        Press(match, "btnMap");
        Assert.True(On(match, "UIMiniMap(Clone)"));
        // MapPressed is set by the first UpdateInput after the press and cleared by the next one,
        // so it reads as a one-shot flag.
        match.UpdateInput();
        Assert.True(match.MapPressed);
        match.UpdateInput();
        Assert.False(match.MapPressed);
        Press(match, "UIMiniMap(Clone)/btnUnpause");
        Assert.False(On(match, "UIMiniMap(Clone)"));
    }

    [Fact]
    public void MatchModesMapsAndRingTimerReset()
    {
        Start();
        var match = Boot.Get<UIMatch>();
        Boot.GameModeHandler.GameMode = GameMode.Group;
        match.Activate();
        Assert.Equal(("Allies", "Enemies"), Two(match, "labelTargets", "labelVictims"));

        // Activate is called again after the map name changes. The Pripyat minimap then opens in
        // place of the default one.
        Boot.Starter.mapBattleName = "Map_Pripyat";
        match.Activate();
        match.ActiveBtnMap(true);
        Press(match, "btnMap");
        Assert.True(On(match, "UIMiniMapPripyat(Clone)"));
        Assert.False(On(match, "UIMiniMap(Clone)"));
        Press(match, "UIMiniMapPripyat(Clone)/btnUnpause");
        Assert.False(On(match, "UIMiniMapPripyat(Clone)"));

        var text = Child(match, "battleRingTimerText").GetComponent<Text>();
        var ring = Child(match, "battleRingTimerImage").GetComponent<Image>();
        // Both SetEnabled(false) and SetEnabled(true) reset the ring timer to an empty text and a
        // full ring, overwriting the "0:30" and 0.5 seeded before each call.
        foreach (var show in new[] { false, true })
        {
            (text.text, ring.fillAmount) = ("0:30", 0.5f);
            match.SetEnabled(show);
            Assert.Equal(("", 1f), (text.text, ring.fillAmount));
        }
    }

    [Fact]
    public void BackRunsAttachedHandler()
    {
        Start();
        var back = Boot.Get<UIMenuBack>();
        back.Activate();
        int n = 0;
        back.BtnBack.OnClick += b => n++;
        Press(back, "btnBack");
        Assert.Equal(1, n);
    }

    /// <summary>
    /// Builds the object inactive so the private _speedY (90 per second) is in place before the
    /// component is enabled on SetActive(true).
    /// </summary>
    static Transform Spinner<T>(Quaternion start) where T : MonoBehaviour
    {
        var go = new GameObject("s");
        go.SetActive(false);
        typeof(T).GetField("_speedY", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go.AddComponent<T>(), 90f);
        go.transform.localRotation = start;
        go.SetActive(true);
        return go.transform;
    }

    [Fact]
    public void SpinnersTurnAtTheirRateAboutLocalAxes()
    {
        // A tilted start makes local and world axes differ, so a turn about the wrong axis is
        // caught.
        var start = Quaternion.Euler(30, 0, 45);
        // Two step sizes, 20 and 100 frames over one second, must both reach 90 degrees. This
        // shows the rate is per second and not per frame.
        foreach (var step in new[] { 1f / 20, 1f / 100 })
        {
            Player.Clear();
            // Post-multiplying the start rotation gives a turn about the local axis: local Y for
            // InfinityRotate and local Z for InfinityRotation.
            var spins = new[] { (Spinner<InfinityRotate>(start), start * Quaternion.Euler(0, 90, 0)), (Spinner<InfinityRotation>(start), start * Quaternion.Euler(0, 0, 90)) };
            Player.Run(1, step);
            foreach (var (t, end) in spins)
                Assert.True(Vector3.Angle(t.forward, end * Vector3.forward) + Vector3.Angle(t.up, end * Vector3.up) < 0.3f);
        }
    }
}
