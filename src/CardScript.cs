using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A card: its suit, its value (0 the lowest, 12 the highest), its face and the deck it lies in.
/// Its Text shows the face, or "##" face down. Clicks and drags go to the Game screen's MainScript.
/// </summary>
public class CardScript : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler {

    // Spider casts block numbers 0 to 3 to eColor: the suits come first, in this order.
    public enum eColor { Spade, Heart, Club, Diamond }

    public MainScript ms;
    public bool showing;
    public bool free;
    public eColor cardColor;
    public int cardValue;
    public int index;
    public int depth;
    public AbstractDeck deck;
    public Text label;

    static readonly string[] values = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
    static readonly string[] suits = { "♠", "♥", "♣", "♦" };

    /// <summary>Takes the card out of its deck's list; card.deck stays until another deck takes it.</summary>
    public void RemoveFromDeck()
    {
        deck.RemoveCard(this);
    }

    public bool isLastCardFromDeck()
    {
        return deck.GetLastCard() == this;
    }

    /// <summary>Makes this card a copy of another one's face (for the hints' ghosts).</summary>
    public void Set(CardScript card)
    {
        cardColor = card.cardColor;
        cardValue = card.cardValue;
        showing = card.showing;
        free = card.free;
        index = card.index;
    }

    void Update()
    {
        label.text = showing ? values[cardValue] + suits[(int)cardColor] : "##";
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ms == null) return;
        if (deck is DeckDraw) ms.OnStockClick();
        else ms.OnCardClick(this);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (ms != null) ms.BeginDrag(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (ms != null) ms.EndDrag(eventData.pointerEnter);
    }
}
