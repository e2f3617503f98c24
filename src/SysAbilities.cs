/*
 * Runs player abilities and timed level refills once the match starts. InitSystem subscribes to
 * action input and ManualStart. ManualStart collects spawners, respawn points and colorable
 * objects, fills any spawner found empty, optionally starts the timed color refill, and then
 * enables the per-frame spawner and respawn checks in UpdateSystem. Action input becomes queued
 * events that depend on whether the player is King or Peasant, and is gated by a global cooldown
 * and by per-button re-arm flags. Spawner refills and respawn unlocks run as coroutines so they
 * happen after their delays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SysAbilities : GameSystem {

	private GameObject[] colorRefillObjects;
	private GameObject[] allSpawner;
	private ComGameStats gameStatsCom;
	private GameObject[] allRespawns;
	/// <summary>
	/// timeFrameColorRefill is the number of seconds between random recolor passes, and
	/// randomColorObjCount is how many distinct colorables each pass recolors.
	/// </summary>
	private float timeFrameColorRefill = 10; int randomColorObjCount = 5;
	/// <summary>
	/// Set at the end of ManualStart; until then UpdateSystem skips CheckSpawners, whose arrays are
	/// only assigned in ManualStart.
	/// </summary>
	private bool initProcDone = false;
	public bool randomColorOverTime = false;
	
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.SendAction, HandleActionInput);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
	}

	void ManualStart(CEvent e)
	{
		GameObject[] lvoColorables = GameObject.FindGameObjectsWithTag("Colorable");
		allSpawner = GameObject.FindGameObjectsWithTag("Spawner");
		gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
		allRespawns = gameStatsCom.respawnPoints.ToArray();
		colorRefillObjects = lvoColorables;



		// A spawner found empty here is marked filled and filled at once, without the respawnTime
		// delay that CheckSpawners applies.
		foreach (GameObject lvoSpawner in allSpawner)
		{
			ComSpawner lvco = lvoSpawner.GetComponent<ComSpawner>();
			if(!lvco.isFilled)
		    {
		        lvco.isFilled = true;
		        SpawnerActivate(lvco);
		    }
		}
		if(randomColorOverTime == true)
		{
		StartCoroutine(WaitForColorRefill());
		}
		initProcDone = true;
	}

	
	public override void UpdateSystem(float dt)
	{
		if(initProcDone == true)
		{
		base.UpdateSystem(dt);
		CheckSpawners();

		}
	}
	
	void HandleActionInput(CEvent e)
	{
		DataInputAction lvdInputData = e.EventData as DataInputAction;
		GameObject lvoPlayer = lvdInputData.player;
		ComAbilities lvcoAbilities = lvoPlayer.GetComponent<ComAbilities>();
		ComPlayerStats lvcoPlayerStats = lvoPlayer.GetComponent<ComPlayerStats>();
		ComMovement lvcoMovement = lvoPlayer.GetComponent<ComMovement>();
		// Input from dead or stunned players is ignored, even a button release, so the ability
		// stays disarmed until a later release is seen.
		if (lvcoPlayerStats.currPlayerState != ComPlayerStats.PlayerState.Dead && lvcoMovement.isStunned == false)
		{

		// canColor and canInteract are re-armed only on release and cleared on use, so holding a
		// button fires its ability once.
		if(lvdInputData.buttonColRelease == true)
		{
			lvcoAbilities.canColor = true;
		}
		if(lvdInputData.interactRelease == true)
		{
			lvcoAbilities.canInteract = true;
		}

		// Abilities fire only while globalCD exceeds globalCDMax. Every use sets globalCD to 0, so
		// using either ability blocks both until the cooldown passes again.
		if(lvcoAbilities.globalCD > lvcoAbilities.globalCDMax)
		{
		
		if(lvcoPlayerStats.currPlayerKRState == ComPlayerStats.PlayerKRState.King)
		{
			if((lvdInputData.buttonCol && lvcoAbilities.canColor) || (lvdInputData.buttonCol1adv && lvcoAbilities.canColor))
			{
				lvcoAbilities.canColor = false;
				lvcoAbilities.globalCD = 0.0f;
				Game.EventManager.QueueEvent(CEventType.KingAdjustingCrown, null);
		
			}

			if(lvcoAbilities.canInteract && lvdInputData.interact)
			{
				lvcoAbilities.canInteract = false;
				lvcoAbilities.globalCD = 0;
				KingInteraction(lvoPlayer);

			}
		}
		else if(lvcoPlayerStats.currPlayerKRState == ComPlayerStats.PlayerKRState.Peasant)// if it is a player, DO PlayerColoring SuperSoldier Coloring
		{
			if((lvdInputData.buttonCol && lvcoAbilities.canColor) || (lvdInputData.buttonCol1adv && lvcoAbilities.canColor))
			{
				
				lvcoAbilities.canColor = false;
				lvcoAbilities.globalCD = 0.0f;


				// The result comes back as a PlayerHits event. Only objects tagged Colorable on
				// the Level or Yellow layers within 8 units are searched.
				Game.EventManager.QueueEvent(CEventType.SearchCollisionNearest, new DataCollisionSearch()
				{
					radius = 8.0f,
					searchingObj = lvoPlayer,
					returnEvent = CEventType.PlayerHits,
					layer = (1<<LayerMask.NameToLayer("Level")) | (1<<LayerMask.NameToLayer("Yellow")),
					tag = "Colorable"
				});
			}

			/*SuperSoldier Revaeling*/
			if(lvcoAbilities.canInteract && lvdInputData.interact)
			{
				print("reveal");
				//Will throw event that is sended to SuperSoldier.
				lvcoAbilities.canInteract = false;
				lvcoAbilities.globalCD = 0;

				// The player's own Entity Id goes out in a one-element list, then its container is
				// set to white and announced through ObjectsChangeColor.
				List<int> lvlintListOfIDs = new List<int>();
				lvlintListOfIDs.Add(lvoPlayer.GetComponent<Entity>().Id);
				Game.EventManager.QueueEvent(CEventType.LoseColor, new DataSendINT()
				                             {
					arrayInt = lvlintListOfIDs
				});

				DataColorChange lvdColorChange = new DataColorChange();
				
                ComColorContainer lvcoColorContainer = lvoPlayer.GetComponent<ComColorContainer>();
                lvcoColorContainer.currActiveColor = ComColorContainer.Color.white;

				lvdColorChange.idObject = lvoPlayer.GetComponent<Entity>().Id;
				lvdColorChange.colObject = lvcoColorContainer;
				Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor,lvdColorChange);
			}
		}
	}
		}
	}

		

	void KingInteraction (GameObject player)
	{
		// An empty-handed King searches 5 units for Valuables, answered by KingGatherResult; a
		// King holding an item searches for a Dropzone, answered by KingDeliveredPoints.
		if(player.GetComponent<ComPlayerStats>().heldItem == null)
		{
			Game.EventManager.QueueEvent(CEventType.KingGatherTry, new DataCollisionSearch()
			                             {
				searchingObj = player,
				radius = 5.0f,
				tag = "Valuables",
				returnEvent = CEventType.KingGatherResult
			});
			print ("Try a PickUp");
		}
			else
			{
			Game.EventManager.QueueEvent(CEventType.SearchCollisionForTag, new DataCollisionSearch()
			{
				searchingObj = player,
				radius= 5.0f,
				tag = "Dropzone",
				returnEvent = CEventType.KingDeliveredPoints
			});
		
		}
		}
	
	IEnumerator WaitForColorRefill()
	{
		// The flag is checked only before each wait, so clearing it still lets one pending refill
		// run when the wait ends.
		while(randomColorOverTime == true)
		{
		yield return new WaitForSeconds(timeFrameColorRefill);
		RefillColor();
		}
	}

	void CheckSpawners()
	{
		//Spawner
		
		foreach (GameObject lvoSpawner in allSpawner)
		{
			ComSpawner lvco = lvoSpawner.GetComponent<ComSpawner>();
		    // Marking the spawner filled before the delay stops later frames from starting a
		    // second wait for it.
		    if(!lvco.isFilled)
		    {
		        lvco.isFilled = true;
		        StartCoroutine(SpawnerWait(lvco.respawnTime,lvco));
		    }
		}
		
		//Respawn
		foreach (GameObject lvoRespawn in allRespawns)
		{
			ComRespawn lvcoRespawn = lvoRespawn.GetComponent<ComRespawn>();
			// A taken point whose linked container is not yellow starts one unlock wait; the
			// unlocking flag stops later frames from starting another.
			if(lvcoRespawn.taken == true && lvcoRespawn.linkedColorContainer.currActiveColor != ComColorContainer.Color.yellow)
			{
				if(lvcoRespawn.unlocking == false)
				{
				print("Because Respawn was taken" + lvcoRespawn.taken + "and color was " + lvcoRespawn.linkedColorContainer.currActiveColor + " instead of yellow");
				StartCoroutine(WaitToUnlockRespawn(lvcoRespawn.respawnLockTime,lvcoRespawn));
				}
			}


		}

		

	}
		
	IEnumerator WaitToUnlockRespawn(float respawnLockTime, ComRespawn respawnCom)
	{
		// unlocking is cleared on both outcomes, so after a failed unlock the next frame can start
		// a fresh wait.
		respawnCom.unlocking = true;
		yield return new WaitForSeconds(respawnLockTime);
		// Rechecked after the wait; if the point is yellow at this moment, it stays taken until
		// a later wait finds its ground no longer yellow.
		if(respawnCom.linkedColorContainer.currActiveColor != ComColorContainer.Color.yellow)
		{
		print("Unlocked " + respawnCom.linkedColorContainer.name);
		respawnCom.taken = false;
		respawnCom.unlocking = false;
		}
		else
		{
		print("Color missmatch for unlock");	
		respawnCom.unlocking = false;
		}
	}
	
	IEnumerator SpawnerWait(float respawnTime, ComSpawner currSpawner)
	{
		yield return new WaitForSeconds(respawnTime);
		SpawnerActivate (currSpawner);
	}
	void SpawnerActivate(ComSpawner currSpawner)
	{
		// The spawned object is placed at its spawner, parented to it, and registered with the
		// EntityManager.
		var lvDeployingObj = Instantiate(currSpawner.deployingObj) as GameObject;
		lvDeployingObj.transform.position = (currSpawner.transform.position);
		lvDeployingObj.transform.parent = currSpawner.transform;
		Game.EntityManager.AddEntity(lvDeployingObj.GetComponent<Entity>());
	}
		
		
	void RefillColor()
	{
		List<int> lvlintPickedObjects = new List<int>();
		DataColorChange lvdColorChange = new DataColorChange();

		// Indices are redrawn until an unused one comes up, so each pass recolors distinct
		// objects, capped by the object count: with 3 colorables and a count of 5, all 3 are
		// recolored.
		for(int i=0; i < randomColorObjCount && i < colorRefillObjects.Length;)
		{
			int iRand = Random.Range(0,colorRefillObjects.Length);
			do
			{
				iRand = Random.Range(0,colorRefillObjects.Length);
			}
			while (lvlintPickedObjects.Contains(iRand));
			lvlintPickedObjects.Add(iRand);
			
			ComColorContainer lvColor = colorRefillObjects[iRand].GetComponent<ComColorContainer>();
			lvColor.currActiveColor = GetRandomEnum<ComColorContainer.Color>();

			// The container list's first slot mirrors the new active color and is added if the
			// list is empty.
			if(lvColor.container.Count == 0)
			{
				lvColor.container.Add (lvColor.currActiveColor);
			}
			else
			{
				lvColor.container[0] = lvColor.currActiveColor;
			}

			lvdColorChange.colObjects.Add(lvColor);
			lvdColorChange.idObjects.Add(colorRefillObjects[iRand].GetComponent<Entity>().Id);
			i=i+1;
		}
		
		// All recolored containers and their Ids go out together in one event, in matching order.
		Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, lvdColorChange);
	}
	
	private static T GetRandomEnum<T>()
	{
		System.Array values = System.Enum.GetValues(typeof(T));
		// An integer Random.Range excludes its upper bound, so only the first three declared
		// values of T can be returned.
		return (T)values.GetValue(Random.Range(0,3));
	}	
}
