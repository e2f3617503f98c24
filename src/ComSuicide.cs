using UnityEngine;

/// <summary>
/// How long a short-lived object lives once it is sent as ObjectSuicide.
/// </summary>
public class ComSuicide : MonoBehaviour
{
  public float lifeTime;
}
