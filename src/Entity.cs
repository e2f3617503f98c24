using UnityEngine;

/// <summary>
/// Marks an object the EntityManager can find by Id. The Id is given when the entity is added.
/// </summary>
public class Entity : MonoBehaviour
{
  public int Id;
}
