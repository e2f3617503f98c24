using UnityEngine;

/// <summary>
/// A sprite sheet of frameCount frames side by side on the renderer's material. Frames count from
/// 1; GoToAndStop shows one frame and stays on it.
/// </summary>
public class AnimatedSprite : MonoBehaviour
{
  public int frameCount = 1;
  public float spriteHeight;
  public int currentFrame = 1;

  public void InitSprite()
  {
    renderer.material.SetTextureScale("_MainTex", new Vector2(1f / frameCount, 1f));
    GoToAndStop(currentFrame);
  }

  public void GoToAndStop(int frame)
  {
    currentFrame = frame;
    renderer.material.SetTextureOffset("_MainTex", new Vector2((frame - 1) / (float)frameCount, 0f));
  }
}
