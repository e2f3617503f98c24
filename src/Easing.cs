using UnityEngine;

/// <summary>
/// Easing curves: each maps the share of an animation's time (0 to 1) to the share of its way.
/// </summary>
public class Easing
{
  public enum EaseType { easeInSine, easeOutSine }

  public static float Ease(EaseType easeType, float t)
  {
    switch (easeType)
    {
      case EaseType.easeInSine:
        return 1 - Mathf.Cos(t * Mathf.PI / 2);
      default:
        return Mathf.Sin(t * Mathf.PI / 2);
    }
  }
}
