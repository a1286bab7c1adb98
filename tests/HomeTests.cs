/*
 * Drives the Home scene through the test engine by loading it, clicking objects found by name,
 * stepping frames and then checking vignettes, calendar cells, Globals and the cloud save. Win
 * writes a won day straight into Globals. StartWith restarts the program on a chosen pair of
 * folders and then applies wins to the freshly loaded Globals. Days are compared as yyyymmdd
 * numbers built by Key. Each test starts from the empty scene and private folders that SceneTest
 * sets up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests : SceneTest
{
    static DateTime Today { get { return DateTime.Today; } }
    /// <summary>
    /// Packs a date as yyyymmdd: 5 March 2024 gives 2024*10000 + 3*100 + 5 = 20240305.
    /// </summary>
    static int Key(DateTime d) { return d.Year * 10000 + d.Month * 100 + d.Day; }
    static DayVignetteScript V(int i) { return Find("Vignette " + i).GetComponent<DayVignetteScript>(); }
    static float X(int i) { return ((RectTransform)V(i).transform).anchorMin.x; }
    static DayCalendarScript Cell(int day) { return Find("Day " + day).GetComponent<DayCalendarScript>(); }

    /// <summary>
    /// Appends the key at the index equal to the current win count and then raises the count, so
    /// the first n slots of dailyKeys always hold the n wins.
    /// </summary>
    static void Win(string key)
    {
        Globals g = Globals.Instance;
        g.dailyKeys[g.dailyWon.val] = key;
        g.dailyTables[key] = true;
        g.dailyWon.val++;
    }

    void StartWith(string local, string cloud, params string[] wins)
    {
        Engine.Reset();
        UseFolders(local, cloud);
        Load("Home");
        foreach (string k in wins) Win(k);
    }

    /// <summary>
    /// Reads the cloud blob as Latin-1 text so tests can search it for day keys.
    /// </summary>
    static string Cloud() { return Encoding.Latin1.GetString(CloudSaveService.Load()); }

    [Fact]
    public void VignettesShowTodayAndPageByADay()
    {
        Load("Home");
        Engine.Frame();
        // Vignette 2 is the centre slot and shows today, and it is the only one with a clickable
        // button.
        Assert.Equal(string.Format("{0:m}", Today), V(2).txtDate.text);
        for (int i = 0; i < 5; i++) Assert.Equal(i == 2, V(i)._btn.interactable);
        Engine.Click(Find("Next"));
        // Right after Next, vignette 0 jumps to the right edge (anchor 1) before anything slides.
        Assert.Equal(1, X(0), 3);
        Engine.Run(0.6f);
        Assert.Equal(string.Format("{0:m}", Today.AddDays(1)), V(3).txtDate.text);
        Assert.False(V(3)._btn.interactable);
        // Once the slide ends, vignette i sits at ((i+4)%5)/5, which puts vignette 3 in the centre
        // slot at 0.4 showing tomorrow and vignette 0 at 0.8.
        for (int i = 0; i < 5; i++) Assert.Equal((i + 4) % 5 / 5f, X(i), 3);
        Engine.Click(Find("Previous"));
        Engine.Click(Find("Previous"));
        // Two clicks on Previous put vignette 4 off the left edge at -0.2 before the slide runs.
        Assert.Equal(-0.2f, X(4), 3);
        Engine.Run(0.6f);
        Assert.Equal(string.Format("{0:m}", Today.AddDays(-1)), V(1).txtDate.text);
        Assert.True(V(1)._btn.interactable);
        // After one net step back, vignette 1 is at (1+1)%5/5 = 0.4 and shows yesterday, which can
        // be played.
        for (int i = 0; i < 5; i++) Assert.Equal((i + 1) % 5 / 5f, X(i), 3);
    }

    [Fact]
    public void CalendarSelectsAPastDayThenLaunchesIt()
    {
        Load("Home");
        int last = DateTime.DaysInMonth(Today.Year, Today.Month);
        // Clicking a future day leaves today selected and loads no game.
        if (Today.Day < last) Engine.Click(Find("Day " + last));
        Assert.True(Cell(Today.Day).play.enabled);
        Assert.Null(SceneNext());
        // Day 1 has no earlier day to try, so the rest of the test only runs later in the month.
        if (Today.Day == 1) return;
        Engine.Click(Find("Day 1"));
        Assert.True(Cell(1).play.enabled);
        Assert.False(Cell(Today.Day).play.enabled);
        Assert.False(Globals.Instance.isDailyChallenge);
        // A second click on the already selected day launches it with key yyyymm01.
        Engine.Click(Find("Day 1"));
        Assert.True(Globals.Instance.isDailyChallenge);
        Assert.Equal(Key(new DateTime(Today.Year, Today.Month, 1)).ToString(), Globals.Instance.dailyKey);
        Assert.NotNull(SceneNext());
    }

    static Spider SceneNext()
    {
        Engine.Frame();
        return Object.FindObjectOfType<Spider>();
    }

    static string DailyDeal()
    {
        Load("Home");
        // Launches the fixed day 20240305 and lists every card as value followed by colour, in
        // deck order, so two calls can be compared.
        Object.FindObjectOfType<MainHome>().LoadDailyChallenge(20240305);
        Engine.Run(0.2f);
        return string.Join(" ", Object.FindObjectOfType<Spider>().gameDecks.SelectMany(d => d.cards).Select(c => c.cardValue + "" + c.cardColor));
    }

    [Fact]
    public void DailyDealIsTheSameEachTimeAndLeavesTheClassicGame()
    {
        Load("Home");
        // A daily challenge deals without the finished runs' foundation cards.
        Globals.Instance.stack_finished.val = 1;
        Engine.Click(Find("Classic"));
        Engine.Run(0.2f);
        string file = Path.Combine(dir, "local", "globals.json"), json = File.ReadAllText(file);
        // Copies the classic game's 104 card states and its saved file so the test can show that
        // daily deals leave both unchanged.
        Dictionary<string, int> value = new Dictionary<string, int>(Globals.Instance.cardStateValue);
        Assert.Equal(104, value.Count);
        Assert.Equal(DailyDeal(), DailyDeal());
        Assert.Equal(value, Globals.Instance.cardStateValue);
        Assert.Equal(json, File.ReadAllText(file));
    }

    [Fact]
    public void WonDayShowsOnHome()
    {
        Load("Home");
        Win(Key(Today).ToString());
        // Reloading lets Home build its view from the win that was just recorded.
        Load("Home");
        Engine.Frame();
        Assert.True(V(2).done_ruban.activeSelf);
        Assert.Equal("green_ruban", Cell(Today.Day).ruban.sprite.name);
        Engine.Click(Find("Next"));
        Assert.False(V(2).done_ruban.activeSelf);
    }

    [Fact]
    public void WinsGoToTheCloudAndMergeAtStart()
    {
        // The local2 folder gets both days, added in reverse order, while cloud2 is set aside. The
        // next start pushes 20240101 into the cloud folder.
        StartWith("local2", "cloud2", "20240102", "20240101");
        StartWith("local", "cloud", "20240101");
        Assert.Contains("20240101", Cloud());
        // Restarting on local2 with that cloud gives two wins in ascending key order, and the
        // cloud text ends with both keys.
        StartWith("local2", "cloud");
        Globals g = Globals.Instance;
        Assert.Equal(2, g.dailyWon.val);
        Assert.Equal(new[] { "20240101", "20240102" }, g.dailyKeys.Take(2));
        Assert.True(g.dailyTables["20240102"]);
        Assert.EndsWith("20240101,20240102", Cloud());
    }

    [Fact]
    public void VignetteHidesBeforeInstallLocksFutureAndShowsPlayable()
    {
        Load("Home");
        Engine.Run(0.6f);
        Assert.True(V(2).txtDate.enabled);
        Assert.False(V(2).cadenas.enabled);
        Assert.Equal(1, V(2).cgToFade.alpha, 3);
        Assert.True(V(3).cadenas.enabled);
        Assert.False(V(3).txtDate.enabled);
        // The centre is a month before the install's, in its year: in December paged back to November.
        int n = Today.Month == 12 ? Today.Day : 0;
        Globals.Instance.dayInstall.val = Today.AddDays(-n).AddMonths(1);
        Load("Home");
        Engine.Frame();
        for (int i = 0; i < n; i++) Engine.Click(Find("Previous"));
        DayVignetteScript c = V(((2 - n) % 5 + 5) % 5);
        Assert.Equal(0, c.cgToFade.alpha);
        Assert.Equal(0, c.txtDate.color.a);
        Engine.Run(0.6f);
        Assert.Equal(0, c.cgToFade.alpha);
        Assert.Equal(0, c.cadre.color.a);
        // Hidden twice, then shown: the alpha it had before it was first hidden comes back.
        DateTime d = Today.AddDays(-n);
        // Sets half alpha on the button image before hiding. Once the vignette is shown again,
        // that 0.5 is expected on the date text.
        c._btn.image.color = new Color(0, 0, 0, 0.5f);
        c.SetDate(d, false);
        c.SetDate(d, false);
        Globals.Instance.dayInstall.val = d;
        c.SetDate(d, true);
        Assert.Equal(0.5f, c.txtDate.color.a);
    }

    [Fact]
    public void CalendarLocksFutureDaysAndMarksPastOnes()
    {
        Load("Home");
        for (int d = 1; d <= DateTime.DaysInMonth(Today.Year, Today.Month); d++)
        {
            bool past = d <= Today.Day;
            Assert.Equal(past, Cell(d).btn.enabled);
            Assert.Equal(past, Cell(d).ruban.enabled);
            // Days up to today are enabled and carry the red ribbon, and later days have both
            // disabled.
            if (past) Assert.Equal("red_ruban", Cell(d).ruban.sprite.name);
        }
    }

    static void AssertLaunched(string path, DateTime d, int clicks)
    {
        Load("Home");
        Engine.Frame();
        // Sets Expert first, so the assertion shows that the launch wrote the difficulty.
        Globals.Instance.currentDiff = Globals.eDifficulty.Expert;
        for (int i = 0; i < clicks; i++) Engine.Click(Find(path));
        Assert.Equal(Key(d).ToString(), Globals.Instance.dailyKey);
        // The difficulty is the key's parity cast to the enum: 20240305 is odd, which gives value
        // 1.
        Assert.Equal((Globals.eDifficulty)(Key(d) % 2), Globals.Instance.currentDiff);
    }

    [Fact]
    public void LaunchTakesKeyAndDifficultyFromTheDate()
    {
        AssertLaunched("Canvas/Vignettes/Vignette 2/Button", Today, 1);
        AssertLaunched("Day " + Today.Day, Today, 1);
        // Clicking a past day once only selects it, and a second click launches it.
        if (Today.Day > 1) AssertLaunched("Day " + (Today.Day - 1), Today.AddDays(-1), 2);
    }

    static Globals Synced(int stored, string keys)
    {
        Engine.Reset();
        byte[] s = Encoding.Latin1.GetBytes(keys);
        // Builds the cloud blob as three 32-bit integers in BitConverter byte order (1, the key
        // text's length plus four, and the given stored length), followed by the Latin-1 key text.
        CloudSaveService.Save(new[] { 1, s.Length + 4, stored }.SelectMany(BitConverter.GetBytes).Concat(s).ToArray());
        Load("Home");
        return Globals.Instance;
    }

    [Fact]
    public void SyncClampsTheStoredLengthAndDropsDaysBeyondRoom()
    {
        UseFolders("l1", "c1");
        // The stored length of 1000 is far larger than the 17 bytes of text, yet both keys are
        // read.
        Globals g = Synced(1000, "20240101,20240102");
        Assert.Equal(new[] { "20240101", "20240102" }, g.dailyKeys.Take(g.dailyWon.val));
        UseFolders("l2", "c2");
        string many = string.Join(",", Enumerable.Range(0, 1001).Select(i => (20000000 + i).ToString()));
        g = Synced(many.Length, many);
        // With 1001 keys, the win count equals the array's length, and slot 999 holds the
        // thousandth key in input order.
        Assert.Equal(g.dailyKeys.Length, g.dailyWon.val);
        Assert.Equal("20000999", g.dailyKeys[999]);
    }
}
