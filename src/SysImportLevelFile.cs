using UnityEngine;
using System.Xml.Serialization;

public class SysImportLevelFile : GameSystem
{
	private bool initProcDone;
	private GameObject[] allGameObj;
	
	/// <summary>
    /// This gets called on the start of the simulation.
    /// </summary>
    public override void InitSystem(Game game) 
    {
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
    }
	
	private void ManualStart (CEvent e)
	{
		initProcDone = true;
	}
	
	/// <summary>
    /// This gets called every update for this system.
    /// Parameters:     dt - The change in time since the last call (supplied by Game)
    /// </summary>
    public override void UpdateSystem(float dt) 
    {
        // Updates are gated on initProcDone, which ManualStart sets.
        if(initProcDone)
		{
			base.UpdateSystem(dt);
		}
    }
	
}
