using System.Collections.Generic;

/// <summary>
/// One entity id, or a list of them. A singleInt of -10 means it is unset.
/// </summary>
public class DataSendINT
{
  public int singleInt = -10;
  public List<int> arrayInt = new List<int>();
}
