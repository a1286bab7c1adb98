/*
 * Checks the Tween components (position, rotation, scale, size, colour and anchor) by stepping
 * engine frames with fixed time steps and comparing values as printed. Make builds each tween on
 * an inactive object, fills in its fields and then activates it, so the tween wakes with those
 * settings. Near compares ToString output, so float noise below print precision does not fail a
 * test. Each case traces time against values, such as halfway points, loop restarts and reverses.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TweenTests : SceneTest
{
    static T Make<T>(Vector3 from, Vector3 to, float time, bool wake = true) where T : Tween, new()
    {
        // The object starts inactive so that from, to, time and playOnStart are set before the
        // tween wakes. Passing wake false lets a test change the transform before activation.
        GameObject go = new GameObject("T");
        go.SetActive(false);
        T t = go.AddComponent<T>();
        t.from = from;
        t.to = to;
        t.time = time;
        t.playOnStart = Tween.PlayOnStart.Play;
        go.SetActive(wake);
        return t;
    }

    static RectTransform Rt(Component c) { return (RectTransform)c.transform; }
    static Vector2 V(float a) { return new Vector2(a, a); }

    // As printed (2 or 3 decimals).
    static void Near(object e, object a) { Assert.Equal(e.ToString(), a.ToString()); }

    static void Frames(int n, float dt)
    {
        for (int i = 0; i < n; i++) Engine.Frame(dt);
    }

    static TweenAnchor Anchor(out RectTransform rt)
    {
        TweenAnchor a = new GameObject("A").AddComponent<TweenAnchor>();
        // The from array holds anchorMin 0 and anchorMax 0.2, and the to array holds 0.8 and 1,
        // over 2 seconds.
        a.SetAnchor(new[] { V(0), V(0.2f) }, new[] { V(0.8f), V(1) });
        a.duration = 2;
        rt = Rt(a);
        return a;
    }

    [Fact]
    public void TweensGoFromToOverTimeThenFinish()
    {
        Vector3 a = new Vector3(10, 20, 0), b = new Vector3(30, 60, 0);
        Tween[] ts = { Make<TweenPosition>(a, b, 2), Make<TweenRotation>(a, b, 2), Make<TweenScale>(a, b, 2), Make<TweenSize>(a, b, 2) };
        System.Func<RectTransform, Vector3>[] get = { r => r.anchoredPosition, r => r.localRotation.eulerAngles, r => r.localScale, r => r.sizeDelta };
        int done = 0;
        foreach (Tween t in ts) t.OnFinish = () => done++;
        Frames(2, 0.5f);
        // After 1 s of 2, each value is halfway: (10+30)/2 = 20 and (20+60)/2 = 40.
        for (int i = 0; i < 4; i++) Near(new Vector3(20, 40, 0), get[i](Rt(ts[i])));
        Frames(2, 0.5f);
        for (int i = 0; i < 4; i++) Near(b, get[i](Rt(ts[i])));
        Assert.Equal(4, done);
    }

    [Fact]
    public void TweenColorFadesAlphaOfImageChildAndOutline()
    {
        GameObject go = new GameObject("C");
        go.SetActive(false);
        Image img = go.AddComponent<Image>();
        img.color = new Color(0.2f, 0.4f, 1);
        Outline outline = go.AddComponent<Outline>();
        Image child = Views.MakeImage("Inner", go.transform);
        child.color = new Color(1, 0.5f, 0);
        TweenColor t = go.AddComponent<TweenColor>();
        // With fromCurrent and alphaOnly, each colour keeps its own RGB and only its alpha moves
        // to 0.
        t.fromCurrent = t.alphaOnly = t.applyOnChildren = true;
        t.to = new Color(0, 0, 0, 0);
        t.playOnStart = TweenColor.PlayOnStart.Play;
        go.SetActive(true);
        Frames(2, 0.5f);
        Near(new Color(0.2f, 0.4f, 1, 0), img.color);
        Near(new Color(1, 0.5f, 0, 0), child.color);
        Near(new Color(0, 0, 0, 0), outline.effectColor);
    }

    [Fact]
    public void TweenColorOnAParentTintsItsChildrenAndLoopsInReverse()
    {
        GameObject go = new GameObject("P");
        go.SetActive(false);
        Image child = Views.MakeImage("Inner", go.transform);
        TweenColor t = go.AddComponent<TweenColor>();
        t.applyOnChildren = true;
        t.from = new Color(0, 0, 0, 0);
        t.effect = TweenColor.Effect.Loop;
        t.playOnStart = TweenColor.PlayOnStart.PlayReverse;
        go.SetActive(true);
        Frames(5, 0.25f);
        // The parent has no image of its own, so only the child is tinted. After 1.25 s it reads
        // 0.75 on every channel.
        Near(new Color(0.75f, 0.75f, 0.75f, 0.75f), child.color);
    }

    [Fact]
    public void TweenAnchorPlayedByButtonEndsOnTarget()
    {
        TweenAnchor a = Anchor(out RectTransform rt);
        a.gameObject.AddComponent<Button>().onClick.AddListener(a.Play);
        // One frame first so the button is live before the click.
        Engine.Frame();
        Engine.Click(a.gameObject);
        Engine.Run(2.2f);
        Near(V(0.8f), rt.anchorMin);
        Near(V(1), rt.anchorMax);
    }

    [Fact]
    public void DropdownListIsSetUpAfterClick()
    {
        Load("Game");
        Engine.Click(Find("Finished runs"));
        Engine.Run(0.05f);
        RectTransform rt = Rt(Find("Dropdown List").transform);
        Near(new Vector2(34, 380), rt.sizeDelta);
        Near(new Vector2(1, 0), rt.pivot);
        // The list sorts one above the blocker (30001 against 30000), so it is drawn over it.
        Assert.Equal(30001, rt.GetComponent<Canvas>().sortingOrder);
        Assert.Equal(30000, Find("Blocker").GetComponent<Canvas>().sortingOrder);
        Assert.False(rt.GetComponent<ScrollRect>().enabled);
        var fit = rt.GetComponent<AspectRatioFitter>();
        Assert.Equal(AspectRatioFitter.AspectMode.WidthControlsHeight, fit.aspectMode);
        Assert.Equal(0.29f, fit.aspectRatio);
        Assert.Same(AudioCollection.I.sfx_menu_clic, Find("Sound").GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void DelayCountsFromFirstFrameAfterPlay()
    {
        TweenPosition t = Make<TweenPosition>(V(0), new Vector2(100, 0), 1);
        t.playOnStart = Tween.PlayOnStart.None;
        t.delay = 0.5f;
        // With PlayOnStart.None, this first frame wakes the tween without moving it.
        Engine.Frame();
        t.Play();
        Engine.Frame(0.5f);
        Near(V(0), Rt(t).anchoredPosition);
        Engine.Frame(0.5f);
        // The first 0.5 s was spent on the delay, so the next 0.5 s is half of the 1 s run: 100 ×
        // 0.5 = 50.
        Near(new Vector2(50, 0), Rt(t).anchoredPosition);
        // Played again while it plays: the delay counts again.
        t.Play();
        Engine.Frame(0.5f);
        Near(V(0), Rt(t).anchoredPosition);
    }

    [Fact]
    public void ZeroTimeFinishesOnFirstFrame()
    {
        TweenScale t = Make<TweenScale>(V(1), new Vector3(2, 3, 4), 0);
        int done = 0;
        t.OnFinish = () => done++;
        Engine.Run(0.07f);
        Near(new Vector3(2, 3, 4), Rt(t).localScale);
        // OnFinish fires once even though several frames run after the zero-time finish.
        Assert.Equal(1, done);
    }

    [Theory]
    [InlineData(Tween.Effect.Loop, 25f)]
    [InlineData(Tween.Effect.Pong, 75f)]
    public void LoopAndPongRestartWithOnFinishEachCycle(Tween.Effect effect, float x)
    {
        TweenPosition t = Make<TweenPosition>(V(0), new Vector2(100, 0), 1);
        t.effect = effect;
        int done = 0;
        t.OnFinish = () => done++;
        Frames(5, 0.25f);
        Assert.Equal(1, done);
        // At 1.25 s, Loop has restarted at 0.25 × 100 = 25, while Pong is running back from 100 to
        // 75.
        Near(new Vector2(x, 0), Rt(t).anchoredPosition);
        Frames(4, 0.25f);
        Assert.Equal(2, done);
        // At 2.25 s both are a quarter into a new forward run, which is again 25.
        Near(new Vector2(25, 0), Rt(t).anchoredPosition);
    }

    // 10 at Awake, 99 at Play; the other end -80 or 50.
    [Theory]
    [InlineData(true, 20f)]
    [InlineData(false, -57.5f)]
    public void FromOrToCurrentCapturesValueAtAwake(bool fromCurrent, float x)
    {
        TweenPosition t = Make<TweenPosition>(new Vector2(-80, 0), new Vector2(50, 0), 1, false);
        Rt(t).anchoredPosition = new Vector2(10, 0);
        t.fromCurrent = fromCurrent;
        t.toCurrent = !fromCurrent;
        t.gameObject.SetActive(true);
        Rt(t).anchoredPosition = new Vector2(99, 0);
        Engine.Frame(0.25f);
        // From current: 10 + 0.25 × (50 − 10) = 20. To current: −80 + 0.25 × (10 + 80) = −57.5.
        Near(new Vector2(x, 0), Rt(t).anchoredPosition);
    }

    [Theory]
    [InlineData(true, 1f, 0f)]
    [InlineData(false, 0f, 1f)]
    public void AlphaOnlyKeepsTheStartColour(bool alphaOnly, float r, float b)
    {
        Image img = new GameObject("C").AddComponent<Image>();
        TweenColor t = img.gameObject.AddComponent<TweenColor>();
        t.from = new Color(1, 0, 0, 1);
        t.to = new Color(0, 0, 1, 0);
        t.alphaOnly = alphaOnly;
        // The component is added to an active object, so these fields are still set before its
        // first frame.
        t.playOnStart = TweenColor.PlayOnStart.Play;
        Frames(2, 0.5f);
        // With alphaOnly, red stays at 1 and blue at 0. Without it, the colour turns fully blue.
        Near(new Color(r, 0, b, 0), img.color);
    }

    [Fact]
    public void TweenAnchorGoesForwardThenBackWithPlayReverse()
    {
        TweenAnchor a = Anchor(out RectTransform rt);
        a.Play();
        Frames(4, 0.5f);
        a.PlayReverse();
        Engine.Frame(0.5f);
        // PlayReverse starts from the target. After 0.5 s of 2, min is 0.8 − 0.2 = 0.6 and max is
        // 1 − 0.2 = 0.8.
        Near(V(0.6f), rt.anchorMin);
        Near(V(0.8f), rt.anchorMax);
        Frames(3, 0.5f);
        Near(V(0), rt.anchorMin);
        Near(V(0.2f), rt.anchorMax);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(2, 3)]
    public void SetAnchorWithWrongSizeKeepsOldAnchors(int nFrom, int nTo)
    {
        TweenAnchor a = Anchor(out RectTransform rt);
        a.SetAnchor(new Vector2[nFrom], new Vector2[nTo]);
        a.Play();
        Engine.Frame(1);
        // The rejected call leaves the first anchors, so halfway through 2 s min is 0.4 and max is
        // 0.6.
        Near(V(0.4f), rt.anchorMin);
        Near(V(0.6f), rt.anchorMax);
    }
}
