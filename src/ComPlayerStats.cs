using UnityEngine;

/// <summary>
/// A player's life and king state, score, held item and crown. Players start alive and as
/// peasants.
/// </summary>
public class ComPlayerStats : MonoBehaviour
{
  public enum PlayerState { Alive, Dead }
  public enum PlayerKRState { Peasant, King }
  public enum PlayerInputMode { Easy, Hard }

  public PlayerState currPlayerState;
  public PlayerKRState currPlayerKRState;
  public PlayerInputMode currPlayerInputMode;
  public GameObject heldItem, itemBone, playerCrown, kingEffect;
  public GameObject[] allVisuals = new GameObject[0];
  public string playerName;
  public int playerNr;
  public float currKRScore;
  public float kingToFastTime;
  public float currRespawnTime, respawnTimeMax;
}
