using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives each entity added a unique Id, starting at 1, and finds its GameObject by that Id. Adding
/// an entity a second time keeps its Id; a clone that copied another entity's Id gets its own.
/// </summary>
public class EntityManager {

	private Dictionary<int, Entity> entities = new Dictionary<int, Entity>();
	private int nextId = 1;

	public void AddEntity(Entity entity)
	{
		Entity known;
		if(entities.TryGetValue(entity.Id, out known) && known == entity)
		{
			return;
		}
		entity.Id = nextId;
		nextId++;
		entities[entity.Id] = entity;
	}

	/// <summary>
	/// Null when no entity has this Id or its object was destroyed.
	/// </summary>
	public GameObject GetEntity(int id)
	{
		Entity entity;
		if(entities.TryGetValue(id, out entity) && entity != null)
		{
			return entity.gameObject;
		}
		return null;
	}
}
