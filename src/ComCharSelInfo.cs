/*
 * Unity component holding per-player fields (ids, name, colour, menu position, ready and join
 * flags) and scene object references; it has no methods, so other code reads and writes them.
 */
using UnityEngine;

public class ComCharSelInfo : MonoBehaviour
{
  public int id = 0;
  public int headID = 0;
  public int bodyID = 0;
  public string playerName;
  public string color;
  /// <summary>
  /// Starts null, so no element is focused until other code assigns one.
  /// </summary>
  public MenueElement currentActiveElement = null;
  public bool canMoveVertical = false;
  public bool canMoveHorizontal = false;
  public TextMesh nameTag;
  public GameObject Grayouter;
  public bool infoValid = false;
  public GameObject[] crowns;
  public Light spot;
  public int readyState = 0;
  public CEventType confirmEvent;
  public GameObject GUIElements, undo, confirm;
  public bool playerReady = false;
  public GameObject clickCounter;
  public TextMesh clickCounterTxt;
  public GameObject joinElement;
  public MenueElement firstElement;
  public GameObject joinedElements, joinSign;
  public GameObject[] joinPlayer;
  public bool canUse = true;
}
