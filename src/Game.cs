using UnityEngine;

/// <summary>
/// Drives a scene's systems: the GameSystem components on its own GameObject and its children.
/// At the start it registers every Entity of the scene and then initialises the systems; each frame
/// it queues the delayed events that are due, updates the systems that are not paused and delivers
/// the queued events.
/// </summary>
public class Game : MonoBehaviour {

	public EventManager EventManager = new EventManager();
	public EntityManager EntityManager = new EntityManager();
	public SystemManager SystemManager = new SystemManager();
	public bool Running = true;

	void Start()
	{
		// A new scene starts running, even if the last one was left while paused.
		ResumeGame();
		foreach(Object entity in FindObjectsOfType(typeof(Entity)))
		{
			EntityManager.AddEntity((Entity)entity);
		}
		SystemManager.systems.AddRange(GetComponentsInChildren<GameSystem>());
		foreach(GameSystem system in SystemManager.systems)
		{
			system.InitSystem(this);
		}
	}

	void Update()
	{
		EventManager.QueueDueEvents();
		SystemManager.UpdateSystems(Time.deltaTime);
		EventManager.DeliverEvents();
	}

	/// <summary>
	/// Stops game time; the systems keep updating, so input can resume the game.
	/// </summary>
	public void PauseGame()
	{
		Running = false;
		Time.timeScale = 0;
	}

	public void ResumeGame()
	{
		Running = true;
		Time.timeScale = 1;
	}
}
