/// <summary>
/// One frame of face buttons for the king mini-game; player is the one-based slot. buttonArray
/// holds A, B, X and Y in that order.
/// </summary>
public class DataInputKingGame
{
  public int player;
  public bool buttonA, buttonB, buttonX, buttonY;
  public bool[] buttonArray = new bool[4];
}
