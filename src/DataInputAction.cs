using UnityEngine;

/// <summary>
/// One frame of a player's action buttons: held flags and release flags.
/// </summary>
public class DataInputAction
{
  public GameObject player;
  public bool interact, interactRelease;
  public bool buttonCol, buttonColRelease;
  public bool buttonCol1adv, buttonCol2adv, buttonCol1advRelease, buttonCol2advRelease;
}
