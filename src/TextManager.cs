using System.Collections.Generic;

/// <summary>The texts the game shows, by key.</summary>
public static class TextManager {

    public static Dictionary<string, string> translate = new Dictionary<string, string>
    {
        { "res_cantdraw", "No row can be dealt while a column is empty." },
        { "res_won", "You won!" },
    };
}
