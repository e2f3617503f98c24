using UnityEngine;

/// <summary>
/// An object a player hit.
/// </summary>
public class DataHit
{
  public GameObject objHit, player;
}
