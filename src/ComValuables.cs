using UnityEngine;

/// <summary>
/// A valuable worth value points: taken on touch when instaPick, otherwise carried to a Dropzone.
/// </summary>
public class ComValuables : MonoBehaviour
{
  public bool instaPick;
  public float value;
}
