using UnityEngine;

/// <summary>
/// A level object that explodes when a player lands on it while it is a Bomb.
/// </summary>
public class ComBomb : MonoBehaviour
{
  public enum ObjectStates { Basic, Bomb }

  public ObjectStates currObjectState;
}
