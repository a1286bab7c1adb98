/*
 * Plays a click sound when the dropdown is clicked, then a moment later resizes and re-layers the
 * list that Dropdown creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class DropdownComplement : MonoBehaviour, IPointerClickHandler {

    Dropdown _d;
    Dropdown d
    {
        get
        {
            if (_d == null)
            {
                _d = GetComponent<Dropdown>();
            }
            return _d;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        StartCoroutine(waitforset());
    }

    IEnumerator waitforset()
    {
        // The wait gives the Dropdown time to build its "Dropdown List" and "Blocker" objects,
        // which are then found by name.
        yield return new WaitForSeconds(0.01f);
        GameObject _g = GameObject.Find("Dropdown List");
        _g.GetComponent<RectTransform>().sizeDelta = new Vector2(34, 380);
        _g.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
        // The list sorts at 30001, one above the blocker at 30000, so it draws over the blocker.
        _g.GetComponent<Canvas>().sortingOrder = 30001;
        GameObject.Find("Blocker").GetComponent<Canvas>().sortingOrder = 30000;
        ScrollRect sr = FindObjectOfType<ScrollRect>();
        sr.enabled = false;
        // The check looks at the list object, while the fitter goes onto the first ScrollRect's
        // object, with height following width at a 0.29 width-to-height ratio.
        if (_g.GetComponent<AspectRatioFitter>() == null)
        {
            AspectRatioFitter ap = sr.gameObject.AddComponent<AspectRatioFitter>();
            ap.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            ap.aspectRatio = 0.29f;
        }
    }
}
