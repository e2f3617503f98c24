using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The colours an object or player holds and the visuals painted with the active one. The first
/// three colours are the paint colours.
/// </summary>
public class ComColorContainer : MonoBehaviour
{
  public enum Color { magenta, cyan, yellow, white, black, purple, never, gold }

  public Color currActiveColor;
  public List<Color> container = new List<Color>();
  public GameObject[] visualContainer = new GameObject[0];
  public GameObject overloadObj;
  public float currTimeOnBlack;
}
