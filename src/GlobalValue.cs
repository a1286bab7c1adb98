using System;

/// <summary>
/// A value of Globals that is saved when it is set, and tells who asked through addOnChange.
/// </summary>
public class GlobalValue<T> {

    T _val;
    Action onChange = () => { };

    public T val
    {
        get { return _val; }
        set
        {
            _val = value;
            Globals.Instance.Save();
            onChange();
        }
    }

    public void addOnChange(Action action)
    {
        onChange += action;
    }
}
