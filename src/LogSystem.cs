using UnityEngine;

/// <summary>
/// Forwards log events from the event manager to the Unity console.
/// </summary>
public class LogSystem : GameSystem {
	
	public bool LogOn; // Acts as a master controller for this System
	
	// Initialize the events we want to listen for
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		
		// LogOn is read only at init, so changing it later neither adds nor removes listeners.
		if (LogOn)
		{
			game.EventManager.RegisterListener(new EventManager.EventDelegate(OnEvent));
			game.EventManager.RegisterListener(CEventType.LogMessage, new EventManager.EventDelegate(OnLogMessage));
			game.EventManager.RegisterListener(CEventType.LogWarning, new EventManager.EventDelegate(OnLogWarning));
			game.EventManager.RegisterListener(CEventType.LogError, new EventManager.EventDelegate(OnLogError));
		}
	}
	
	void OnEvent(CEvent e)
	{
		this.Log(string.Format("{0} - Event data: {1}", e.EventType, e.EventData));
	}
	
	void OnLogMessage(CEvent e)
	{
		// For the three log event types, EventData must be a string or null; any other type makes
		// the cast throw.
		this.Log((string)e.EventData);
	}
	
	void OnLogWarning(CEvent e)
	{
		this.LogWarning((string)e.EventData);
	}
	
	void OnLogError(CEvent e)
	{
		this.LogError((string)e.EventData);
	}
	
	// Our logger - will just write to the Unity Debug log at the moment
	void Log(string message)
	{
		Debug.Log(message);
	}
	
	void LogWarning(string warning)
	{
		Debug.LogWarning(warning);
	}
	
	void LogError(string error)
	{
		Debug.LogError(error);
	}
}
