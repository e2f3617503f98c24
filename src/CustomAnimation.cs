using UnityEngine;
using System.Collections;

/// <summary>
/// Moves animationTransform (its own transform when unset) by movementVector and grows it by
/// scaleVector (relative: 1 doubles the size) over duration along the easeType curve. With bounce
/// it comes back to rest over the same time again; it then plays repeat more times. Animate while
/// playing starts over from rest.
/// </summary>
public class CustomAnimation : MonoBehaviour
{
  public Vector3 movementVector;
  public Vector3 scaleVector;
  public bool bounce;
  public int repeat;
  public Easing.EaseType easeType;
  public float duration;
  public Transform animationTransform;

  private Transform animatedTransform;
  private Vector3 restPosition, restScale;

  /// <summary>
  /// Stops the animation, puts the transform back at rest and clears the settings.
  /// </summary>
  public void ResetData()
  {
    StopAtRest();
    movementVector = Vector3.zero;
    scaleVector = Vector3.zero;
    bounce = false;
    repeat = 0;
    easeType = Easing.EaseType.easeInSine;
    duration = 0;
    animationTransform = null;
  }

  public void Animate()
  {
    StopAtRest();
    animatedTransform = animationTransform != null ? animationTransform : transform;
    restPosition = animatedTransform.localPosition;
    restScale = animatedTransform.localScale;
    StartCoroutine(Play());
  }

  private void StopAtRest()
  {
    StopAllCoroutines();
    if (animatedTransform != null)
    {
      Place(0);
      animatedTransform = null;
    }
  }

  private IEnumerator Play()
  {
    for (int run = 0; run <= repeat; run++)
    {
      for (float time = 0; time < duration; time += Time.deltaTime)
      {
        Place(Easing.Ease(easeType, time / duration));
        yield return null;
      }
      Place(1);
      if (bounce)
      {
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
          Place(1 - Easing.Ease(easeType, time / duration));
          yield return null;
        }
        Place(0);
      }
    }
    // Without bounce the transform stays where the animation ended.
    animatedTransform = null;
  }

  private void Place(float share)
  {
    // Only what the animation changes is written, so others may move or size it meanwhile.
    if (movementVector != Vector3.zero)
      animatedTransform.localPosition = restPosition + movementVector * share;
    if (scaleVector != Vector3.zero)
      animatedTransform.localScale = restScale + Vector3.Scale(restScale, scaleVector) * share;
  }
}
