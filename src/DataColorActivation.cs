using UnityEngine;

/// <summary>
/// A buff of newColor starting or ending on the player newObject.
/// </summary>
public class DataColorActivation
{
  public GameObject newObject;
  public ComColorContainer.Color newColor;
}
