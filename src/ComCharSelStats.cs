using UnityEngine;

/// <summary>
/// The character selection state on the GameManager: the player panels (the level panel last),
/// who is ready, the chosen level and match settings, and the king mini-game GUI.
/// </summary>
public class ComCharSelStats : MonoBehaviour
{
  public GameObject[] players = new GameObject[0];
  public bool[] playersReady = new bool[4];
  public string selectedLevel, gameMode, WayToWin, gameGoal, playerCount;
  public GameObject selectionGUI, gameGUI;
  /// <summary>
  /// The four face buttons, then the marker that shows which one to press.
  /// </summary>
  public GameObject[] allButtons = new GameObject[0];
  public TextMesh timeTilGame;
  public int playersNeededForGame;
}
