using System.Collections.Generic;

/// <summary>
/// Holds the game's systems in the order Game found them and updates those not paused.
/// </summary>
public class SystemManager {

	public List<GameSystem> systems = new List<GameSystem>();
	private List<GameSystem> pausedSystems = new List<GameSystem>();

	public T GetSystem<T>() where T : GameSystem
	{
		foreach(GameSystem system in systems)
		{
			if(system is T)
			{
				return (T)system;
			}
		}
		return null;
	}

	/// <summary>
	/// The system gets no more UpdateSystem calls; its event handlers still run.
	/// </summary>
	public void PauseSystem(GameSystem system)
	{
		pausedSystems.Add(system);
	}

	public void UpdateSystems(float dt)
	{
		foreach(GameSystem system in systems)
		{
			if(!pausedSystems.Contains(system))
			{
				system.UpdateSystem(dt);
			}
		}
	}
}
