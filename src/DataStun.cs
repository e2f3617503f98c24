using UnityEngine;

/// <summary>
/// Players stunned for duration seconds; collisions with the king are off while it lasts.
/// </summary>
public class DataStun
{
  public GameObject[] affectedObjects;
  public float duration;
  public GameObject king;
}
