using UnityEngine;

/// <summary>
/// A spawn point: taken while locked, and linked to the colourable ground below it.
/// </summary>
public class ComRespawn : MonoBehaviour
{
  public bool taken;
  public bool unlocking;
  public float respawnLockTime;
  public ComColorContainer linkedColorContainer;
}
