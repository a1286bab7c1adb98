using UnityEngine;

/// <summary>
/// Slides a hint's ghost deck from where it starts to the deck it would go to, in duration
/// seconds, then destroys it.
/// </summary>
public class HintScript : MonoBehaviour {

    public AbstractDeck startDeck;
    public AbstractDeck endDeck;
    public DeckGame hintDeck;
    public float duration = 1;

    Vector3 from;
    Vector3 to;
    float lerp;

    public void SetMovingHint(AbstractDeck startDeck, AbstractDeck endDeck, DeckGame hintDeck, bool isDraw)
    {
        this.startDeck = startDeck;
        this.endDeck = endDeck;
        this.hintDeck = hintDeck;
        from = hintDeck.transform.position;
        // A column's ghost lands on its top card; the stock's goes to the pile itself.
        to = isDraw ? endDeck.transform.position : endDeck.transform.TransformPoint(endDeck.CalculPosition(endDeck.cards.Count, endDeck.current_y));
    }

    void Update()
    {
        lerp += Time.deltaTime / duration;
        hintDeck.transform.position = Vector3.Lerp(from, to, lerp);
        if (lerp >= 1) Destroy(hintDeck.gameObject);
    }
}
