using UnityEngine;

/// <summary>
/// Asks SysCollisions for an object with tag within radius of searchingObj, on the layers of the
/// mask layer (all layers unless set); the answer comes as returnEvent.
/// </summary>
public class DataCollisionSearch
{
  public GameObject searchingObj;
  public float radius;
  public int layer = -1;
  public string tag;
  public CEventType returnEvent;
}
