using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A solitaire's rules over its board: the columns (gameDecks), the stock's piles (drawDecks) and
/// the foundations (asDecks), laid out as the scene sets gameDecksStart, drawDecksStart and
/// asDecksCount.
/// </summary>
public abstract class AbstractRule : MonoBehaviour {

    public List<DeckGame> gameDecks = new List<DeckGame>();
    public List<DeckDraw> drawDecks = new List<DeckDraw>();
    public List<DeckAs> asDecks = new List<DeckAs>();
    public Transform gameBoard;

    // Cards dealt to each column, cards in each pile of the stock, and how many foundations.
    public int[] gameDecksStart;
    public int[] drawDecksStart;
    public int asDecksCount;

    public bool started;
    public bool movingAuto;
    public bool dragging;

    /// <summary>
    /// Builds the empty decks from the deck prefab under gameBoard, "Column N", "Stock N" and
    /// "Foundation N", numbered in that order.
    /// </summary>
    public virtual void GenerateBoard(GameObject deck, GameObject card)
    {
        gameDecks.Clear();
        drawDecks.Clear();
        asDecks.Clear();
        int _index = 0;
        for (int i = 0; i < gameDecksStart.Length; i++)
        {
            DeckGame _d = MakeDeck<DeckGame>(deck, "Column " + i, _index++, new Vector3(110 * i, -200, 0));
            _d.nb_start = gameDecksStart[i];
            gameDecks.Add(_d);
        }
        for (int i = 0; i < drawDecksStart.Length; i++)
        {
            DeckDraw _d = MakeDeck<DeckDraw>(deck, "Stock " + i, _index++, new Vector3(1000 + 10 * i, 0, 0));
            _d.nb_start = drawDecksStart[i];
            drawDecks.Add(_d);
        }
        for (int i = 0; i < asDecksCount; i++)
            asDecks.Add(MakeDeck<DeckAs>(deck, "Foundation " + i, _index++, new Vector3(110 * i, 0, 0)));
    }

    T MakeDeck<T>(GameObject deck, string name, int index, Vector3 position) where T : AbstractDeck, new()
    {
        GameObject _go = Instantiate(deck);
        _go.name = name;
        _go.transform.SetParent(gameBoard, false);
        _go.transform.localPosition = position;
        T _d = _go.AddComponent<T>();
        _d.index = index;
        return _d;
    }

    public AbstractDeck GetDeckWithIndex(int index)
    {
        foreach (DeckGame _d in gameDecks) if (_d.index == index) return _d;
        foreach (DeckDraw _d in drawDecks) if (_d.index == index) return _d;
        foreach (DeckAs _d in asDecks) if (_d.index == index) return _d;
        return null;
    }

    /// <summary>
    /// Shows one hint: the first that testHint finds over the columns, looking behind their top
    /// cards; when there is none, the stock's.
    /// </summary>
    public void ShowHint()
    {
        foreach (DeckGame _d in gameDecks)
        {
            // testHint reads the top card of the deck it is given.
            if (_d.cards.Count == 0) continue;
            if (testHint(_d, true).Count > 0) return;
        }
        HintDraw();
    }

    public abstract void RandomAssignation();
    public abstract void ParametricAssignation(Globals.eDifficulty dif);
    public abstract bool MoveAutoCard(CardScript card);
    public abstract bool MoveAutoAs(AbstractDeck deck);
    public abstract bool CanCreateDraggingDeck(AbstractDeck deck, CardScript startingCard);
    public abstract bool IsValideMove(CardScript card, DeckGame receiver);
    public abstract bool IsValideMove(CardScript card, DeckGame receiver, DeckGame _g);
    public abstract bool DrawCards();
    protected abstract List<HintScript> testHint(AbstractDeck _d, bool testBehind, int n = 1);
    protected abstract HintScript HintDraw();
    public abstract void DisplayColorHint();
    public abstract void SetScoreDragging();
    public abstract void CheckFreeDeck();
    public abstract void loadGame();
    public abstract GameState loadOriginalState();
}
