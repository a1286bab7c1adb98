// Stand-in for the Unity engine's UI (UnityEngine.UI): not the engine, only what the project calls
// of it. Nothing is drawn: graphics keep their colour, sprite and text for whoever reads them.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }

    public class ScrollRect : MonoBehaviour { }

    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode;
        public float aspectRatio = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        /// <summary>The target graphic, by default the Image on the same object.</summary>
        public Image image
        {
            get { if (targetGraphic == null) targetGraphic = GetComponent<Image>(); return targetGraphic as Image; }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>
    /// A click shows "Dropdown List" (a child with a Canvas, a ScrollRect and one "Item N: TEXT" a
    /// option) and "Blocker" (a Canvas over the rest of the screen). A click on an item chooses it, a
    /// click on the blocker closes the list.
    /// </summary>
    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int _value;
        GameObject list, blocker;

        public int value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (captionText != null) captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) Show();
        }

        public void Show()
        {
            if (list != null) return;
            blocker = new GameObject("Blocker");
            blocker.transform.SetParent(transform.root(), false);
            blocker.AddComponent<Canvas>();
            blocker.AddComponent<Closer>().owner = this;

            list = new GameObject("Dropdown List");
            list.transform.SetParent(transform, false);
            list.AddComponent<Canvas>();
            list.AddComponent<ScrollRect>();
            for (int i = 0; i < options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + options[i].text);
                item.transform.SetParent(list.transform, false);
                item.AddComponent<Text>().text = options[i].text;
                Closer c = item.AddComponent<Closer>();
                c.owner = this;
                c.index = i;
            }
        }

        public void Hide()
        {
            Destroy(list);
            Destroy(blocker);
            list = blocker = null;
        }

        class Closer : MonoBehaviour, IPointerClickHandler
        {
            internal Dropdown owner;
            internal int index = -1;

            public void OnPointerClick(PointerEventData eventData)
            {
                owner.Hide();
                if (index >= 0) owner.value = index;
            }
        }
    }

    static class TransformRoot
    {
        public static Transform root(this Transform t)
        {
            while (t.parent != null) t = t.parent;
            return t;
        }
    }
}
