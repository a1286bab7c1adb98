using System.Collections.Generic;

/// <summary>
/// The daily challenges won, by key (yyyymmdd): false for a day never won.
/// </summary>
public class DailyTable {

    HashSet<string> won = new HashSet<string>();

    public bool this[string key]
    {
        get { return won.Contains(key); }
        set { if (value) won.Add(key); else won.Remove(key); }
    }
}
