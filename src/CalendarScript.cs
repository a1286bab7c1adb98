using UnityEngine;
using System;

/// <summary>
/// The current month, a cell a day: a click selects a day, a second click on it launches its
/// challenge.
/// </summary>
public class CalendarScript : MonoBehaviour {

    // Cell i is day i + 1 of the month.
    public DayCalendarScript[] days;
    int selected;
    DateTime month;

    void Start()
    {
        month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        selected = DateTime.Today.Day;
        Draw();
    }

    void Draw()
    {
        for (int i = 0; i < days.Length; i++)
        {
            days[i].SetDay(month.AddDays(i), i + 1 == selected);
        }
    }

    public void SelectedButton(int day)
    {
        if (day != selected)
        {
            selected = day;
            Draw();
        }
        else
        {
            FindObjectOfType<MainHome>().LoadDailyChallenge(day + month.Month * 100 + month.Year * 10000);
        }
    }
}
