using UnityEngine;

/// <summary>
/// A player's colour and interact abilities, armed at start, and their shared cooldown.
/// </summary>
public class ComAbilities : MonoBehaviour
{
  public bool canColor = true, canInteract = true;
  public float globalCD, globalCDMax, baseGlobalCDMax;
}
