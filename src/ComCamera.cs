using UnityEngine;

/// <summary>
/// How long the followed player has stood still.
/// </summary>
public class ComCamera : MonoBehaviour
{
  public float camResetThreshold;
}
