/*
 * Passes per-frame updates to the base GameSystem only after a ManualStart event has arrived;
 * before that, UpdateSystem does nothing.
 */
using UnityEngine;

public class SysButtonManager : GameSystem {

	private GameObject[] allButtons;
	private bool procInitDone = false;

	#region init procedure
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
	}

	void ManualStart (CEvent e)
	{
		procInitDone = true;
	}
	#endregion
	
	public override void UpdateSystem(float dt)
	{
		if(procInitDone)
		{
		base.UpdateSystem(dt);
		}
	}
}
