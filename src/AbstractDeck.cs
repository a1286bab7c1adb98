using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pile of cards, the first at the bottom. index is unique over all the decks of a board: the saved
/// game names decks by it. Nothing is drawn, so moves land at once whatever anim says.
/// </summary>
public abstract class AbstractDeck : MonoBehaviour {

    public List<CardScript> cards = new List<CardScript>();
    public int nb_start;
    public int index;
    // Distance between two cards of the pile.
    public float current_y = 30;

    public void AddCard(CardScript card, bool anim)
    {
        AddCard(card, cards.Count, anim);
    }

    /// <summary>Puts card on top. The deck it came from keeps it in its list until RemoveCard.</summary>
    public void AddCard(CardScript card, int depth, bool anim)
    {
        cards.Add(card);
        card.deck = this;
        card.depth = depth;
        card.transform.SetParent(transform, false);
        card.transform.localPosition = CalculPosition(cards.Count - 1, current_y);
        card.gameObject.SetActive(true);
    }

    public void RemoveCard(CardScript card)
    {
        cards.Remove(card);
    }

    /// <summary>The top card, or null when the deck is empty.</summary>
    public CardScript GetLastCard()
    {
        return cards.Count == 0 ? null : cards[cards.Count - 1];
    }

    public int GetIndexOfCard(CardScript card)
    {
        return cards.IndexOf(card);
    }

    public void FlipLastCard(bool anim)
    {
        if (cards.Count > 0) GetLastCard().showing = true;
    }

    public void RecalculatePos()
    {
        RecalculatePos(true);
    }

    public void RecalculatePos(bool anim)
    {
        for (int i = 0; i < cards.Count; i++)
            cards[i].transform.localPosition = CalculPosition(i, current_y);
    }

    /// <summary>Where the card at that place lies in the deck: each one current_y below the last.</summary>
    public virtual Vector3 CalculPosition(int index, float current_y)
    {
        return new Vector3(0, -index * current_y, 0);
    }

    public void InitCards()
    {
        cards = new List<CardScript>();
    }
}
