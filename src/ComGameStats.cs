using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The match state on the GameManager: players, spawn points, the king, the win score and the
/// tunables and palette set in the Inspector.
/// </summary>
public class ComGameStats : MonoBehaviour
{
  public enum GameStates { Ingame, IngamePause, LevelUp, CharacterSelection }

  public List<GameObject> respawnPoints = new List<GameObject>();
  public List<GameObject> crownRespawnPoints = new List<GameObject>();
  public GameObject[] playerStatsHolder = new GameObject[0];
  public GameObject[] playerCams = new GameObject[0];
  public GameObject[] playerContainers = new GameObject[0];
  public GameObject[] playerGraphics = new GameObject[0];
  /// <summary>
  /// Indexed by controller slot, not by player number.
  /// </summary>
  public GameObject[] playerController = new GameObject[0];
  public int playersInGame;
  public float winCondition;
  public int startKing;
  public GameObject currKing;
  public float gravity, cyanJumpBoost, magentaSpeedBoost, yellowGravityChange, kingSpeedBoost;
  public Color magenta, cyan, yellow, black, gray, gold, white;
}
