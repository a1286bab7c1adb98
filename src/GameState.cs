using System.Collections.Generic;

/// <summary>
/// Where every card of a game lies and how, keyed by card index as Spider.loadGame reads it back:
/// its deck's index, its place in that deck, suit, value and face; and the score.
/// </summary>
public class GameState {

    public Dictionary<string, int> deck = new Dictionary<string, int>();
    public Dictionary<string, int> color = new Dictionary<string, int>();
    public Dictionary<string, int> value = new Dictionary<string, int>();
    public Dictionary<string, bool> showing = new Dictionary<string, bool>();
    public Dictionary<string, int> indexInDeck = new Dictionary<string, int>();
    public int score;

    public GameState(AbstractRule rule)
    {
        List<AbstractDeck> _decks = new List<AbstractDeck>(rule.gameDecks);
        _decks.AddRange(rule.drawDecks);
        _decks.AddRange(rule.asDecks);
        foreach (AbstractDeck _d in _decks)
        {
            for (int i = 0; i < _d.cards.Count; i++)
            {
                CardScript _c = _d.cards[i];
                string _k = _c.index.ToString();
                deck[_k] = _d.index;
                indexInDeck[_k] = i;
                color[_k] = (int)_c.cardColor;
                value[_k] = _c.cardValue;
                showing[_k] = _c.showing;
            }
        }
        score = InGameUIHandler.Instance.score;
    }

    /// <summary>Makes this the saved game.</summary>
    public void Save()
    {
        Globals G = Globals.Instance;
        G.cardStateDeck = deck;
        G.cardStateColor = color;
        G.cardStateValue = value;
        G.cardStateShowing = showing;
        G.cardStateIndexInDeck = indexInDeck;
        G.cardStateScore = score;
        G.Save();
    }

    /// <summary>Makes this the game as first dealt, which a restart brings back.</summary>
    public void SaveInitial()
    {
        Globals G = Globals.Instance;
        G.cardInitialDeck = deck;
        G.cardInitialColor = color;
        G.cardInitialValue = value;
        G.cardInitialShowing = showing;
        G.cardInitialIndexInDeck = indexInDeck;
        G.Save();
    }

    public bool SameAs(GameState other)
    {
        return other != null && score == other.score && Same(deck, other.deck) && Same(indexInDeck, other.indexInDeck)
            && Same(color, other.color) && Same(value, other.value) && Same(showing, other.showing);
    }

    static bool Same<T>(Dictionary<string, T> a, Dictionary<string, T> b)
    {
        if (a.Count != b.Count) return false;
        foreach (KeyValuePair<string, T> _p in a)
        {
            T _v;
            if (!b.TryGetValue(_p.Key, out _v) || !_v.Equals(_p.Value)) return false;
        }
        return true;
    }
}
