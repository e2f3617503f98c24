using UnityEngine;

/// <summary>
/// Sends a player to destination, along x when horizontal, otherwise along y.
/// </summary>
public class ComTeleport : MonoBehaviour
{
  public GameObject destination;
  public bool horizontal;
}
