/*
 * Runs a Spider-style solitaire on top of AbstractRule, using ten play columns, draw decks and
 * foundation piles, with card suits that depend on the chosen difficulty. GenerateBoard creates
 * inactive, face-down card objects and places them in the decks. RandomAssignation then activates
 * them and gives each one a suit and a value from 0 (lowest) to 12. Moves, dragging and hints all
 * depend on the free flag that CheckFreeDeck recomputes after each change. Each frame, LateUpdate
 * starts AsRoutine, which uses MoveAutoAs and AsMovingCard to send every complete 13-card run to a
 * foundation. The two IEnumerator fields and the inherited movingAuto and dragging flags keep
 * these coroutines from overlapping with each other or with player moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using GUIAnimator;

public class Spider : AbstractRule {

    /// <summary>
    /// Passed to InGameUIHandler.CreateColorUI by DisplayColorHint.
    /// </summary>
    public GameObject ColorHintPrefab;

    /// <summary>
    /// Holds the running AsRoutine. While it is non-null, LateUpdate starts no other routine and
    /// MoveAutoCard refuses to move. AsRoutine sets it back to null when it finishes.
    /// </summary>
    private IEnumerator as_routine;
    /// <summary>
    /// Holds the running AsMovingCard. MoveAutoAs starts a new one only while this is null, and
    /// AsMovingCard clears it once its 13 cards have moved.
    /// </summary>
    private IEnumerator movingCardsRoutine;

    #region AbstractMethods
    /// <summary>
    /// base.GenerateBoard runs first, and the drawDecks, gameDecks and asDecks lists used here are
    /// inherited. Each card is created inactive and stays so until RandomAssignation activates it.
    /// </summary>
    public override void GenerateBoard(GameObject deck, GameObject card)
    {
        base.GenerateBoard(deck, card);
        GameObject _go;

        // Each draw deck receives nb_start face-down cards.
        foreach(DeckDraw _d in drawDecks)
        {
            for(int i = 0; i < _d.nb_start; i++)
            {
                _go = Instantiate(card);
                CardScript _c = _go.GetComponent<CardScript>();
                _c.ms = FindObjectOfType<MainScript>();
                _c.showing = false;
                _d.AddCard(_c, false);
                _go.transform.localScale = Vector3.one;
                _c.gameObject.SetActive(false);
            }
        }

        // Copies the start counts of the first ten columns so they can be reduced before any card
        // is dealt.
        List<int> _nbCards = new List<int>();
        for(int i = 0; i < 10; i++)
            _nbCards.Add(gameDecks[i].nb_start);
        
        // Takes 13 cards per finished stack away from the columns in round-robin order. For
        // example, with stack_finished at 2 there are 26 removals: columns 0 to 5 lose three cards
        // each and columns 6 to 9 lose two.
        for(int i = 0; i < 13 * Globals.Instance.stack_finished.val; i++)
        {
            _nbCards[i % 10]--;
        }

        // Sorting largest first gives the fuller columns to the lowest deck indexes. _nbCards
        // always holds ten counts, so gameDecks must hold exactly ten columns.
        _nbCards.Sort((a, b) => b.CompareTo(a));

        for(int i = 0; i < gameDecks.Count; i++)
        {
            DeckGame _d = gameDecks[i];
            for(int j = 0; j < _nbCards[i]; j++)
            {            
                _go = Instantiate(card);
                CardScript _c = _go.GetComponent<CardScript>();
                _c.ms = FindObjectOfType<MainScript>();
                _c.showing = false;
                _d.AddCard(_c, false);
                _go.transform.localScale = Vector3.one;
                _c.gameObject.SetActive(false);
            }
        }

        // Fills one foundation pile with 13 face-up cards for each finished stack, passing j + 13
        // * pile as the position. AsMovingCard and loadGame use the same position formula. Because
        // RandomAssignation reads these cards back as asDecks[i].cards[j], the order in which they
        // are added here matters.
        if(Globals.Instance.stack_finished.val > 0 && !Globals.Instance.isDailyChallenge)
        {
            for(int i = 0; i < Globals.Instance.stack_finished.val; i++)
            {
                for(int j = 0; j < 13; j++)
                {
                    _go = Instantiate(card);
                    CardScript _c = _go.GetComponent<CardScript>();
                    _c.ms = FindObjectOfType<MainScript>();
                    _c.showing = true;
                    asDecks[i].AddCard(_c, j+13*i, false);
                    _go.transform.localScale = Vector3.one;
                    _c.gameObject.SetActive(false);
                }
            }

            // With more than one finished stack, DrawCardsInit deals one draw deck onto the
            // columns right away. Otherwise each column's last card is turned face up and marked
            // free.
            if(Globals.Instance.stack_finished.val > 1)
            {
                DrawCardsInit();
            }
            else
            {
                for(int i = 0; i < gameDecks.Count; i++)
                {
                    gameDecks[i].FlipLastCard(true);
                    gameDecks[i].GetLastCard().free = true;
                }
            }
        }
        else
        {
            // When no stacks are pre-finished, or in a daily challenge, only the last card of each
            // column is turned up and freed.
            for(int i = 0; i < gameDecks.Count; i++)
            {
                gameDecks[i].FlipLastCard(false);
                gameDecks[i].GetLastCard().free = true;
            }
        }
    }

    /// <summary>
    /// Gathers every card in the columns and draw decks, activates it, and then picks the cards one
    /// at a time in random order. The i-th card picked gets the value i % 13, and its suit comes
    /// from its block of 13, i / 13. Each block of 13 picks therefore forms one full suit run from
    /// 0 to 12, which makes the runs completable.
    /// </summary>
    public override void RandomAssignation()
    {
        List<CardScript> _pool = new List<CardScript>();
        foreach(DeckGame _d in gameDecks)
        {
            foreach(CardScript _c in _d.cards)
            {
                _c.gameObject.SetActive(true);
                _pool.Add(_c);
            }
        }

        foreach(DeckDraw _d in drawDecks)
        {
            foreach(CardScript _c in _d.cards)
            {
                _c.gameObject.SetActive(true);
                _pool.Add(_c);
            }
        }

        int _nbCard = _pool.Count;

        for(int i = 0; i < _nbCard; i++)
        {
            // Unity's int Random.Range excludes its upper bound. Because the chosen card is
            // removed from the pool below, each card is picked exactly once.
            int _index = Random.Range(0, _pool.Count);
            
            CardScript _c = _pool[_index];

            switch(Globals.Instance.currentDiff)
            {
                case Globals.eDifficulty.Easy:
                    _c.cardColor = CardScript.eColor.Spade;
                    break;

                // Medium alternates the blocks, so picks 0 to 12 are spades, 13 to 25 hearts, 26
                // to 38 spades again, and so on.
                case Globals.eDifficulty.Medium:
                    if(i/13%2 == 0)
                        _c.cardColor = CardScript.eColor.Spade;
                    else if(i/13%2 == 1)
                        _c.cardColor = CardScript.eColor.Heart;
                    break;

                // Hard cycles the blocks through spade, heart and club.
                case Globals.eDifficulty.Hard:
                    if(i/13%3 == 0)
                        _c.cardColor = CardScript.eColor.Spade;
                    else if(i/13%3 == 1)
                        _c.cardColor = CardScript.eColor.Heart;
                    else
                        _c.cardColor = CardScript.eColor.Club;
                    break;

                case Globals.eDifficulty.Expert:
                    // Expert casts the block number modulo 4 straight to eColor, so it uses the
                    // first four enum members in their declared order.
                    _c.cardColor = (CardScript.eColor)(i/13%4);
                    break;

                default:
                    break;
            }
            
            _c.cardValue = i % 13;

            // The name also records the card's position inside its deck at the moment it is
            // assigned.
            _c.name = _c.cardValue + " of " + _c.cardColor + " " + _c.deck.GetIndexOfCard(_c);
            _c.index = i;
            _c.free = true;        

            _pool.RemoveAt(_index);
        }

        // Foundation cards are numbered after the dealt cards, so index stays unique over all
        // cards. As in GenerateBoard, a daily challenge has none.
        int _startAs = _nbCard;
        // The suit of a foundation card depends only on its pile number i. Medium alternates spade
        // and heart by pile, while Hard and Expert use spade for pile 0, heart for pile 1 and club
        // for every later pile.
        if(Globals.Instance.stack_finished.val > 0 && !Globals.Instance.isDailyChallenge)
        {
            for(int i = 0; i < Globals.Instance.stack_finished.val; i++)
            {
                for(int j = 0; j < 13; j++)
                {
                    CardScript _c = asDecks[i].cards[j];
                    _c.cardValue = j%13;
                    
                    switch(Globals.Instance.currentDiff)
                    {
                        case Globals.eDifficulty.Easy:
                            _c.cardColor = CardScript.eColor.Spade;
                            break;

                        case Globals.eDifficulty.Medium:
                            _c.cardColor = (i%2 == 0) ? CardScript.eColor.Spade : CardScript.eColor.Heart;
                            break;

                        case Globals.eDifficulty.Hard:
                        case Globals.eDifficulty.Expert:
                            if(i == 0)
                                _c.cardColor = CardScript.eColor.Spade;
                            else if(i == 1)
                                _c.cardColor = CardScript.eColor.Heart;
                            else
                                _c.cardColor = CardScript.eColor.Club;
                            break;
                        default:
                            break;
                    }

                    _c.name = _c.cardValue + " of " + _c.cardColor;
                    _c.index = _startAs;
                    _c.free = true;
                    _startAs++;
                }
            }
        }
        

        // Each new deal starts the score at 500. Moves then take points away and completed runs
        // add 100.
        InGameUIHandler.Instance.score = 500;
    }
    
    public override void ParametricAssignation(Globals.eDifficulty dif)
    {
        RandomAssignation();
    }

    /// <summary>
    /// Refuses while a foundation animation or AsRoutine is running, or when the card is on a
    /// foundation. A single last card and a run starting higher up take separate branches. Both
    /// branches collect the valid target columns and move to the one that sorts first.
    /// </summary>
    public override bool MoveAutoCard(CardScript card)
    {
        if(movingAuto || as_routine != null) return false;
        if(card.deck.GetType().Equals(typeof(DeckAs))) return false;

        List<AbstractDeck> _priority = new List<AbstractDeck>();

        if(card.isLastCardFromDeck())
        {
            foreach(DeckGame _d in gameDecks)
            {
                if(IsValideMove(card, _d))
                    _priority.Add(_d);
            }
            
            if(_priority.Count > 0)
            {
                //Sort by same color
                _priority.Sort((a, b) => {

                    if(a.cards.Count == 0) return 1;
                    if(b.cards.Count == 0) return -1;

                    bool _aCorrect = (a.GetLastCard().cardColor == card.cardColor);
                    bool _bCorrect = (b.GetLastCard().cardColor == card.cardColor);

                    if(_aCorrect && !_bCorrect) return -1;
                    else if(_bCorrect && !_aCorrect) return 1;
                    else if(_aCorrect && _bCorrect)
                    {
                        if(CountDeck(a) > CountDeck(b)) return -1;
                        else if(CountDeck(b) > CountDeck(a)) return 1;

                    }

                    return a.index.CompareTo(b.index);
                });

                InGameUIHandler.Instance.score--;
                AbstractDeck _d = card.deck;
                // The card leaves its deck before being added to the target. The recalculated free
                // flags are then in place before the source column's newly exposed card is
                // flipped.
                card.RemoveFromDeck();
                _priority[0].AddCard(card, true);
                _priority[0].RecalculatePos();
                CheckFreeDeck();
                _d.FlipLastCard(true);
                SoundEventManager.I.Play(AudioCollection.I.sfx_game_move);
                return true;
            }
        }
        else
        {
            AbstractDeck _d = card.deck;

            // Checks the cards below the chosen card. Each must share its suit and be lower than
            // it, but by no more than its distance from it. For a 9 at index 4, the card at index
            // 5 must be an 8, and the card at index 6 must be a 7 or an 8.
            for(int i = _d.GetIndexOfCard(card) + 1; i < _d.cards.Count; i++)
            {
                int _index = _d.GetIndexOfCard(card);
                if(_d.cards[i].cardColor != card.cardColor)
                    return false;

                if(_d.cards[i].cardValue >= card.cardValue || _d.cards[i].cardValue < card.cardValue - (i - _index))
                    return false;

            }

            foreach(DeckGame _g in gameDecks)
            {
                if(IsValideMove(card, _g))
                    _priority.Add(_g);
            }
            
            if(_priority.Count > 0)
            {
                //Sort by same color
                _priority.Sort((a, b) => {

                    if(a.cards.Count == 0) return 1;
                    if(b.cards.Count == 0) return -1;

                    bool _aCorrect = (a.GetLastCard().cardColor == card.cardColor);
                    bool _bCorrect = (b.GetLastCard().cardColor == card.cardColor);

                    if(_aCorrect && !_bCorrect) return -1;
                    else if(_bCorrect && !_aCorrect) return 1;
                    else if(_aCorrect && _bCorrect)
                    {
                        if(CountDeck(a) > CountDeck(b)) return -1;
                        else if(CountDeck(b) > CountDeck(a)) return 1;

                    }

                    return a.index.CompareTo(b.index);
                });

                InGameUIHandler.Instance.score--;

                _d = card.deck;

                // The run is appended to the target while the source list still holds it. _nb is
                // then taken from that same source list, and the run is trimmed from its end. For
                // example, with 10 cards and the chosen card at index 7, three cards move. The
                // loop reads the source list during AddCard, so it relies on that list keeping its
                // length.
                for(int i = _d.GetIndexOfCard(card); i < _d.cards.Count; i++)
                {
                    _priority[0].AddCard(_d.cards[i], true);
                }

                int _nb = _d.cards.Count - _d.GetIndexOfCard(card);
                for(int i = 0; i < _nb; i++)
                {
                    _d.RemoveCard(_d.GetLastCard());
                }

                _priority[0].RecalculatePos();
                CheckFreeDeck();
                _d.FlipLastCard(true);
                SoundEventManager.I.Play(AudioCollection.I.sfx_game_move);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Accepts a column only if its last 13 cards are all face up and all share the last card's
    /// suit, with values 0, 1, ... 12 counted upward from the end. The run goes to the first empty
    /// foundation, or to asDecks[0] when no foundation is empty.
    /// </summary>
    public override bool MoveAutoAs(AbstractDeck deck)
    {
        if(deck.cards.Count < 13 || deck.GetLastCard().cardValue != 0)
            return false;
        
        CardScript.eColor _c = deck.GetLastCard().cardColor;

        for(int i = 0; i < 13; i++)
        {
            if(!deck.cards[deck.cards.Count - (i + 1)].showing)
                return false;
            if(deck.cards[deck.cards.Count - (i + 1)].cardColor != _c)
                return false;
            if(deck.cards[deck.cards.Count - (i + 1)].cardValue != i)
                return false;
        }
        
        DeckAs _a = asDecks[0];

        foreach(DeckAs _as in asDecks)
        {
            if(_as.cards.Count == 0)
            {
                _a = _as;
                break;
            }
        }

        // It returns true even when an animation is already running and nothing new starts.
        // AsRoutine therefore keeps polling the same column every 0.15 s until the run has left it
        // and the check above fails.
        if(movingCardsRoutine == null)
        {
            movingCardsRoutine = AsMovingCard(deck, _a);
            StartCoroutine(movingCardsRoutine);
        }

        return true;
    }

    /// <summary>
    /// Sets movingAuto for the whole animation, so DrawCards and MoveAutoCard refuse while it runs.
    /// Cards go from the column's end one at a time, value 0 first. Value v therefore takes
    /// position v + 13 * pile, which matches GenerateBoard's foundation layout.
    /// </summary>
    IEnumerator AsMovingCard(AbstractDeck d, DeckAs a)
    {
        movingAuto = true;

        yield return new WaitForSeconds(0.25f);
        for(int i = 0; i < 13; i++)
        {
            CardScript _c = d.GetLastCard();
            // Stops early if the column runs out before 13 cards have moved.
            if(_c == null) break;
            _c.RemoveFromDeck();
            a.AddCard(_c, i+13*asDecks.IndexOf(a), true);
            SoundEventManager.I.Play(AudioCollection.I.sfx_game_toAs);
            yield return new WaitForSeconds(0.15f);
        }
        
        // The routine field is cleared before the exposed card is flipped and the free flags are
        // recomputed. The completed run then adds 100 to the score.
        movingCardsRoutine = null;
        d.FlipLastCard(true);
        CheckFreeDeck();
        InGameUIHandler.Instance.score += 100;
        movingAuto = false;

    }

    /// <summary>
    /// Visits each column in list order and keeps moving runs from it while MoveAutoAs succeeds,
    /// pausing 0.15 s between attempts. Clearing as_routine at the end lets LateUpdate start a
    /// fresh pass on a later frame.
    /// </summary>
    IEnumerator AsRoutine(List<DeckGame> decks)
    {
        foreach(AbstractDeck _d in decks)
        {
            while(MoveAutoAs(_d))
            {
                yield return new WaitForSeconds(0.15f);
            }
        }

        as_routine = null;
    }

    /// <summary>
    /// A drag may start only from a free card outside a foundation, and the cards below it must
    /// pass the same suit and value-range check as in MoveAutoCard.
    /// </summary>
    public override bool CanCreateDraggingDeck(AbstractDeck deck, CardScript startingCard)
    {
        if(deck.GetType().Equals(typeof(DeckAs)))
            return false;

        if(!startingCard.free) return false;
        for(int i = deck.GetIndexOfCard(startingCard) + 1; i < deck.cards.Count; i++)
        {
            int _index = deck.GetIndexOfCard(startingCard);
            if(deck.cards[i].cardColor != startingCard.cardColor)
                return false;

            if(deck.cards[i].cardValue >= startingCard.cardValue || deck.cards[i].cardValue < startingCard.cardValue - (i - _index))
                return false;

        }
        
        return true;
    }

    /// <summary>
    /// Suit does not matter for the target. Any empty column accepts the card, and so does a column
    /// whose last card is exactly one higher, as when a 5 of any suit goes onto a 6. A card taken
    /// from the middle of a column must first head a valid run of the cards below it.
    /// </summary>
    public override bool IsValideMove(CardScript card, DeckGame receiver)
    {
        if(card.deck.Equals(receiver)) return false;
        
        if(card.deck.GetLastCard() == card)
        {
            if(receiver.cards.Count == 0)
            {
                return true;
            }
            else if(receiver.GetLastCard().cardValue == card.cardValue + 1)
            {
                return true;
            }
        }
        else
        {
            AbstractDeck _d = card.deck;

            for(int i = _d.GetIndexOfCard(card) + 1; i < _d.cards.Count; i++)
            {
                int _index = _d.GetIndexOfCard(card);
                if(_d.cards[i].cardColor != card.cardColor)
                    return false;

                if(_d.cards[i].cardValue >= card.cardValue || _d.cards[i].cardValue < card.cardValue - (i - _index))
                    return false;

            }

            if(receiver.cards.Count == 0)
            {
                return true;
            }
            else if(receiver.GetLastCard().cardValue == card.cardValue + 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// _g is compared through its first card. That card must share the moving card's suit and be
    /// below its value, but by no more than the number of cards from the moving card to the end of
    /// its column. Every card below the moving card must also be free, on top of the usual run
    /// check.
    /// </summary>
    public override bool IsValideMove(CardScript card, DeckGame receiver, DeckGame _g)
    {
        if(card.deck.Equals(receiver)) return false;

        if(!card.free) return false;

        if(_g.cards[0].cardColor != card.cardColor)
            return false;

        if (_g.cards[0].cardValue >= card.cardValue || _g.cards[0].cardValue < card.cardValue - (card.deck.cards.Count - card.deck.GetIndexOfCard(card)))
            return false;

        AbstractDeck _d = card.deck;

        for(int i = _d.GetIndexOfCard(card) + 1; i < _d.cards.Count; i++)
        {
            int _index = _d.GetIndexOfCard(card);
            if(_d.cards[i].cardColor != card.cardColor || !_d.cards[i].free)
                return false;

            if(_d.cards[i].cardValue >= card.cardValue || _d.cards[i].cardValue < card.cardValue - (i - _index))
                return false;

        }

        if(receiver.cards.Count == 0)
            return true;
        
        if(receiver.GetLastCard().cardValue == card.cardValue + 1)
            return true;

        return false;
    }

    /// <summary>
    /// Refuses while an animation is running or while the first draw deck is empty.
    /// </summary>
    public override bool DrawCards()
    {
        if(movingAuto) return false;
        if(drawDecks[0].cards.Count == 0) return false;

        int _totalCardOnBoard = 0;
        int _nbEmptyDeck = 0;
        for(int j = 0; j < 10; j++)
        {
            if(gameDecks[j].cards.Count <= 0)
                _nbEmptyDeck++;
            _totalCardOnBoard += gameDecks[j].cards.Count;
        }

        // An empty column blocks drawing unless fewer cards are on the board than there are
        // columns. For example, 9 cards with one empty column may still draw, but 10 or more may
        // not.
        if(_totalCardOnBoard >= gameDecks.Count && _nbEmptyDeck > 0)
        {
            InGameUIHandler.Instance.DisplayText(TextManager.translate["res_cantdraw"]);
            return false;
        }

        // The search starts one before the last entry, so the last draw deck in the list is never
        // dealt here. drawDecks[0] was found non-empty above, so the search stops at index 0 at
        // the latest.
        int _indexDeckDraw = drawDecks.Count - 2;
        while(_indexDeckDraw >= 0)
        {
            if(drawDecks[_indexDeckDraw].cards.Count == 0)
            {
                _indexDeckDraw--;
            }
            else
            {
                break;
            }
        }

        DeckDraw deck = drawDecks[_indexDeckDraw];
        CardScript _c;
        
        int i = 0;
        // Deals one card to each column in column order, taking them from the end of the draw
        // deck. A draw deck may therefore hold at most as many cards as there are columns.
        while(deck.cards.Count > 0)
        {
            _c = deck.GetLastCard();
            _c.RemoveFromDeck();
            gameDecks[i].AddCard(_c, true);
            _c.showing = true;

            i++;
        }    

        CheckFreeDeck();

        SoundEventManager.I.Play(AudioCollection.I.sfx_game_flip);

        // The next lower draw deck becomes interactive only when the deck just dealt has an index
        // above 1.
        if(_indexDeckDraw > 1)
        {
            drawDecks[_indexDeckDraw - 1].interact = true;
        }

        return false;
    }

    /// <summary>
    /// Dealing step used by GenerateBoard when more than one stack is pre-finished. Unlike
    /// DrawCards it has no guards, adds cards with the flag false, does not call CheckFreeDeck, and
    /// enables the lower draw deck whenever more than one card was dealt.
    /// </summary>
    private void DrawCardsInit()
    {        
        int _indexDeckDraw = drawDecks.Count - 2;
        while(_indexDeckDraw >= 0)
        {
            if(drawDecks[_indexDeckDraw].cards.Count == 0)
            {
                _indexDeckDraw--;
            }
            else
            {
                break;
            }
        }

        DeckDraw deck = drawDecks[_indexDeckDraw];
        CardScript _c;
        
        int i = 0;
        while(deck.cards.Count > 0)
        {
            _c = deck.GetLastCard();
            _c.RemoveFromDeck();
            gameDecks[i].AddCard(_c, false);
            _c.showing = true;

            i++;
        }    

        SoundEventManager.I.Play(AudioCollection.I.sfx_game_flip);

        if(i > 1)
        {
            drawDecks[_indexDeckDraw - 1].interact = true;
        }
    }

    /// <summary>
    /// Builds ghost hint decks, each a new DeckGame holding copies of real cards made with Set and
    /// a HintScript saying where they go. The first hint moves _d's last card to its best target,
    /// ranked as in MoveAutoCard. With testBehind, one more hint per column may move a longer run.
    /// Duplicate-like hints are then removed, and when n is 1 only the first hint is kept.
    /// </summary>
    protected override List<HintScript> testHint(AbstractDeck _d, bool testBehind, int n = 1)
    {
        List<HintScript> retVal = new List<HintScript>();
        CardScript _cs = _d.GetLastCard();

        //Sort deck for test
        List<AbstractDeck> _priority = new List<AbstractDeck>();

        foreach(DeckGame _g in gameDecks)
        {
            if(IsValideMove(_cs, _g))
                _priority.Add(_g);
        }
        
        if(_priority.Count > 0)
        {
            //Sort by same color
            _priority.Sort((a, b) => {

                if(a.cards.Count == 0) return 1;
                if(b.cards.Count == 0) return -1;

                bool _aCorrect = (a.GetLastCard().cardColor == _cs.cardColor);
                bool _bCorrect = (b.GetLastCard().cardColor == _cs.cardColor);

                if(_aCorrect && !_bCorrect) return -1;
                else if(_bCorrect && !_aCorrect) return 1;
                else if(_aCorrect && _bCorrect)
                {
                    if(CountDeck(a) > CountDeck(b)) return -1;
                    else if(CountDeck(b) > CountDeck(a)) return 1;

                }

                return a.index.CompareTo(b.index);
            });

            //Create Hint deck
            GameObject _hintDeck = new GameObject();
            _hintDeck.name = "Hint deck";
            _hintDeck.transform.SetParent(gameBoard);
            _hintDeck.transform.localScale = Vector3.one;
            // The ghost deck sits exactly where the real card is drawn in its column, so the hint
            // animation starts from the card's spot.
            _hintDeck.transform.position = _cs.deck.transform.TransformPoint(_cs.deck.CalculPosition(_cs.deck.GetIndexOfCard(_cs), _cs.deck.current_y));
            DeckGame _h = _hintDeck.AddComponent<DeckGame>();
            _h.InitCards();

            GameObject c = Instantiate(Globals.Instance.cardPrefab);
            CardScript _c = c.GetComponent<CardScript>();
            _h.AddCard(_c, false);
            c.transform.localScale = Vector3.one;

            _h.current_y = _d.current_y;
            _h.RecalculatePos(false);
            _c.Set(_cs);
            c.name = _c.cardValue + " of " + _c.cardColor;

            HintScript _s = _hintDeck.AddComponent<HintScript>();

            _s.SetMovingHint(_d, _priority[0], _h, false);
            retVal.Add(_s);
        }

        // For each possible target column, the face-up free cards of _d are copied from the end
        // upward until one of them can move to that column. A hint is kept only when more than one
        // card was copied, meaning a run rather than the last card alone. When no card can move,
        // the copies are destroyed.
        if(testBehind)
        {
            foreach(DeckGame _d2 in gameDecks)
            {
                bool _found = false;
                // Ghost depths start one above _d's last card so the ghosts draw on top of the
                // real column.
                int z = _d.cards[_d.cards.Count - 1].depth + 1;

                List<CardScript> _storeCard = new List<CardScript>();
                Vector3 _position = Vector3.zero;

                for(int i = _d.cards.Count-1; i >= 0; i--)
                {
                    CardScript _cs2 = _d.cards[i];
                    
                    if(!_cs2.showing) continue;
                    if(!_cs2.free) continue;


                    GameObject c = Instantiate(Globals.Instance.cardPrefab);
                    CardScript _c = c.GetComponent<CardScript>();

                    _storeCard.Add(_c);

                    c.name = _c.cardValue + " of " + _c.cardColor;
                    c.transform.localScale = Vector3.one;
                    _c.Set(_cs2);
                    

                    if(IsValideMove(_cs2, _d2))
                    {
                        _position = _cs2.deck.transform.TransformPoint(_cs2.deck.CalculPosition(_cs2.deck.GetIndexOfCard(_cs2), _cs2.deck.current_y));
                        _found = true;
                        break;
                    }
                }

                if(_storeCard.Count > 1 && _found)
                {
                    //Create Hint deck
                    GameObject _hintDeck = new GameObject();
                    _hintDeck.name = "Hint deck";
                    _hintDeck.transform.SetParent(gameBoard);
                    _hintDeck.transform.localScale = Vector3.one;
                    _hintDeck.transform.position = _position;
                    DeckGame _h = _hintDeck.AddComponent<DeckGame>();
                    _h.InitCards();

                    // _storeCard was filled from the column's end upward, so it is added in
                    // reverse to keep the column's order.
                    for(int i = _storeCard.Count - 1; i >= 0; i--)
                    {
                        _h.AddCard(_storeCard[i], false);
                        _storeCard[i].transform.localScale = Vector3.one;
                    }

                    _h.current_y = _d.current_y;
                    _h.RecalculatePos(false);

                    for(int i = 0; i < _h.cards.Count; i++)
                    {
                        _h.cards[i].depth = z + i;
                    }

                    HintScript _s = _hintDeck.AddComponent<HintScript>();
                    
                    _s.SetMovingHint(_d, _d2, _h, false);
                    retVal.Add(_s);
                }
                else
                {
                    foreach(CardScript _cs3 in _storeCard)
                    {
                        Destroy(_cs3.gameObject);
                    }
                }
            }

        }

        List<HintScript> _same = new List<HintScript>();
        //Checker with same hint result

        foreach(HintScript _hs in retVal)
        {   
            // Takes the source card that sits just above the cards the hint moves, clamped into
            // range. For example, with 6 cards in startDeck and 2 in the ghost deck it picks index
            // 3. If that card is face up and equals the target's last value, the move only swaps
            // one equal spot for another, as with moving a 6 from under a 7 of spades onto another
            // 7 of spades.
            CardScript _start = _hs.startDeck.cards[Mathf.FloorToInt(Mathf.Clamp(_hs.startDeck.cards.Count - _hs.hintDeck.cards.Count - 1, 0, _hs.startDeck.cards.Count-1))];

            if(_hs.endDeck.GetLastCard() != null)
            {
                if(_start.cardValue == _hs.endDeck.GetLastCard().cardValue && _start.showing)
                {
                    if(_start.cardColor == _hs.endDeck.GetLastCard().cardColor || _hs.hintDeck.cards[0].cardColor == _start.cardColor)
                    {
                        _same.Add(_hs);
                    }
                }
            }
        }

        foreach(HintScript _hs in _same)
        {
            DestroyImmediate(_hs.hintDeck.gameObject);
            retVal.Remove(_hs);
        }


        //Return first hint; the other ghosts go
        if(n == 1)
        {
            // Walks down to index 1, so only retVal[0] survives. That is the last-card hint
            // whenever one was built.
            for(int i = retVal.Count - 1; i > 0; i--)
            {
                DestroyImmediate(retVal[i].hintDeck.gameObject);
                retVal.RemoveAt(i);
            }
        }

        return retVal;
    }

    /// <summary>
    /// Returns null when the first draw deck is empty. Otherwise it builds a one-card ghost at the
    /// highest non-empty draw deck, this time including the last list entry. The ghost copies
    /// drawDecks[0]'s last card and is aimed at drawDecks[5] with the flag true.
    /// </summary>
    protected override HintScript HintDraw()
    {
        if(drawDecks[0].cards.Count == 0) return null;

        int _indexDeckDraw = drawDecks.Count - 1;
        while(_indexDeckDraw >= 0)
        {
            if(drawDecks[_indexDeckDraw].cards.Count == 0)
            {
                _indexDeckDraw--;
            }
            else
            {
                break;
            }
        }
        

        CardScript _cs = drawDecks[0].GetLastCard();

        //Create Hint deck
        GameObject _hintDeck = new GameObject();
        _hintDeck.name = "Hint deck";
        _hintDeck.transform.SetParent(gameBoard);
        _hintDeck.transform.position = drawDecks[_indexDeckDraw].transform.position;
        _hintDeck.transform.localScale = Vector3.one;
        DeckGame _h = _hintDeck.AddComponent<DeckGame>();
        _h.InitCards();

        GameObject c = Instantiate(Globals.Instance.cardPrefab);
        CardScript _c = c.GetComponent<CardScript>();

        if(_cs == null)
        {
            _c.showing = false;
        }
        else
        {
            _c.Set(_cs);
        }
        
        c.name = _c.cardValue + " of " + _c.cardColor;
        _h.AddCard(_c, false);
        c.transform.localScale = Vector3.one;

        HintScript _s = _hintDeck.AddComponent<HintScript>();

        _s.SetMovingHint(drawDecks[_indexDeckDraw], drawDecks[5], _h, true);

        return _s;

    }

    /// <summary>
    /// Rebuilds the colour-priority panel between the corners (0.2, 0.25) and (0.8, 0.75). It then
    /// hides the rows and cells of the layout_priorities object that the difficulty does not use:
    /// Easy hides rows 0 to 3 entirely, Medium hides cells 4 and 5 of rows 0 and 1 plus rows 2 and
    /// 3, and Hard hides cell 5 of rows 0 to 2 plus row 3. Every other difficulty leaves all of
    /// them shown. GameObject.Find only sees active objects and returns null otherwise, so the
    /// layout must exist and be active once CreateColorUI returns.
    /// </summary>
    public override void DisplayColorHint()
    {
        InGameUIHandler.Instance.DestroyColorUI();
        InGameUIHandler.Instance.CreateColorUI(ColorHintPrefab, new Vector2(0.2f, 0.25f), new Vector2(0.8f, 0.75f));

        GameObject _go = GameObject.Find("layout_priorities");
        Transform _t;
        switch(Globals.Instance.currentDiff)
        {
            case Globals.eDifficulty.Easy:
                _t = _go.transform.GetChild(0);
                _t.gameObject.SetActive(false);
                _t = _go.transform.GetChild(1);
                _t.gameObject.SetActive(false);
                _t = _go.transform.GetChild(2);
                _t.gameObject.SetActive(false);
                _t = _go.transform.GetChild(3);
                _t.gameObject.SetActive(false);
                break;

            case Globals.eDifficulty.Medium:
                _t = _go.transform.GetChild(0);
                _t.GetChild(4).gameObject.SetActive(false);
                _t.GetChild(5).gameObject.SetActive(false);
                _t = _go.transform.GetChild(1);
                _t.GetChild(4).gameObject.SetActive(false);
                _t.GetChild(5).gameObject.SetActive(false);
                _t = _go.transform.GetChild(2);
                _t.gameObject.SetActive(false);
                _t = _go.transform.GetChild(3);
                _t.gameObject.SetActive(false);
                break;

            case Globals.eDifficulty.Hard:
                _t = _go.transform.GetChild(0);
                _t.GetChild(5).gameObject.SetActive(false);
                _t = _go.transform.GetChild(1);
                _t.GetChild(5).gameObject.SetActive(false);
                _t = _go.transform.GetChild(2);
                _t.GetChild(5).gameObject.SetActive(false);
                _t = _go.transform.GetChild(3);
                _t.gameObject.SetActive(false);
                break;

            default:
                break;
        }



    }

    /// <summary>
    /// Starts a foundation pass on every frame after the game has started while nothing is
    /// animating, nothing is being dragged and no pass is running.
    /// </summary>
    void LateUpdate()
    {
        if(!started) return;
        if(movingAuto) return;
        if(dragging) return;
        if(as_routine != null) return;

        as_routine = AsRoutine(gameDecks);
        StartCoroutine(as_routine);
    }


    public override void SetScoreDragging() {InGameUIHandler.Instance.score--;}

    /// <summary>
    /// For each non-empty column, the last card is free, and the cards above it are checked from
    /// the end upward. A face-up card is free only when the card below it is free, it has the last
    /// card's suit, and its value equals last value + distance. For example, above a last card of 7
    /// the next card must be 8, then 9. Face-down cards are marked free and skipped.
    /// </summary>
    public override void CheckFreeDeck()
    {
        foreach(DeckGame _g in gameDecks)
        {
            if(_g.cards.Count <= 0) continue;
            CardScript _c = _g.GetLastCard();
            _c.free = true;
            for(int i = _g.cards.Count - 2; i >= 0; i--)
            {
                if(!_g.cards[i].showing)
                {
                    _g.cards[i].free = true;
                    continue;
                }
                if(!_g.cards[i + 1].free)
                {
                    _g.cards[i].free = false;
                    continue;
                }
                if(_g.cards[i].cardColor != _c.cardColor)
                {
                    _g.cards[i].free = false;
                    continue;
                }
                if(_g.cards[i].cardValue <= _c.cardValue || _g.cards[i].cardValue != _c.cardValue + (_g.cards.Count - i) - 1)
                {
                    _g.cards[i].free = false;
                    continue;
                }

                _g.cards[i].free = true;
                
            }
        }

    }

    /// <summary>
    /// Counts the unbroken tail of face-up free cards from the end of the column. Both sort
    /// comparators use this count as their tie-break.
    /// </summary>
    int CountDeck(AbstractDeck d)
    {
        int retVal = 0;
        for(int i = d.cards.Count - 1; i >= 0; i--)
        {
            if(!d.cards[i].showing) return retVal;
            if(!d.cards[i].free) return retVal;

            retVal++;
        }

        return retVal;
    }

    #endregion


    #region SaveMethods
    /// <summary>
    /// Collects every card in the order columns, draw decks, foundations, then empties all deck
    /// lists. The saved state under key i is applied to the i-th collected card, whichever card
    /// that is, so exactly 104 cards must be present. Resetting index to i lets the sort below look
    /// up each card's saved position.
    /// </summary>
    public override void loadGame()
    {
        List<CardScript> _c = new List<CardScript>();

        foreach(DeckGame _d in gameDecks)
        {
            foreach(CardScript _card in _d.cards)
            {
                _c.Add(_card);
            }
        }

        foreach(DeckDraw _d in drawDecks)
        {
            foreach(CardScript _card in _d.cards)
            {
                _c.Add(_card);
            }
        }

        foreach(DeckAs _d in asDecks)
        {
            foreach(CardScript _card in _d.cards)
            {
                _c.Add(_card);
            }
        }

        foreach(DeckDraw _d in drawDecks)
        {
            _d.cards.Clear();
        }

        foreach(DeckGame _d in gameDecks)
        {
            _d.cards.Clear();
        }

        foreach(DeckAs _d in asDecks)
        {
            _d.cards.Clear();
        }
        
        Dictionary<int, List<CardScript>> _fromJSON = new Dictionary<int, List<CardScript>>();

        for(int i = 0; i < 104; i++)
        {
            if(_fromJSON.ContainsKey(Globals.Instance.cardStateDeck[i.ToString()]))
            {
                _fromJSON[Globals.Instance.cardStateDeck[i.ToString()]].Add(_c[i]);
            }
            else
            {
                List<CardScript> _temp = new List<CardScript>();
                _temp.Add(_c[i]);
                _fromJSON.Add(Globals.Instance.cardStateDeck[i.ToString()], _temp);
            }

            _c[i].deck = GetDeckWithIndex(Globals.Instance.cardStateDeck[i.ToString()]);
            _c[i].cardColor = (CardScript.eColor)Globals.Instance.cardStateColor[i.ToString()];
            _c[i].cardValue = Globals.Instance.cardStateValue[i.ToString()];
            _c[i].showing = Globals.Instance.cardStateShowing[i.ToString()];
            _c[i].index = i;
            _c[i].name = _c[i].cardValue + " of " + _c[i].cardColor + " " + Globals.Instance.cardStateIndexInDeck[i.ToString()];

        }

        // Within each saved deck, the cards are re-added in the order of their saved positions.
        // Foundation cards also get depth position + 13 * pile, matching AsMovingCard.
        foreach(KeyValuePair<int, List<CardScript>> pair in _fromJSON)
        {
            pair.Value.Sort((x, y) => Globals.Instance.cardStateIndexInDeck[x.index.ToString()].CompareTo(Globals.Instance.cardStateIndexInDeck[y.index.ToString()]));

            foreach(CardScript _card in pair.Value)
            {
                _card.deck.AddCard(_card, false);
                if(_card.deck.GetType().Equals(typeof(DeckAs)))
                {
                    _card.depth = _card.deck.GetIndexOfCard(_card) + (13 * asDecks.IndexOf((DeckAs)_card.deck));
                }
            }
        }

        CheckFreeDeck();
    }

    /// <summary>
    /// Rebuilds the deal from the initial-state tables by the same steps as loadGame, then returns
    /// a new GameState built from this rule.
    /// </summary>
    public override GameState loadOriginalState()
    {

        List<CardScript> _c = new List<CardScript>();

        foreach(DeckGame _d in gameDecks)
        {
            foreach(CardScript _card in _d.cards)
            {
                _c.Add(_card);
            }
        }

        foreach(DeckDraw _d in drawDecks)
        {
            foreach(CardScript _card in _d.cards)
            {
                _c.Add(_card);
            }
        }

        foreach(DeckAs _d in asDecks)
        {
            foreach(CardScript _card in _d.cards)
            {
                _c.Add(_card);
            }
        }

        foreach(DeckDraw _d in drawDecks)
        {
            _d.cards.Clear();
        }

        foreach(DeckGame _d in gameDecks)
        {
            _d.cards.Clear();
        }

        foreach(DeckAs _d in asDecks)
        {
            _d.cards.Clear();
        }
        
        Dictionary<int, List<CardScript>> _fromJSON = new Dictionary<int, List<CardScript>>();

        for(int i = 0; i < 104; i++)
        {
            if(_fromJSON.ContainsKey(Globals.Instance.cardInitialDeck[i.ToString()]))
            {
                _fromJSON[Globals.Instance.cardInitialDeck[i.ToString()]].Add(_c[i]);
            }
            else
            {
                List<CardScript> _temp = new List<CardScript>();
                _temp.Add(_c[i]);
                _fromJSON.Add(Globals.Instance.cardInitialDeck[i.ToString()], _temp);
            }

            _c[i].deck = GetDeckWithIndex(Globals.Instance.cardInitialDeck[i.ToString()]);
            _c[i].cardColor = (CardScript.eColor)Globals.Instance.cardInitialColor[i.ToString()];
            _c[i].cardValue = Globals.Instance.cardInitialValue[i.ToString()];
            _c[i].showing = Globals.Instance.cardInitialShowing[i.ToString()];
            _c[i].index = i;
            _c[i].name = _c[i].cardValue + " of " + _c[i].cardColor + " " + Globals.Instance.cardInitialIndexInDeck[i.ToString()];

        }

        foreach(KeyValuePair<int, List<CardScript>> pair in _fromJSON)
        {
            pair.Value.Sort((x, y) => Globals.Instance.cardInitialIndexInDeck[x.index.ToString()].CompareTo(Globals.Instance.cardInitialIndexInDeck[y.index.ToString()]));

            foreach(CardScript _card in pair.Value)
            {
                _card.deck.AddCard(_card, false);
                if(_card.deck.GetType().Equals(typeof(DeckAs)))
                {
                    _card.depth = _card.deck.GetIndexOfCard(_card) + (13 * asDecks.IndexOf((DeckAs)_card.deck));
                }
            }
        }

        CheckFreeDeck();
        return new GameState(this);

    }
        #endregion
}
