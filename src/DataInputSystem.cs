/// <summary>
/// One frame of menu input from a pad; player is the one-based slot.
/// </summary>
public class DataInputSystem
{
  public int player;
  public bool buttonConfirm, buttonUndo;
  public float horizontal, vertical;
}
