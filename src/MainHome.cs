using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

/// <summary>
/// The Home screen: a row of day vignettes, today's in the centre, paged a day at a time; it
/// launches a daily challenge or the classic game.
/// </summary>
public class MainHome : MonoBehaviour {

    public DayVignetteScript[] vignettes;
    // Days from today to the centre vignette's day, and the vignette in the first slot.
    int offset, first;

    void Start()
    {
        StartCoroutine(Place());
    }

    IEnumerator Place()
    {
        // The vignettes take their RectTransform in their Start.
        yield return null;
        Show(0);
    }

    public void Previous()
    {
        offset--;
        Show(-1);
    }

    public void Next()
    {
        offset++;
        Show(1);
    }

    Vector2 SlotMin(int s)
    {
        return new Vector2(s / (float)vignettes.Length, 0);
    }

    Vector2 SlotMax(int s)
    {
        return new Vector2((s + 1) / (float)vignettes.Length, 1);
    }

    /// <summary>
    /// Dates every vignette and moves it to its slot: with shift 1 (Next) each goes one slot left,
    /// with -1 (Previous) one right, and the one that leaves an end comes in from beyond the other.
    /// </summary>
    void Show(int shift)
    {
        int n = vignettes.Length, centre = n / 2;
        first = (first + shift + n) % n;
        for (int s = 0; s < n; s++)
        {
            DayVignetteScript _v = vignettes[(first + s) % n];
            DateTime _d = DateTime.Today.AddDays(offset + s - centre);
            if (shift == 0 || (shift > 0 && s == n - 1) || (shift < 0 && s == 0))
                _v.SetAnchor(SlotMin(s + shift), SlotMax(s + shift), Vector2.zero);
            _v.SetDate(_d, s == centre && _d <= DateTime.Today);
            _v.StartAnim(SlotMin(s), SlotMax(s), Vector2.zero, Vector2.zero, Vector2.zero, (s == centre) ? 1 : 0.5f);
        }
    }

    public void LoadDailyChallenge(int yyyymmdd)
    {
        Globals.Instance.isDailyChallenge = true;
        Globals.Instance.dailyKey = yyyymmdd.ToString();
        // The key seeds the deal, so a day's deal is the same at every launch.
        UnityEngine.Random.InitState(yyyymmdd);
        SceneManager.LoadScene("Game");
    }

    public void Classic()
    {
        Globals.Instance.isDailyChallenge = false;
        SceneManager.LoadScene("Game");
    }
}
