/// <summary>
/// A colour buff a player holds and the seconds it has left.
/// </summary>
public class DataBuff
{
  public ComColorContainer.Color currBuffName;
  public float timeRemaining;
}
