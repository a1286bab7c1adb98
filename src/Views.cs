using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The plain pieces the screens are made of, in code: there are no scene or prefab files, and the
/// art is blank placeholders.
/// </summary>
public static class Views {

    public static GameObject Make(string name, Transform parent)
    {
        GameObject _go = new GameObject(name);
        _go.transform.SetParent(parent, false);
        return _go;
    }

    public static Image MakeImage(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Image>();
    }

    public static Text MakeText(string name, Transform parent, string text)
    {
        Text _t = Make(name, parent).AddComponent<Text>();
        _t.text = text;
        return _t;
    }

    /// <summary>A button: an Image, a Button and a "Text" child with its label.</summary>
    public static Button MakeButton(string name, Transform parent, string label, UnityAction onClick)
    {
        GameObject _go = Make(name, parent);
        _go.AddComponent<Image>();
        Button _b = _go.AddComponent<Button>();
        if (label != null) MakeText("Text", _go.transform, label);
        if (onClick != null) _b.onClick.AddListener(onClick);
        return _b;
    }
}
