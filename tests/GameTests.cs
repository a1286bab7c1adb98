/*
 * Plays the Game scene through the engine's clicks, drags and frame runs, and checks the Spider
 * rules against the resulting board: the deal, moves by click and drag, stock rows, finished runs,
 * hints, saving and the colour-hint panel. Most tests start from Board() and then shape a position
 * with Set and Grow before they act. R, Col and Score look up the live Spider and UI handler on
 * every read, so they follow a reload. Cards() flattens every deck into one string, so comparing
 * two snapshots compares whole positions.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = CardScript.eColor;

/// <summary>The Game screen, played through clicks and drags, and the Spider rules it rests on.</summary>
public class GameTests : SceneTest
{
    /// <summary>
    /// Enumerable.Range gives 0..12 and Reverse turns it into 12..0; because Set writes bottom to
    /// top, the card with value 12 lies lowest and the ace, value 0, lies on top.
    /// </summary>
    static readonly int[] run13 = Enumerable.Range(0, 13).Reverse().ToArray();

    /// <summary>
    /// Found anew on each read, so after Engine.Reset and Load it never returns a Spider from
    /// before the reload.
    /// </summary>
    static Spider R { get { return Object.FindObjectOfType<Spider>(); } }
    static DeckGame Col(int i) { return R.gameDecks[i]; }
    static int Score { get { return InGameUIHandler.Instance.score; } }

    // Every deck's cards, bottom to top: value, suit, face.
    static string Cards()
    {
        // Decks come in this order: game columns, then stock decks, then foundations. Each card
        // reads as value, suit and showing flag, e.g. 5SpadeTrue, so any move, turn or edit
        // changes the string.
        return string.Join("|", R.gameDecks.Concat<AbstractDeck>(R.drawDecks).Concat(R.asDecks).Select(d => string.Join(",", d.cards.Select(c => c.cardValue + "" + c.cardColor + c.showing))));
    }

    static HintScript[] Ghosts()
    {
        // Takes the HintScript of each active object named Hint deck; the hint tests expect one
        // such object while a hint shows and none after it ends.
        return Engine.ActiveObjects().Where(g => g.name == "Hint deck").Select(g => g.GetComponent<HintScript>()).ToArray();
    }

    // A dealt game whose columns all show an ace of diamonds on top: no move anywhere.
    static void Board()
    {
        Load("Game");
        for (int i = 0; i < 10; i++) Set(i, C.Diamond, 0);
    }

    // Makes the top cards of a column face up with these values (bottom to top); returns the lowest one.
    static CardScript Set(int col, C suit, params int[] v)
    {
        List<CardScript> d = Col(col).cards;
        for (int i = 0; i < v.Length; i++)
        {
            // Overwrites the last v.Length cards in place, so the column keeps its length; e.g.
            // Set(0, Spade, 7, 6) on a 6-card column rewrites indexes 4 and 5. The column needs at
            // least v.Length cards, which is why the tests Grow a column before writing a 13-card
            // run.
            CardScript c = d[d.Count - v.Length + i];
            c.cardValue = v[i];
            c.cardColor = suit;
            c.showing = true;
        }
        // Free flags depend on the values and faces just written, so they are recomputed before
        // the test acts.
        R.CheckFreeDeck();
        // The lowest rewritten card is returned, so clicking or dragging it moves the whole
        // rewritten run.
        return d[d.Count - v.Length];
    }

    // Puts n face-down cards of the stock on a column.
    static void Grow(int col, int n)
    {
        for (int i = 0; i < n; i++)
        {
            // Takes cards from the first stock deck that still has some; e.g. Grow(0, 8) brings
            // column 0 from 6 to 14 cards.
            DeckDraw s = R.drawDecks.First(d => d.cards.Count > 0);
            CardScript c = s.GetLastCard();
            s.RemoveCard(c);
            Col(col).AddCard(c, false);
        }
    }

    [Fact]
    public void Deal()
    {
        Load("Game");
        Spider r = R;
        // Fifty-four dealt cards: four columns of six and six columns of five.
        Assert.Equal(new[] { 6, 6, 6, 6, 5, 5, 5, 5, 5, 5 }, r.gameDecks.Select(d => d.cards.Count));
        // Card by card, showing must equal "is the last card", so only each column's top card is
        // face up.
        Assert.All(r.gameDecks, d => Assert.Equal(d.cards.Select(c => c == d.GetLastCard()), d.cards.Select(c => c.showing)));
        // The other fifty cards wait in five stock decks of ten, and the sixth stock deck is
        // empty.
        Assert.Equal(new[] { 10, 10, 10, 10, 10, 0 }, r.drawDecks.Select(d => d.cards.Count));
        // new int[8] is eight zeros: no foundation holds a card yet.
        Assert.Equal(new int[8], r.asDecks.Select(d => d.cards.Count));
        Assert.Equal("Score: 500", Find("Score").GetComponent<Text>().text);
        Assert.True(r.started);

        // The dropdown names its items "Item N: TEXT", so "Item 1: 1" is the option at index 1.
        // Choosing it sets stack_finished to 1, and Easy then deals with one run already on the
        // first foundation: 13 cards there and 41 on the columns, which is 54 minus 13.
        Engine.Click(Find("Finished runs"));
        Engine.Run(0.1f);
        Engine.Click(Find("Item 1: 1"));
        Assert.Equal(1, Globals.Instance.stack_finished.val);
        Engine.Click(Find("Easy"));
        Assert.Equal(13, r.asDecks[0].cards.Count);
        Assert.Equal(41, r.gameDecks.Sum(d => d.cards.Count));
    }

    [Fact]
    public void ClickMovesCard()
    {
        Board();
        // A 5 of spades on column 0 and a 6 of hearts on column 3 make the only move on the board.
        CardScript c = Set(0, C.Spade, 5);
        Set(3, C.Heart, 6);
        Engine.Click(c.gameObject);
        // The click sends the card to the one column it fits; column 0 drops from 6 to 5 cards,
        // its new top card turns face up, and the move costs one point of the 500 the game starts
        // with.
        Assert.Same(c, Col(3).GetLastCard());
        Assert.Equal(5, Col(0).cards.Count);
        Assert.True(Col(0).GetLastCard().showing);
        Assert.Equal(499, Score);
    }

    [Fact]
    public void ClickPicksBestColumn()
    {
        Board();
        // Column 1 is emptied so that an empty column is among the targets.
        Col(1).cards.Clear();
        Set(2, C.Heart, 6);
        Set(3, C.Spade, 6);
        // Column 4 ends in a 7-6 run of spades, column 3 in a lone 6 of spades and column 2 in a 6
        // of hearts.
        Set(4, C.Spade, 7, 6);
        // A run goes to the longer run of its suit.
        CardScript c = Set(0, C.Spade, 5, 4);
        Engine.Click(c.gameObject);
        // Column 4 held 5 cards, so Skip(3) keeps its rewritten 7 and 6 followed by the moved 5
        // and 4.
        Assert.Equal(new[] { 7, 6, 5, 4 }, Col(4).cards.Skip(3).Select(k => k.cardValue));
        // Column 0 had 6 cards and gave away 2.
        Assert.Equal(4, Col(0).cards.Count);
        Assert.True(Col(0).GetLastCard().showing);
        // Its own suit before another suit, another suit before the empty column.
        c = Set(0, C.Spade, 5);
        Engine.Click(c.gameObject);
        Assert.Same(Col(3), c.deck);
        // The 6 of spades on column 3 is now covered, so this 5 can only go to the 6 of hearts.
        c = Set(0, C.Spade, 5);
        Engine.Click(c.gameObject);
        Assert.Same(Col(2), c.deck);
        // A single card too goes to the longer run: 6S 5S before 6H 5S.
        c = Set(0, C.Spade, 4);
        Engine.Click(c.gameObject);
        Assert.Same(Col(3), c.deck);
        // With no other place, the empty column.
        c = Set(0, C.Spade, 9);
        Engine.Click(c.gameObject);
        Assert.Same(Col(1), c.deck);
    }

    [Fact]
    public void DragMovesCards()
    {
        Board();
        CardScript c = Set(0, C.Spade, 5);
        Set(1, C.Heart, 6);
        // Dropping the card on a column object moves it there, at the same one-point cost as a
        // click.
        Engine.Drag(c.gameObject, Col(1).gameObject);
        Assert.Same(c, Col(1).GetLastCard());
        Assert.True(Col(0).GetLastCard().showing);
        Assert.Equal(499, Score);

        // Dropped on its own column or on an ace, it goes back.
        Engine.Drag(c.gameObject, Col(1).gameObject);
        Engine.Drag(c.gameObject, Col(2).gameObject);
        // The first drag dropped the card where it already lay and the second dropped it on column
        // 2's ace; neither moved it or cost a point, so column 1 still holds its 6 dealt cards
        // plus the moved one.
        Assert.Same(c, Col(1).GetLastCard());
        Assert.Equal(7, Col(1).cards.Count);
        Assert.Equal(499, Score);

        // A 6 does not fit on an 8: the 7 it lies on takes it there.
        CardScript seven = Set(3, C.Spade, 7, 6);
        Set(5, C.Heart, 8);
        // Column 5 had 5 cards, so Skip(4) shows its 8 followed by the moved 7 and 6, with the 7
        // at index 5; this second move brings the score to 498.
        Engine.Drag(Col(3).GetLastCard().gameObject, Col(5).gameObject);
        Assert.Equal(new[] { 8, 7, 6 }, Col(5).cards.Skip(4).Select(k => k.cardValue));
        Assert.Same(seven, Col(5).cards[5]);
        Assert.True(Col(3).GetLastCard().showing);
        Assert.Equal(498, Score);
    }

    [Fact]
    public void StockDealsRow()
    {
        Load("Game");
        Spider r = R;
        // One click deals a face-up card onto every column from a single stock deck: each column
        // grows by one and stock deck 4 empties.
        Engine.Click(Find("Stock 0"));
        Assert.Equal(new[] { 7, 7, 7, 7, 6, 6, 6, 6, 6, 6 }, r.gameDecks.Select(d => d.cards.Count));
        Assert.All(r.gameDecks, d => Assert.True(d.GetLastCard().showing));
        Assert.Equal(new[] { 10, 10, 10, 10, 0, 0 }, r.drawDecks.Select(d => d.cards.Count));

        // Moving all of column 0 onto column 1 leaves column 0 empty; with an empty column the
        // stock refuses, keeps its 40 cards and shows the res_cantdraw message.
        foreach (CardScript c in Col(0).cards) Col(1).AddCard(c, false);
        Col(0).cards.Clear();
        Engine.Click(Find("Stock 0"));
        Assert.Equal(40, r.drawDecks.Sum(d => d.cards.Count));
        Assert.Equal(TextManager.translate["res_cantdraw"], Find("Message").GetComponent<Text>().text);
    }

    [Fact]
    public void DrawWithEmptyColumn()
    {
        Load("Game");
        // Ten cards on the board and an empty column: refused; nine: dealt.
        for (int i = 0; i < 10; i++) Col(i).cards.RemoveRange(0, Col(i).cards.Count - (i == 0 ? 2 : i < 9 ? 1 : 0));
        Engine.Click(Find("Stock 0"));
        Assert.Equal(50, R.drawDecks.Sum(d => d.cards.Count));
        // With nine cards, fewer than the ten columns, the deal goes ahead despite the empty
        // column and puts one card on column 9.
        Col(0).cards.RemoveAt(0);
        Engine.Click(Find("Stock 0"));
        Assert.Equal(40, R.drawDecks.Sum(d => d.cards.Count));
        Assert.Single(Col(9).cards);
    }

    [Fact]
    public void RunGoesToFoundation()
    {
        Board();
        // Column 0 grows from 6 to 14 cards, so the 13-card heart run fits above one card left
        // from the deal.
        Grow(0, 8);
        Set(0, C.Heart, run13);
        // Within three seconds of frames the run is expected to reach the first foundation; the
        // card left below turns face up and the score rises by 100, from 500 to 600.
        Engine.Run(3);
        Assert.Single(Col(0).cards);
        Assert.True(Col(0).cards[0].showing);
        Assert.Equal(13, R.asDecks[0].cards.Count);
        Assert.Equal(600, Score);
    }

    [Fact]
    public void FoundationRefusesBadRuns()
    {
        Board();
        Grow(1, 7);
        Grow(2, 7);
        Grow(3, 7);
        // A 12 missing, one of another suit, one face down.
        Set(1, C.Spade, run13).cardValue = 11;
        Set(2, C.Spade, run13).cardColor = C.Heart;
        Set(3, C.Spade, run13).showing = false;
        // The board snapshot and the 500 score must both come through three seconds of frames
        // unchanged.
        string before = Cards();
        Engine.Run(3);
        Assert.Equal(before, Cards());
        Assert.Equal(500, Score);
    }

    [Fact]
    public void WinRecordsDailyChallenge()
    {
        Load("Game");
        Globals G = Globals.Instance;
        G.isDailyChallenge = true;
        G.dailyKey = "20261201";
        int k = 0;
        // Each of the 16 decks (10 columns, then 6 stock decks) hands all its cards to foundation
        // k % 8, which empties every column and stock deck; two frames later one daily win must be
        // counted and this key's table marked as won.
        foreach (AbstractDeck d in R.gameDecks.Concat<AbstractDeck>(R.drawDecks))
        {
            R.asDecks[k++ % 8].cards.AddRange(d.cards);
            d.cards.Clear();
        }
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(1, G.dailyWon.val);
        Assert.True(G.dailyTables["20261201"]);
    }

    [Fact]
    public void SaveResumeRestart()
    {
        Load("Game");
        // A snapshot of the fresh deal, which Restart must bring back.
        string first = Cards();
        CardScript c = Set(0, C.Spade, 5);
        Set(1, C.Heart, 6);
        Engine.Click(c.gameObject);
        // One frame after the move, the saved state must hold the card's new deck index under its
        // card index, the 499 score, and a globals.json file under dir/local.
        Engine.Frame();
        string moved = Cards();
        Globals G = Globals.Instance;
        Assert.Equal(c.deck.index, G.cardStateDeck[c.index.ToString()]);
        Assert.Equal(499, G.cardStateScore);
        Assert.True(File.Exists(Path.Combine(dir, "local", "globals.json")));

        // After Reset and a fresh Load, the saved position and score come back; Restart then
        // restores the first deal at a score of 500.
        Engine.Reset();
        Load("Game");
        Assert.Equal(moved, Cards());
        Assert.Equal(499, Score);

        Engine.Click(Find("Restart"));
        Assert.Equal(first, Cards());
        Assert.Equal(500, Score);
    }

    [Fact]
    public void FreeFlags()
    {
        Board();
        // Column 0 ends 9 7 6 5 over its two dealt cards; column 1 ends 8 7 6 over three, and the
        // next line turns its 7, at index 4, to hearts.
        Set(0, C.Spade, 9, 7, 6, 5);
        Set(1, C.Spade, 8, 7, 6);
        Col(1).cards[4].cardColor = C.Heart;
        // Flags are cleared first, so only CheckFreeDeck can set the expected true values.
        foreach (CardScript c in Col(0).cards.Concat(Col(1).cards)) c.free = false;
        R.CheckFreeDeck();
        // A face-up card is free only when every card above it continues a run of its suit down by
        // one, so the 9 over the 7, the 8 over the heart 7 and the heart 7 over the 6 of spades
        // are not free; the face-down cards below read true.
        Assert.Equal(new[] { true, true, false, true, true, true }, Col(0).cards.Select(c => c.free));
        Assert.Equal(new[] { true, true, true, false, false, true }, Col(1).cards.Select(c => c.free));
    }

    [Fact]
    public void HintShowsMove()
    {
        Board();
        Set(0, C.Spade, 5);
        Set(1, C.Heart, 6);
        string before = Cards();
        // A hint makes one ghost copy of the 5 of spades going from column 0 to column 1; after
        // 1.2 seconds the ghost is gone, and the board and score are unchanged, so a hint costs
        // nothing.
        Engine.Click(Find("Hint"));
        HintScript h = Ghosts().Single();
        Assert.Same(Col(0), h.startDeck);
        Assert.Same(Col(1), h.endDeck);
        Assert.Equal("5Spade", string.Concat(h.hintDeck.cards.Select(k => k.cardValue + "" + k.cardColor)));
        Engine.Run(1.2f);
        Assert.Empty(Ghosts());
        Assert.Equal(before, Cards());
        Assert.Equal(500, Score);
    }

    [Fact]
    public void HintRunFromBehind()
    {
        Board();
        Set(0, C.Spade, 7, 6);
        Set(1, C.Heart, 8);
        // A second place for the run: only the first hint is shown.
        Set(2, C.Heart, 8);
        // The ghost carries both cards of the 7-6 run, not just the top 6, and heads for the first
        // 8 of hearts, on column 1.
        Engine.Click(Find("Hint"));
        HintScript h = Ghosts().Single();
        Assert.Same(Col(0), h.startDeck);
        Assert.Same(Col(1), h.endDeck);
        Assert.Equal(new[] { 7, 6 }, h.hintDeck.cards.Select(k => k.cardValue));
    }

    [Fact]
    public void HintSkipsSwapsThenStock()
    {
        Board();
        // A 5 leaving a 6 of hearts for another, an 8 of hearts leaving its 9 for a 9 of spades.
        Set(0, C.Heart, 6, 5);
        Set(0, C.Spade, 5);
        Set(1, C.Heart, 6);
        Set(2, C.Heart, 9, 8);
        Set(3, C.Spade, 9);
        Engine.Click(Find("Hint"));
        HintScript h = Ghosts().Single();
        // Both board moves would only swap a card between equal places, so the hint goes to the
        // stock instead: from stock deck 4 to stock deck 5, which after the deal are the last full
        // deck and the empty one.
        Assert.Same(R.drawDecks[4], h.startDeck);
        Assert.Same(R.drawDecks[5], h.endDeck);

        Engine.Run(1.2f);
        // The first ghost has run its 1.2 seconds; with every stock deck now emptied, there is
        // nothing left to hint and no ghost appears.
        foreach (DeckDraw d in R.drawDecks) d.cards.Clear();
        Engine.Click(Find("Hint"));
        Assert.Empty(Ghosts());
    }

    [Fact]
    public void ColorHintRows()
    {
        Load("Game");
        // One string per difficulty, covering the four rows of layout_priorities: "-" for a hidden
        // row, otherwise six 0/1 flags for its children. Difficulty 0 shows no row, 1 shows two
        // rows of four, 2 shows three rows of five and 3 shows all four rows of six.
        string[] want = { "-,-,-,-", "111100,111100,-,-", "111110,111110,111110,-", "111111,111111,111111,111111" };
        for (int d = 0; d < 4; d++)
        {
            Globals.Instance.currentDiff = (Globals.eDifficulty)d;
            Engine.Click(Find("Colors"));
            Transform l = Find("layout_priorities").transform;
            Assert.Equal(want[d], string.Join(",", Enumerable.Range(0, 4).Select(i => l.GetChild(i)).Select(t => !t.gameObject.activeSelf ? "-"
                : string.Concat(Enumerable.Range(0, 6).Select(j => t.GetChild(j).gameObject.activeSelf ? "1" : "0")))));
        }
        // After the four clicks exactly one panel with DestroyOnClick must be active, and clicking
        // it must remove layout_priorities.
        GameObject[] panels = Engine.ActiveObjects().Where(g => g.GetComponent<DestroyOnClick>() != null).ToArray();
        Assert.Single(panels);
        Engine.Click(panels[0]);
        Assert.Null(GameObject.Find("layout_priorities"));
    }
}
