using UnityEngine;

/// <summary>
/// The player whose surroundings are searched for a colourable object.
/// </summary>
public class DataAim
{
  public GameObject player;
}
