using UnityEngine;

/// <summary>
/// The object that loses a colour.
/// </summary>
public class DataColorLoss
{
  public GameObject player;
}
