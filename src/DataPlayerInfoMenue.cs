using UnityEngine;

/// <summary>
/// A menu event from a panel: playerNr is the zero-based panel slot, affectedObjects the menu
/// element that fired it.
/// </summary>
public class DataPlayerInfoMenue
{
  public int playerNr;
  public GameObject affectedObjects;
}
