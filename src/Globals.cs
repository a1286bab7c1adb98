using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

/// <summary>
/// What the game keeps between screens and between runs. It lives on the "Globals" object, which
/// outlives scene loads with the daily challenges' cloud save beside it. Its public fields, but for
/// the NonSerialized ones, are kept in globals.json under Application.persistentDataPath: read in
/// Awake, written when a GlobalValue changes or Save is called.
/// </summary>
public class Globals : MonoBehaviour {

    public enum eDifficulty { Easy, Medium, Hard, Expert }

    static Globals _instance;
    public static Globals Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject _go = new GameObject("Globals");
                DontDestroyOnLoad(_go);
                _go.AddComponent<Globals>();
                _go.AddComponent<DailyChallenge>();
                _go.AddComponent<Cloud.CloudSave>();
            }
            return _instance;
        }
    }

    public eDifficulty currentDiff;
    public GlobalValue<int> stack_finished = new GlobalValue<int>();
    public GlobalValue<int> dailyWon = new GlobalValue<int>();
    public GlobalValue<DateTime> dayInstall = new GlobalValue<DateTime>();
    // Keys (yyyymmdd) of the daily challenges won; the first dailyWon.val are in use.
    public string[] dailyKeys = new string[1000];

    // Saved classic game, by card index "0".."103", and the same game as first dealt.
    public Dictionary<string, int> cardStateDeck = new Dictionary<string, int>();
    public Dictionary<string, int> cardStateColor = new Dictionary<string, int>();
    public Dictionary<string, int> cardStateValue = new Dictionary<string, int>();
    public Dictionary<string, bool> cardStateShowing = new Dictionary<string, bool>();
    public Dictionary<string, int> cardStateIndexInDeck = new Dictionary<string, int>();
    public int cardStateScore;
    public Dictionary<string, int> cardInitialDeck = new Dictionary<string, int>();
    public Dictionary<string, int> cardInitialColor = new Dictionary<string, int>();
    public Dictionary<string, int> cardInitialValue = new Dictionary<string, int>();
    public Dictionary<string, bool> cardInitialShowing = new Dictionary<string, bool>();
    public Dictionary<string, int> cardInitialIndexInDeck = new Dictionary<string, int>();

    [NonSerialized] public bool isDailyChallenge;
    // Key (yyyymmdd) of the daily challenge being played.
    [NonSerialized] public string dailyKey;
    [NonSerialized] public GameObject cardPrefab;
    // Built from dailyKeys: true for a day won.
    [NonSerialized] public DailyTable dailyTables = new DailyTable();

    bool loading;

    string file { get { return Path.Combine(Application.persistentDataPath, "globals.json"); } }

    static IEnumerable<FieldInfo> Saved()
    {
        foreach (FieldInfo _f in typeof(Globals).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if (!_f.IsDefined(typeof(NonSerializedAttribute))) yield return _f;
    }

    void Awake()
    {
        _instance = this;
        if (File.Exists(file))
        {
            loading = true;
            JsonElement _root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            foreach (FieldInfo _f in Saved())
            {
                JsonElement _e;
                if (!_root.TryGetProperty(_f.Name, out _e)) continue;
                PropertyInfo _val = _f.FieldType.GetProperty("val");
                if (_val != null) _val.SetValue(_f.GetValue(this), _e.Deserialize(_val.PropertyType));
                else _f.SetValue(this, _e.Deserialize(_f.FieldType));
            }
            loading = false;
        }
        for (int i = 0; i < dailyWon.val; i++)
            dailyTables[dailyKeys[i]] = true;
        // The day of the first start.
        if (dayInstall.val == default(DateTime))
            dayInstall.val = DateTime.Today;
    }

    public void Save()
    {
        if (loading) return;
        Dictionary<string, object> _data = new Dictionary<string, object>();
        foreach (FieldInfo _f in Saved())
        {
            object _v = _f.GetValue(this);
            PropertyInfo _val = _f.FieldType.GetProperty("val");
            _data[_f.Name] = (_val != null) ? _val.GetValue(_v) : _v;
        }
        File.WriteAllText(file, JsonSerializer.Serialize(_data));
    }
}
