/*
 * Builds the Home scene in code; the scene loader calls Build when "Home" is loaded. Under one
 * Canvas it creates a MainHome with five day vignettes, its Previous, Next and Classic buttons,
 * and a calendar of the current month. Each piece comes from the Views helpers and is placed by
 * Anchor as a fraction of its parent. MakeVignette and MakeDay fill the fields that
 * DayVignetteScript and DayCalendarScript read, and wire each button to its script's handler.
 * MainHome later dates and moves the vignettes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The Home screen's objects: the day vignettes with their paging buttons, the classic game's
/// button and the calendar of the month.
/// </summary>
public static class HomeScene {

    public static void Build()
    {
        // Makes the persistent Globals object, with the daily challenges' cloud save.
        Globals _g = Globals.Instance;
        GameObject _canvas = new GameObject("Canvas");
        _canvas.AddComponent<Canvas>();
        Transform _root = _canvas.transform;

        MainHome _home = Views.Make("Home", _root).AddComponent<MainHome>();
        GameObject _holder = Views.Make("Vignettes", _root);
        Anchor(_holder, 0.1f, 0.7f, 0.9f, 0.95f);
        // MainHome.Show puts the day at its offset in the middle slot (5 / 2 = 2), so with five
        // vignettes the row shows two days on either side of it.
        _home.vignettes = new DayVignetteScript[5];
        for (int i = 0; i < _home.vignettes.Length; i++)
            _home.vignettes[i] = MakeVignette("Vignette " + i, _holder.transform);
        // Previous and Next take the outer tenth on each side, level with the vignette strip.
        // Their handlers shift MainHome's day offset by one.
        Anchor(Views.MakeButton("Previous", _root, "<", _home.Previous).gameObject, 0, 0.75f, 0.1f, 0.9f);
        Anchor(Views.MakeButton("Next", _root, ">", _home.Next).gameObject, 0.9f, 0.75f, 1, 0.9f);
        Anchor(Views.MakeButton("Classic", _root, "Classic", _home.Classic).gameObject, 0.3f, 0.02f, 0.7f, 0.1f);

        GameObject _cal = Views.Make("Calendar", _root);
        Anchor(_cal, 0.1f, 0.12f, 0.9f, 0.65f);
        CalendarScript _cs = _cal.AddComponent<CalendarScript>();
        DateTime _first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // There is one cell per day of this month, 28 to 31 of them, and days[i] is day i + 1.
        _cs.days = new DayCalendarScript[DateTime.DaysInMonth(_first.Year, _first.Month)];
        // Seven columns from Monday, a row a week.
        int _col0 = ((int)_first.DayOfWeek + 6) % 7;
        for (int i = 0; i < _cs.days.Length; i++)
        {
            _cs.days[i] = MakeDay("Day " + (i + 1), _cal.transform);
            // _col0 is the Monday-based column of the 1st, so Sunday (0) gives (0 + 6) % 7 = 6. In
            // a 31-day month that starts on a Sunday, day 31 has i = 30, and 36 gives column 1,
            // row 5; that is why the grid has six rows.
            int c = (_col0 + i) % 7, r = (_col0 + i) / 7;
            // Rows count down from the top: row 0 spans y from 5/6 to 1, and row 5 spans 0 to 1/6.
            // Each cell is a seventh of the width.
            Anchor(_cs.days[i].gameObject, c / 7f, 1 - (r + 1) / 6f, (c + 1) / 7f, 1 - r / 6f);
        }
    }

    static void Anchor(GameObject go, float x0, float y0, float x1, float y1)
    {
        // The cast throws InvalidCastException if the object's transform is not a RectTransform.
        RectTransform _rt = (RectTransform)go.transform;
        _rt.anchorMin = new Vector2(x0, y0);
        _rt.anchorMax = new Vector2(x1, y1);
    }

    static Transform MakeSymbols(Transform parent)
    {
        Transform _t = Views.Make("symbols", parent).transform;
        for (int i = 0; i < 4; i++)
            Views.MakeImage("symbol " + i, _t);
        // Both the vignettes and the calendar cells use this same group of four images.
        return _t;
    }

    static DayVignetteScript MakeVignette(string name, Transform parent)
    {
        GameObject _go = Views.Make(name, parent);
        DayVignetteScript _v = _go.AddComponent<DayVignetteScript>();
        _v.cgToFade = _go.AddComponent<CanvasGroup>();
        _v.cadre = Views.MakeImage("cadre", _go.transform);
        _v.txtDate = Views.MakeText("Date", _go.transform, "");
        _v.done_ruban = Views.MakeImage("done_ruban", _go.transform).gameObject;
        _v.cadenas = Views.MakeImage("cadenas", _go.transform);
        _v.symbols = MakeSymbols(_go.transform);
        // A null label makes MakeButton add no Text child, so this button has only its Image.
        _v._btn = Views.MakeButton("Button", _go.transform, null, _v.Launch);
        _v.toFade = new Graphic[] { _v.cadre, _v.txtDate, _v._btn.image };
        return _v;
    }

    static DayCalendarScript MakeDay(string name, Transform parent)
    {
        GameObject _go = Views.Make(name, parent);
        DayCalendarScript _d = _go.AddComponent<DayCalendarScript>();
        // The cell is its own button, so a click on "Day N" reaches it.
        _go.AddComponent<Image>();
        _d.btn = _go.AddComponent<Button>();
        _d.btn.onClick.AddListener(_d.SelectedButton);
        _d.graphicTransform = Views.Make("graphic", _go.transform);
        Transform _t = _d.graphicTransform.transform;
        _d.bg = Views.MakeImage("bg", _t);
        _d.ol = _d.bg.gameObject.AddComponent<Outline>();
        _d.nb = Views.MakeText("nb", _t, "");
        _d.ruban = Views.MakeImage("ruban", _t);
        _d.icn = Views.MakeImage("icn", _t);
        _d.play = Views.MakeImage("play", _t);
        _d.star = Views.MakeImage("star", _t);
        _d.symbols = MakeSymbols(_t);
        _d.sp_cross = new Sprite("sp_cross");
        _d.sp_check = new Sprite("sp_check");
        _d.green_ruban = new Sprite("green_ruban");
        _d.red_ruban = new Sprite("red_ruban");
        _d.p_gray = new DayColorPalette { bg = new Color(0.85f, 0.85f, 0.85f), outline = new Color(0.6f, 0.6f, 0.6f), txt = new Color(0.6f, 0.6f, 0.6f) };
        _d.p_notSelected = new DayImagePalette { txt = Color.black, boutonImg = new Sprite("day") };
        _d.p_Selected = new DayImagePalette { txt = Color.white, boutonImg = new Sprite("day_selected") };
        return _d;
    }
}
