using UnityEngine;

/// <summary>
/// Points a player gains from a valuable.
/// </summary>
public class DataValuablesGather
{
  public GameObject player;
  public float objValue;
}
