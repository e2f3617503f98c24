using UnityEngine;

/// <summary>
/// The objects an event is about.
/// </summary>
public class DataSendGO
{
  public GameObject[] affectedObjects;
}
