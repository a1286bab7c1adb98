/*
 * Stores the won daily challenges as a 4-byte length followed by one byte per character of a
 * comma-joined key string. On sync it merges the remote list with the local one and writes the
 * union back into the shared Globals key array and lookup table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Cloud;

public class DailyChallenge : DataBehaviour
{

    /// <summary>
    /// Joins the first dailyWon.val entries of dailyKeys with commas and no trailing comma; it is
    /// empty when none are won.
    /// </summary>
    string mydatastr
    {
        get
        {
            Globals G = Globals.Instance;
            string s = string.Empty;
            for (int i = 0; i < G.dailyWon.val; ++i)
            {
                s += G.dailyKeys[i];
                if (i != G.dailyWon.val - 1) s += ",";
            }
            return s;
        }
    }

    public override void fill(byte[] data, int start)
    {
        string s = this.mydatastr;
        int length = s.Length;
        byte[] l = BitConverter.GetBytes(length);

        foreach (byte t in l)
            data[start++] = t;
        for (int i = 0; i < length; i++)
        {
            data[start++] = (byte)s[i];
        }
    }

    public override int length()
    {
        // Four bytes of length prefix plus one byte per character, matching what fill writes.
        return mydatastr.Length + 4;
    }

    public override void register_onchange(Action onchange)
    {
        Globals.Instance.dailyWon.addOnChange(onchange);
    }

    public override void sync(byte[] data, int start, int size, DataVersion exVersion)
    {
        int length = BitConverter.ToInt32(data, start);
        start += 4;
        // Clamps the declared length to the bytes left in the buffer, and a negative value to
        // zero.
        length = Math.Max(0, Math.Min(length, data.Length - start));
        string s = string.Empty;
        for (; length != 0; --length)
        {
            s += (char)data[start++];
        }
        // Remote keys come first, then local keys missing from them: remote "a,b" and local "b,c"
        // give a, b, c.
        List<string> remoteStr = new List<string>(s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        for (int i = 0; i < Globals.Instance.dailyWon.val; i++)
        {
            if (!remoteStr.Contains(Globals.Instance.dailyKeys[i]))
            {
                remoteStr.Add(Globals.Instance.dailyKeys[i]);
            }
        }
        // Only as many keys as dailyKeys can hold are kept, and dailyWon becomes that count.
        int count = Math.Min(remoteStr.Count, Globals.Instance.dailyKeys.Length);
        for(int i=0; i < count; i++)
        {
            Globals.Instance.dailyKeys[i] = remoteStr[i];
            Globals.Instance.dailyTables[remoteStr[i]] = true;
        }
        Globals.Instance.dailyWon.val = count;
    }
}
