using UnityEngine;

/// <summary>
/// Fixed split-screen layouts: each row holds a camera rect as x, y, width and height.
/// </summary>
public class ComFixedInfo : MonoBehaviour
{
  public float[][] camPosArray = new float[0][];
}
