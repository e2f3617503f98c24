using UnityEngine;

/// <summary>
/// A sprite drawn from a tiled sheet; SysGUI places it by its height.
/// </summary>
public class TiledSprite : MonoBehaviour
{
  public float spriteHeight;
}
