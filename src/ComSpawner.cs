using UnityEngine;

/// <summary>
/// Deploys deployingObj (which carries an Entity) as its child and deploys again respawnTime
/// seconds after it was emptied.
/// </summary>
public class ComSpawner : MonoBehaviour
{
  public bool isFilled;
  public float respawnTime;
  public GameObject deployingObj;
}
