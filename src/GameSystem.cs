using UnityEngine;

/// <summary>
/// Base of every system. Game calls InitSystem once at the start of the scene and UpdateSystem
/// every frame; systems talk to each other only through Game.EventManager.
/// </summary>
public class GameSystem : MonoBehaviour {

	public Game Game;

	public virtual void InitSystem(Game game)
	{
		Game = game;
	}

	public virtual void UpdateSystem(float dt)
	{
	}
}
