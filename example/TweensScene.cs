using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tweens' one short example: one row a tween component, each playing on its own Image.
/// </summary>
public static class TweensScene
{
    public static void Build()
    {
        Transform canvas = Views.Make("Canvas", null).transform;
        canvas.gameObject.AddComponent<Canvas>();

        // Goes left to right again and again; its "Cycles" label counts the passes.
        TweenPosition position = Add<TweenPosition>("Position", canvas, new Vector3(-200, 120, 0), new Vector3(200, 120, 0), Tween.PlayOnStart.Play, Tween.Effect.Loop);
        Text cycles = Views.MakeText("Cycles", position.transform, "0");
        int count = 0;
        position.OnFinish = () => cycles.text = (++count).ToString();

        Add<TweenRotation>("Rotation", canvas, Vector3.zero, new Vector3(0, 0, 90), Tween.PlayOnStart.PlayReverse, Tween.Effect.None);
        Add<TweenScale>("Scale", canvas, Vector3.one, new Vector3(1.5f, 1.5f, 1), Tween.PlayOnStart.Play, Tween.Effect.Pong);
        Add<TweenSize>("Size", canvas, new Vector3(100, 100, 0), new Vector3(200, 50, 0), Tween.PlayOnStart.Play, Tween.Effect.None).delay = 0.5f;

        // Fades out with its child and its outline. TweenColor's Awake reads applyOnChildren and
        // fromCurrent and gathers the children, so the object wakes only once it is all made.
        GameObject color = Views.Make("Color", canvas);
        color.SetActive(false);
        color.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
        color.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        color.AddComponent<Image>().color = new Color(0.2f, 0.4f, 1);
        color.AddComponent<Outline>();
        Views.MakeImage("Inner", color.transform).color = new Color(1, 0.5f, 0);
        TweenColor fade = color.AddComponent<TweenColor>();
        fade.fromCurrent = fade.alphaOnly = fade.applyOnChildren = true;
        fade.to = new Color(0, 0, 0, 0);
        fade.time = 2;
        fade.playOnStart = TweenColor.PlayOnStart.Play;
        color.SetActive(true);

        // Its button plays it: the anchors go from the bottom left corner to the top right one.
        Button button = Views.MakeButton("Anchor", canvas, "Play anchors", null);
        RectTransform rt = button.GetComponent<RectTransform>();
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = new Vector2(0.2f, 0.2f);
        TweenAnchor anchor = button.gameObject.AddComponent<TweenAnchor>();
        anchor.SetAnchor(new[] { rt.anchorMin, rt.anchorMax }, new[] { new Vector2(0.8f, 0.8f), Vector2.one });
        anchor.duration = 1;
        button.onClick.AddListener(anchor.Play);
    }

    /// <summary>An Image of 100 by 100 on the next row, with a tween from one value to the other.</summary>
    static T Add<T>(string name, Transform parent, Vector3 from, Vector3 to, Tween.PlayOnStart play, Tween.Effect effect) where T : Tween, new()
    {
        RectTransform rt = Views.MakeImage(name, parent).rectTransform;
        rt.anchoredPosition = new Vector2(0, 200 - 80 * parent.childCount);
        rt.sizeDelta = new Vector2(100, 100);
        T tween = rt.gameObject.AddComponent<T>();
        tween.from = from;
        tween.to = to;
        tween.playOnStart = play;
        tween.effect = effect;
        return tween;
    }
}
