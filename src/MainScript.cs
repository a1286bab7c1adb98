using UnityEngine;

/// <summary>
/// The Game screen's controller. It deals a game (or resumes the saved classic one), hands the
/// player's clicks and drags to the rule, saves the classic game after each change, and records a
/// daily challenge when it is won.
/// </summary>
public class MainScript : MonoBehaviour {

    public AbstractRule rule;
    public GameObject deckPrefab;
    public GameObject cardPrefab;

    DeckGame draggingDeck;
    AbstractDeck dragSource;
    GameState saved;
    bool won;

    void Start()
    {
        Globals G = Globals.Instance;
        G.cardPrefab = cardPrefab;
        if (!G.isDailyChallenge && G.cardStateDeck.Count == 104)
        {
            rule.GenerateBoard(deckPrefab, cardPrefab);
            rule.loadGame();
            InGameUIHandler.Instance.score = G.cardStateScore;
            saved = new GameState(rule);
            rule.started = true;
        }
        else
        {
            Deal();
        }
    }

    /// <summary>A new classic game at that difficulty (the Easy to Expert buttons).</summary>
    public void NewGame(int dif)
    {
        Globals.Instance.isDailyChallenge = false;
        Globals.Instance.currentDiff = (Globals.eDifficulty)dif;
        Deal();
    }

    void Deal()
    {
        foreach (DeckGame _d in rule.gameDecks) Destroy(_d.gameObject);
        foreach (DeckDraw _d in rule.drawDecks) Destroy(_d.gameObject);
        foreach (DeckAs _d in rule.asDecks) Destroy(_d.gameObject);
        rule.started = false;
        won = false;
        rule.GenerateBoard(deckPrefab, cardPrefab);
        rule.ParametricAssignation(Globals.Instance.currentDiff);
        rule.started = true;
        if (!Globals.Instance.isDailyChallenge)
        {
            saved = new GameState(rule);
            saved.SaveInitial();
            saved.Save();
        }
    }

    /// <summary>The classic game as first dealt, score 500.</summary>
    public void Restart()
    {
        if (Globals.Instance.isDailyChallenge || Globals.Instance.cardInitialDeck.Count != 104 || rule.movingAuto) return;
        InGameUIHandler.Instance.score = 500;
        won = false;
        saved = rule.loadOriginalState();
        saved.Save();
    }

    public void OnCardClick(CardScript card)
    {
        if (rule.started && card.showing && card.deck is DeckGame)
            rule.MoveAutoCard(card);
    }

    public void OnStockClick()
    {
        if (rule.started) rule.DrawCards();
    }

    public void Hint()
    {
        if (rule.started && !rule.dragging) rule.ShowHint();
    }

    /// <summary>The card and those under it leave their column for a dragging deck.</summary>
    public void BeginDrag(CardScript card)
    {
        if (!rule.started || rule.movingAuto || draggingDeck != null || !card.showing || !(card.deck is DeckGame)) return;
        if (!rule.CanCreateDraggingDeck(card.deck, card)) return;
        dragSource = card.deck;
        GameObject _go = new GameObject("Dragging");
        _go.transform.SetParent(rule.gameBoard, false);
        draggingDeck = _go.AddComponent<DeckGame>();
        draggingDeck.index = -1;
        MoveCards(dragSource, dragSource.GetIndexOfCard(card), draggingDeck);
        rule.dragging = true;
    }

    /// <summary>
    /// Dropped on another column, the dragged cards go there when the rule allows it; else the
    /// first card found going up the source column through its face-up cards that can take them
    /// along goes there with the cards under it, then the dragged ones. Else they go back.
    /// </summary>
    public void EndDrag(GameObject target)
    {
        if (draggingDeck == null) return;
        DeckGame _column = null;
        for (Transform _t = (target == null) ? null : target.transform; _t != null && _column == null; _t = _t.parent)
            _column = _t.GetComponent<DeckGame>();

        bool _moved = false;
        if (_column != null && _column != dragSource && rule.gameDecks.Contains(_column))
        {
            if (rule.IsValideMove(draggingDeck.cards[0], _column))
            {
                MoveCards(draggingDeck, 0, _column);
                _moved = true;
            }
            else
            {
                for (int i = dragSource.cards.Count - 1; i >= 0 && dragSource.cards[i].showing; i--)
                {
                    if (rule.IsValideMove(dragSource.cards[i], _column, draggingDeck))
                    {
                        MoveCards(dragSource, i, _column);
                        MoveCards(draggingDeck, 0, _column);
                        _moved = true;
                        break;
                    }
                }
            }
        }

        if (_moved)
        {
            rule.SetScoreDragging();
            dragSource.FlipLastCard(true);
            rule.CheckFreeDeck();
            SoundEventManager.I.Play(AudioCollection.I.sfx_game_move);
        }
        else
        {
            MoveCards(draggingDeck, 0, dragSource);
        }
        Destroy(draggingDeck.gameObject);
        draggingDeck = null;
        rule.dragging = false;
    }

    /// <summary>Moves the cards from place start up of one deck on top of another, in order.</summary>
    static void MoveCards(AbstractDeck from, int start, AbstractDeck to)
    {
        for (int i = start; i < from.cards.Count; i++)
            to.AddCard(from.cards[i], true);
        from.cards.RemoveRange(start, from.cards.Count - start);
    }

    void LateUpdate()
    {
        if (!rule.started || rule.dragging || rule.movingAuto) return;
        Globals G = Globals.Instance;

        if (!won && rule.gameDecks.TrueForAll(d => d.cards.Count == 0) && rule.drawDecks.TrueForAll(d => d.cards.Count == 0))
        {
            won = true;
            InGameUIHandler.Instance.DisplayText(TextManager.translate["res_won"]);
            if (G.isDailyChallenge && !G.dailyTables[G.dailyKey])
            {
                G.dailyKeys[G.dailyWon.val] = G.dailyKey;
                G.dailyTables[G.dailyKey] = true;
                G.dailyWon.val++;
            }
        }

        if (!G.isDailyChallenge)
        {
            GameState _s = new GameState(rule);
            if (!_s.SameAs(saved))
            {
                _s.Save();
                saved = _s;
            }
        }
    }
}
