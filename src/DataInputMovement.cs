using UnityEngine;

/// <summary>
/// One frame of a player's movement input.
/// </summary>
public class DataInputMovement
{
  public GameObject player;
  public bool buttonJump, buttonJumpRelease;
  public float horizontal, vertical, horizontalAim, verticalAim;
}
