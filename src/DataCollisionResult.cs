using UnityEngine;

/// <summary>
/// The answer to a collision search: who asked, the object chosen and every match.
/// </summary>
public class DataCollisionResult
{
  public GameObject requestingObj, foundObj;
  public GameObject[] allCollisionObjects;
}
