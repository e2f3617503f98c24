using UnityEngine;

/// <summary>
/// The loudness of one music line.
/// </summary>
public class ComSoundStats : MonoBehaviour
{
  public float loudness;
}
