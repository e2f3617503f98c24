using UnityEngine;

/// <summary>
/// The speed SysPlayerAnim plays the run animation at.
/// </summary>
public class ComPlayerAnim : MonoBehaviour
{
  public float runAnimSpeed = 1;
}
