/// <summary>A column of the board; also the hints' ghosts and the cards being dragged.</summary>
public class DeckGame : AbstractDeck {
}
