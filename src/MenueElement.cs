using UnityEngine;

/// <summary>
/// One entry of a menu panel. PlayMenue fires activationEvent on confirm, Switch toggles
/// currentOption between 0 and 1, and Selection pages through options. nextObject and
/// previousObject are the entries below and above it.
/// </summary>
public class MenueElement : MonoBehaviour
{
  public enum MenueElementType { PlayMenue, Switch, Selection }

  public MenueElementType currMenueElementType;
  public CEventType activationEvent;
  public int currentOption = 0;
  public GameObject[] options = new GameObject[0];
  public GameObject nextObject, previousObject;
  public CustomAnimation[] animationObjs = new CustomAnimation[0];
  public GameObject graphicsActive, graphicsInactive;
}
