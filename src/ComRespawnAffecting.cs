using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The spawn points standing on this level object.
/// </summary>
public class ComRespawnAffecting : MonoBehaviour
{
  public List<GameObject> allRespawns = new List<GameObject>();
}
