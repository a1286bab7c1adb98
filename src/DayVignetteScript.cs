/*
 * Drives one day tile that shows a date, greys and locks future days, hides days in months before
 * the install month, and launches that day's challenge with a parity-based difficulty. SetDate
 * sets the look, and StartAnim then lets Update move the tile's anchors, offsets and position and
 * fade its graphics over half a second. The date key _v and difficulty dif computed in SetDate are
 * what Launch later uses, so SetDate has to run before the button launches anything.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DayVignetteScript : MonoBehaviour {

    #region fields
    public Text txtDate;    
    public GameObject done_ruban;

    public Button _btn;
    /// <summary>
    /// Date key in year*10000 + month*100 + day form, also used as the key into
    /// Globals.dailyTables.
    /// </summary>
    int _v;
    public Image cadre, cadenas;
    public Graphic[] toFade;
    public CanvasGroup cgToFade;
    public bool isLerping;
    public Transform symbols;
    #endregion

    #region Lerping
    float startLerp;
    float lerpFactor;

    Vector2 fromMaxLerp;
    Vector2 toMaxLerp;
    Vector2 fromMinLerp;
    Vector2 toMinLerp;

    Vector2 fromOffsetMin;
    Vector2 toOffsetMin;
    Vector2 fromOffsetMax;
    Vector2 toOffsetMax;

    Vector2 fromAnchorpos;
    Vector2 toAnchorPos;
    bool updatePos;

    RectTransform rt;

    float fromAlpha; 
    float toAlpha;
    /// <summary>
    /// Last non-zero button alpha, restored when a hidden tile is shown again.
    /// </summary>
    float currentAlpha;

    int dif;
    DateTime _dt;
    #endregion
    void Start () {
	    
        // rt is only set here, so StartAnim and SetAnchor must not run before Start.
        rt = GetComponent<RectTransform>();

    }
    
    public void SetDate(DateTime dt, bool inter)
    {
        _btn.gameObject.SetActive(true);
        // The standard "m" format gives the culture's month and day pattern.
        txtDate.text = string.Format("{0:m}", dt);
        _v = (dt.Day + dt.Month * 100 + dt.Year * 10000);
        // The done ribbon shows only when the challenge was won and the tile is interactable.
        done_ruban.SetActive(Globals.Instance.dailyTables[_v.ToString()] && inter);
        _btn.interactable = inter;

        _dt = dt;
        // Months before the install month of the same year are hidden: fully transparent, with the
        // previous button alpha saved in currentAlpha (kept when an earlier call already hid it).
        if (dt.Month < Globals.Instance.dayInstall.val.Month && dt.Year == Globals.Instance.dayInstall.val.Year)
        {
            currentAlpha = (_btn.GetComponent<Image>().color.a == 0) ? currentAlpha : _btn.GetComponent<Image>().color.a;
            _btn.GetComponent<Image>().color = new Color(0,31/255f,1/255f,0);
            txtDate.color = new Color(1, 1, 1, 0);
            cadre.color = new Color(1, 1, 1, 0);
            cadenas.enabled = false;
            txtDate.enabled = true;
            symbols.gameObject.SetActive(true);
            cgToFade.alpha = _btn.GetComponent<Image>().color.a;
        }
        else if (dt > DateTime.Now)
        {
            // Future days get grey text, a visible lock, and hidden date text and symbols, each
            // color keeping its current alpha.
            _btn.GetComponent<Image>().color = new Color(0,13/255f,0/255f, _btn.GetComponent<Image>().color.a);
            txtDate.color = new Color(182 / 255f, 182 / 255f, 182 / 255f, txtDate.color.a);
            cadenas.color = new Color(182 / 255f, 182 / 255f, 182 / 255f, txtDate.color.a);
            cadre.color = new Color(113/255f, 113/255f, 113/255f, cadre.color.a);
            cadenas.enabled = true;
            txtDate.enabled = false;
            symbols.gameObject.SetActive(false);
            cgToFade.alpha = _btn.GetComponent<Image>().color.a;
        }
        else
        {
            // A zero alpha here means the tile was hidden earlier, so the saved currentAlpha is
            // used to show it again.
            float _a = (_btn.GetComponent<Image>().color.a == 0) ? currentAlpha : _btn.GetComponent<Image>().color.a;
            _btn.GetComponent<Image>().color = new Color(0,31/255f,1/255f,_a);
            txtDate.color = new Color(1, 1, 1, _a);
            cadre.color = new Color(1, 1, 1, _a);
            cadenas.enabled = false;
            symbols.gameObject.SetActive(true);
            txtDate.enabled = true;
            cgToFade.alpha = _btn.GetComponent<Image>().color.a;
        }
        // As in the calendar cell, only the day's parity matters: odd days show two symbols and
        // even days one.
        dif = _v % 2;
        if (symbols.gameObject.activeSelf)
        {
            for (int i = 0; i < 4; ++i)
            {
                symbols.GetChild(i).gameObject.SetActive((i <= dif));
            }
        }
    }

    public void StartAnim(Vector2 AnchorMin, Vector2 AnchorMax, Vector2 offsetMin, Vector2 offsetMax, Vector2 pos, float alpha)
    {
        isLerping = true;
        // Captures the current anchors, offsets, position and alpha as start values; the fade's
        // start comes from toFade[0], so that array must not be empty.
        fromMinLerp = rt.anchorMin;
        fromMaxLerp = rt.anchorMax;
        toMinLerp = AnchorMin;
        toMaxLerp = AnchorMax;

        fromOffsetMin = rt.offsetMin;
        fromOffsetMax = rt.offsetMax;
        toOffsetMin = offsetMin;
        toOffsetMax = offsetMax;

        updatePos = true;
        fromAnchorpos = rt.anchoredPosition;
        toAnchorPos = pos;

        lerpFactor = 0;

        fromAlpha = toFade[0].color.a;
        toAlpha = alpha;
    }

    public void SetAnchor(Vector2 AnchorMin, Vector2 AnchorMax, Vector2 pos)
    {
        rt.anchorMax = AnchorMax;
        rt.anchorMin = AnchorMin;
        rt.anchoredPosition = pos;
    }

    // Update is called once per frame
    void Update () {
	
        if(isLerping)
        {
            // Advancing by twice deltaTime finishes the animation in 0.5 seconds; the clamp keeps
            // the fade from passing its target on the last frame.
            lerpFactor = Mathf.Clamp01(lerpFactor + Time.deltaTime * 2);
            rt.anchorMin = Vector2.Lerp(fromMinLerp, toMinLerp, lerpFactor);
            rt.anchorMax = Vector2.Lerp(fromMaxLerp, toMaxLerp, lerpFactor);

            rt.offsetMin = Vector2.Lerp(fromOffsetMin, toOffsetMin, lerpFactor);
            rt.offsetMax = Vector2.Lerp(fromOffsetMax, toOffsetMax, lerpFactor);

            if (updatePos)
                rt.anchoredPosition = Vector2.Lerp(fromAnchorpos, toAnchorPos, lerpFactor);

            foreach (Graphic g in toFade)
            {
                float a;
                // Tiles of hidden months stay fully transparent for the whole animation, whatever
                // alpha was requested.
                if (_dt.Month < Globals.Instance.dayInstall.val.Month && _dt.Year == Globals.Instance.dayInstall.val.Year)
                    a = 0;
                else
                    a = fromAlpha + (toAlpha - fromAlpha) * lerpFactor;
                g.color = new Color(g.color.r, g.color.g, g.color.b, a);
            }
            float al;
            if (_dt.Month < Globals.Instance.dayInstall.val.Month && _dt.Year == Globals.Instance.dayInstall.val.Year)
                al = 0;
            else
                al = fromAlpha + (toAlpha - fromAlpha) * lerpFactor;
            cgToFade.alpha = al;

            // Stops after the frame where lerpFactor reached 1, leaving every value exactly at its
            // target.
            if(lerpFactor >= 1)
            {
                updatePos = false;
                isLerping = false;
            }

        }
	}

    public void Launch()
    {        
        // Casts the parity stored by SetDate to the difficulty enum, then asks MainHome to load
        // the challenge for key _v.
        Globals.Instance.currentDiff = (Globals.eDifficulty)dif;
        FindObjectOfType<MainHome>().LoadDailyChallenge(_v);
    }
}
