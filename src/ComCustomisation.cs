using UnityEngine;

/// <summary>
/// A player's heads and crowns, aligned by head id, and the head chosen.
/// </summary>
public class ComCustomisation : MonoBehaviour
{
  public int currentHead;
  public GameObject[] allHeads = new GameObject[0];
  public GameObject[] allCrowns = new GameObject[0];
}
