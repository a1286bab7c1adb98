/*
 * Draws one day cell of a calendar. Future days are greyed and not clickable; past and current
 * days show a done or not-done ribbon and icon looked up in Globals.dailyTables. Clicking sets the
 * current difficulty and then hands the day number to CalendarScript.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class DayColorPalette
{
    public Color bg;
    public Color outline;
    public Color txt;
}

[System.Serializable]
public class DayImagePalette
{
    public Color txt;
    public Sprite boutonImg;
}
    
public class DayCalendarScript : MonoBehaviour {

	#region fields
	public GameObject graphicTransform;

	public Image bg;
	public Outline ol;
	public Text nb;
    public Image ruban, icn, play;
    public Sprite sp_cross, sp_check, green_ruban, red_ruban;
    public DayColorPalette p_gray;
    public DayImagePalette p_notSelected, p_Selected;
    public Transform symbols;
    public Image star;
    public Button btn;
    int dif;
    DateTime d;
    #endregion
    public void SetDay(DateTime dt, bool selected)
    {
        nb.text = dt.Day.ToString();
        d = dt;
        // Days later than the current moment are shown grey with the outline, and with no button,
        // ribbon, icon or symbols.
        if (dt > DateTime.Now)
        {
            play.enabled = false;
            ol.enabled = true;
            SetColor(p_gray);
            btn.enabled = false;
            ruban.enabled = false;
            icn.enabled = false;
            nb.rectTransform.anchorMax = new Vector2(0.95f, 0.876f);
            symbols.gameObject.SetActive(false);
        }
        else
        {
            ol.enabled = false;
            btn.enabled = true;
            ruban.enabled = true;
            icn.enabled = true;
            // Builds the key as year*10000 + month*100 + day, the same form used as the
            // dailyTables key.
            int idnt = (dt.Day + dt.Month * 100 + dt.Year * 10000);
            SetImage((selected) ? p_Selected : p_notSelected);
            bool isDone = Globals.Instance.dailyTables[idnt.ToString()];
            ruban.sprite = (isDone) ? green_ruban : red_ruban;
            icn.sprite = (isDone) ? sp_check : sp_cross;
            // Selected cells get a narrower number area (right anchor 0.53 instead of 0.76) and
            // show the play image.
            nb.rectTransform.anchorMax = (selected) ? new Vector2(0.53f, 0.876f) : new Vector2(0.76f, 0.876f);
            play.enabled = selected;
            symbols.gameObject.SetActive(true);
            // The month and year terms are even, so dif is just the parity of the day: odd days
            // give 1 and show symbols 0 and 1, and even days show symbol 0 only.
            dif = idnt % 2;
            for (int i = 0; i < 4; ++i)
            {
                symbols.GetChild(i).gameObject.SetActive((i <= dif));
            }
        }
    }

    public void SetColor(DayColorPalette dcp)
    {
        btn.image.sprite = null;
        bg.color = dcp.bg;
        ol.effectColor = dcp.outline;
        nb.color = dcp.txt;
    }

    public void SetImage(DayImagePalette dip)
    {
        btn.image.color = Color.white;
        btn.image.sprite = dip.boutonImg;
        nb.color = dip.txt;
    }

    public void SelectedButton()
    {
        // Recomputes the same parity difficulty as SetDay from the stored date, and reads the day
        // number back from the label text.
        int idnt = (d.Day + d.Month * 100 + d.Year * 10000);
        int dif = idnt % 2;
        Globals.Instance.currentDiff = (Globals.eDifficulty)dif;
        FindObjectOfType<CalendarScript>().SelectedButton(int.Parse(nb.text));
}
}
