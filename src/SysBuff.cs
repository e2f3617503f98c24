/*
 * Tracks color buffs on players. Touching a colored object either extends a matching short buff or
 * queues ActivateBuff and adds a new 0.2-second buff. After ManualStart, CheckPlayers counts buff
 * time down each frame and removes any buff that drops below zero, queueing DeactivateBuff.
 */
using UnityEngine;

public class SysBuff : GameSystem {
	
	ComGameStats gameStatsCom;
	GameObject[] allPlayers;
	bool initProcDone = false;
	public bool buffResetOnColl = false;
	public float stackMultiplier = 2;
	public float longestBuffBonus = 4;

	#region Init procedures
	//Init
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
		Game.EventManager.RegisterListener(CEventType.PlayerTouchesColor, PlayerTouchesColor);
	}
	
	void ManualStart(CEvent e)
	{
		gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
		allPlayers = gameStatsCom.playerStatsHolder;
		initProcDone = true;
	}
	#endregion
	
	public override void UpdateSystem(float dt)
	{
		
		if(initProcDone == true)
		{
			base.UpdateSystem(dt);
			CheckPlayers();
		}
	}
	


	#region Evaluating Buff procedures
	void PlayerTouchesColor(CEvent e)
	{
		DataSendGO lvdObjectManifold = e.EventData as DataSendGO;
		GameObject lvoPlayer = lvdObjectManifold.affectedObjects[0];
		GameObject lvoObjectToTouch = lvdObjectManifold.affectedObjects[1];
		
		for(int i = 0; i < lvoPlayer.GetComponent<ComBuffs>().allBuffs.Count; i++)// Check if player already has the buff that does not expired
		{
			
			// A buff of the touched color under longestBuffBonus grows by deltaTime times
			// stackMultiplier per touch, about 0.033 s at 60 fps. A matching buff at or above that
			// bound does not prevent a further entry of the same color being added below.
			if(lvoPlayer.GetComponent<ComBuffs>().allBuffs[i].currBuffName == lvoObjectToTouch.GetComponent<ComColorContainer>().currActiveColor &&
			   lvoPlayer.GetComponent<ComBuffs>().allBuffs[i].timeRemaining < longestBuffBonus)
			{
				lvoPlayer.GetComponent<ComBuffs>().allBuffs[i].timeRemaining += Time.deltaTime * stackMultiplier;
				return;
			}
			
		}



		Game.EventManager.QueueEvent(CEventType.ActivateBuff, new DataColorActivation()
		                             {
			newObject = lvoPlayer,
			newColor = lvoObjectToTouch.GetComponent<ComColorContainer>().currActiveColor
		});
		DataBuff newData = new DataBuff()
		{
			currBuffName = lvoObjectToTouch.GetComponent<ComColorContainer>().currActiveColor,
			timeRemaining = 0.2f
		};
		lvoPlayer.GetComponent<ComBuffs>().allBuffs.Add(newData);


	}


	
	void CheckPlayers()
	{
		for (int j = 0; j < allPlayers.Length; j++)
		{
			if(allPlayers[j] != null)
			{
				ComBuffs lvComBuffs = allPlayers[j].GetComponent<ComBuffs>();
				for(int i = 0; i < lvComBuffs.allBuffs.Count; i++)
				{
					// When buffResetOnColl is set, an expired buff is removed only while
					// ComMovement.collisionObject is set; otherwise it keeps counting below zero.
					if(lvComBuffs.allBuffs[i].timeRemaining < 0)
					{
						if(buffResetOnColl == true)
						{
							if(allPlayers[j].GetComponent<ComMovement>().collisionObject != null)// When player is moving, don't remove buff over time
							{
							
							Game.EventManager.QueueEvent(CEventType.DeactivateBuff, new DataColorActivation()
							                             {
								newObject = allPlayers[j],
								newColor = lvComBuffs.allBuffs[i].currBuffName
							});
							// Returning after a removal ends the whole pass, so at most one buff
							// is removed per frame, and buffs not yet reached are not counted down
							// that frame.
							lvComBuffs.allBuffs.RemoveAt(i);
							return;
							}
						}		
						else // Buff resets when old
						{
						Game.EventManager.QueueEvent(CEventType.DeactivateBuff, new DataColorActivation()
						                             {
							newObject = allPlayers[j],
							newColor = lvComBuffs.allBuffs[i].currBuffName
						});
						print(i);
						lvComBuffs.allBuffs.RemoveAt(i);
						return;
						}
							
					}
						
					lvComBuffs.allBuffs[i].timeRemaining -= Time.deltaTime;
				}
			}
		}


	}
	#endregion

	void HandleYellowBuff(GameObject currPlayer)
	{
	}

	void AddStack(CEvent e)
	{
	}
}
