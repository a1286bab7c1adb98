using UnityEngine;

/// <summary>A foundation: the finished runs, stacked.</summary>
public class DeckAs : AbstractDeck {

    public override Vector3 CalculPosition(int index, float current_y)
    {
        return Vector3.zero;
    }
}
