/// <summary>
/// A string for an event, such as the name of the scene to load.
/// </summary>
public class DataSendString
{
  public string singleString;
}
