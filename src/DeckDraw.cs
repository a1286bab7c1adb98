using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>A pile of the stock, stacked. A click on it deals a row.</summary>
public class DeckDraw : AbstractDeck, IPointerClickHandler {

    public bool interact;

    public override Vector3 CalculPosition(int index, float current_y)
    {
        return Vector3.zero;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<MainScript>().OnStockClick();
    }
}
