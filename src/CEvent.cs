/// <summary>
/// One event as the EventManager delivers it: its type and its payload (null when it has none).
/// </summary>
public class CEvent
{
  public CEventType EventType;
  public object EventData;
}
