/*
 * Runs a crown-chase game mode in which one player at a time is king, earns score every frame
 * while crowned, and loses the crown when drained by a nearby player or on a fall. InitSystem
 * registers event listeners that drive every state change. UpdateSystem does nothing until
 * ManualStart has loaded players, respawns and the win condition from the ComGameStats on
 * "GameManager" and crowned the start king. MakeKing and MakePeasant are the shared switches that
 * set state, crown, speed and colour, and currKing plus gameStatsCom.currKing track the current
 * king. When a king's score passes winCondition, PrepareStatistics ranks the players and stages
 * the results screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Linq;

/// <summary>
/// SysGamePlayChase.cs
/// Purpose: This system cares about everything, that has to do with the 3rd Game-Idea
/// </summary>

public class SysGamePlayChase : GameSystem 
{
	public GameObject[] players;
	public List<GameObject> respawns;
	/// <summary>
	/// Score threshold copied from ComGameStats; a king wins only when currKRScore is strictly
	/// greater than it.
	/// </summary>
	private float winCondition;
	
	private ComPlayerStats playerStatsCom;
	private ComGameStats gameStatsCom;

	private DataHit hitData;
	private GameObject currObj;
	
	/// <summary>
	/// Gates UpdateSystem: set by ManualStart and cleared by PrepareStatistics, so scoring stops
	/// once the results screen starts.
	/// </summary>
	private bool initProcDone;

	public GameObject prefabParticleSys;
	public GameObject prefabCrown;

	private int accessoryLayer	;
	public float kingStunDuration;
	
	private List<GameObject> currPossibleRespawns = new List<GameObject>();
	public float minRespawnDist = 60f;
	public float maxRespawnDist = 100f;
	public float maxDistToKing	= 10f;
	
	/// <summary>
	/// Updated by MakeKing; KingAdjustCrown and the stun events of ArmObject read it.
	/// </summary>
	public GameObject currKing;
	
    public GUIText[] Scores = new GUIText[4];
	
	// Game Results Variables
	public GameObject[] gameResults;
	public GameObject Darkener;
	public GameObject goToMenue;
	/// <summary>
	/// Distance below which a non-stunned player standing next to the king triggers KingGetsDrained
	/// in CheckPlayerColl.
	/// </summary>
	private float closeRange = 2.1f;
	
	/// <summary>
	/// Placeholder written to gameStatsCom.currKing while the crown lies free after a fall.
	/// </summary>
	public GameObject kingDummy;
	
	// Recover Crown
	private float maxTimeKingRunning = 10.0f;
	
	private List<int> playersSpawnedAway = new List<int>();
	
	/// <summary>
	/// One slot per result rank; PrepareStatistics indexes it by rank, so there must be at least as
	/// many entries as players.
	/// </summary>
	public GameObject[] GameResultPositions = new GameObject[4];

	/// <summary>
    /// This gets called on the start of the simulation.
    /// </summary>
    public override void InitSystem(Game game) 
    {
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.KingGetsDrained, ChangeState);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
		Game.EventManager.RegisterListener(CEventType.ObjectOverload, ArmObject);
		Game.EventManager.RegisterListener(CEventType.KingAdjustingCrown, KingAdjustCrown);
		Game.EventManager.RegisterListener(CEventType.PeasantCrownPickUp, PeasantCrownPickUp);
		Game.EventManager.RegisterListener(CEventType.KingValuablesGather, ValuablesGather);
		Game.EventManager.RegisterListener(CEventType.KingGatherResult, KingGatherResult);
		Game.EventManager.RegisterListener(CEventType.KingLoseObj, DropItem);
		
		Game.EventManager.RegisterListener(CEventType.KingDeliveredPoints, KingDeliveredPoints);
		
		Game.EventManager.RegisterListener(CEventType.KingFallsToDeath, KingFallsToDeath);
    }
	
	private void ManualStart(CEvent e)
	{
		// The whole mode depends on a scene object named "GameManager" that carries ComGameStats.
		gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
		players = gameStatsCom.playerStatsHolder;
		// The start king is looked up in playerController, not in playerStatsHolder, so startKing
		// must be a valid index into that array.
		GameObject[] originalPlayers = gameStatsCom.playerController;
		respawns = gameStatsCom.respawnPoints;
		winCondition = gameStatsCom.winCondition;
		
		accessoryLayer = LayerMask.NameToLayer("Accessory");
		
		// Every crown is hidden first, so only the one MakeKing turns on is visible.
		foreach(GameObject player in players)
		{
			player.GetComponent<ComPlayerStats>().playerCrown.SetActive(false);
		}
		
		MakeKing(originalPlayers[gameStatsCom.startKing].GetComponent<ComPlayerStats>());
		
		// Set last, so UpdateSystem never runs against unloaded players or stats.
		initProcDone = true;
	}
	
	/// <summary>
    /// This gets called every update for this system.
    /// Parameters:     dt - The change in time since the last call (supplied by Game)
    /// </summary>
    public override void UpdateSystem(float dt) 
    {
		if(initProcDone)
		{
			base.UpdateSystem(dt);
			
			if(players.Length > 0)
			{
				// Each player in the King state refreshes gameStatsCom.currKing, checks drains
				// against the others and gains score. The loop finishes the current frame even
				// after PrepareStatistics has run.
				for(int i = 0; i < players.Length; ++i)
				{
					if(players[i].GetComponent<ComPlayerStats>().currPlayerKRState == ComPlayerStats.PlayerKRState.King)
					{
						gameStatsCom.currKing = players[i];
						CheckPlayerColl(players[i], i);
						UpdateScoresOverTime(i);
						
						if(players[i].GetComponent<ComPlayerStats>().currKRScore > winCondition)
						{
							PrepareStatistics();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Freezes input and ranks players by score, highest first. Then it pauses player animation and
	/// moves each player onto its result position, scaled by rank. Input unfreezes after 3.5
	/// seconds, and the menu object appears at the same moment.
	/// </summary>
	private void PrepareStatistics()
	{
		initProcDone = false;
		Game.EventManager.QueueEvent(CEventType.FreezeInput, null);
		
		// gameResults is the same array as players, so the sort below also reorders players.
		gameResults = players;
		Darkener.SetActive(true);
		
		for(int i = 0; i < gameResults.Length ; i++)
		{
			print("Player " + gameResults[i].GetComponent<ComPlayerStats>().playerName + " has the score : " + gameResults[i].GetComponent<ComPlayerStats>().currKRScore);
			
			// Bubble pass that carries the highest remaining score up to index i. For scores [3,
			// 9, 5], the first outer pass gives [9, 3, 5] and the next gives [9, 5, 3].
			for (int j = gameResults.Length - 1; j > i; j--)
			{
				if (gameResults[j - 1].GetComponent<ComPlayerStats>().currKRScore < gameResults[j].GetComponent<ComPlayerStats>().currKRScore)
				{
					GameObject temp = gameResults[j];
					gameResults[j] = gameResults[j - 1];
					gameResults[j - 1] = temp;
				}
			}
		}
		
		Game.EventManager.QueueEvent(CEventType.SessionOver, null);
		
		Game.SystemManager.PauseSystem(Game.SystemManager.GetSystem<SysPlayerAnim>());
		
		for(int i = 0; i < gameResults.Length; i++) 
		{
			gameResults[i].transform.position = GameResultPositions[i].transform.position;
			// Turns the parent of the first visual 180 degrees about Y so the figure faces the
			// other way.
			gameResults[i].GetComponent<ComColorContainer>().visualContainer[0].transform.parent.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
			
			foreach (Transform child in gameResults[i].GetComponentsInChildren<Transform>()) 
			{
				// Moves the whole hierarchy to the GUI layer so the result figures render on that
				// layer.
				child.gameObject.layer = LayerMask.NameToLayer("GUI");
			}
			
			// Rank-based size: first place ×4.0, second ×3.2, third ×2.4, fourth ×1.6. The factor
			// multiplies the current scale.
			gameResults[i].transform.localScale *= (4.0f - 0.8f * i);
			gameResults[i].GetComponentInChildren<Animation>().Stop();
		}
		
		Game.EventManager.FireDelayed(3.5f, CEventType.UnfreezeInput, null);
		// The 3.5-second wait matches the UnfreezeInput delay, so the menu object appears as input
		// returns.
		StartCoroutine(WaitForFinalThing());
	}
	
	IEnumerator WaitForFinalThing ()
	{
		yield return new WaitForSeconds(3.5f);
		FinalThing();
	}
	
	private void FinalThing ()
	{
		goToMenue.SetActive(true);
	}
	
	private void KingAdjustCrown(CEvent e)
	{
		// Resets the king's kingToFastTime counter whenever the king is moving faster than 0.2
		// units per second at the moment the event arrives.
		if (currKing.GetComponent<CharacterController>().velocity.magnitude > 0.2f)
		{
			currKing.GetComponent<ComPlayerStats>().kingToFastTime = 0.0f;
		}
	}
	
	private void KingCrownProblem(GameObject king)
	{
		if (king.GetComponent<CharacterController>().velocity.magnitude > 0.2f)
		{
			king.GetComponent<ComPlayerStats>().kingToFastTime += Time.deltaTime;
		}
		
		if (king.GetComponent<ComPlayerStats>().kingToFastTime > maxTimeKingRunning)
		{
			MakePeasant(king.GetComponent<ComPlayerStats>());

			Physics.IgnoreLayerCollision(accessoryLayer, king.GetComponent<ComMovement>().currLayerMask, true);
			
			Vector3 spawnPos = new Vector3(king.transform.position.x, king.transform.position.y + 1.5f, king.transform.position.z);
			
			GameObject newInstance = Instantiate(prefabCrown, spawnPos, Quaternion.identity) as GameObject;
			newInstance.rigidbody.isKinematic = false;
			
			KingGetsStunned(king);
		}
	}
	
	/// <summary>
	/// Handles a king's fall: that player is demoted, and a fresh kinematic crown is placed at a
	/// random crown respawn point, since the int Random.Range excludes Count. gameStatsCom.currKing
	/// points at kingDummy until the next MakeKing, because no player is left in the King state for
	/// UpdateSystem to pick up. LoseCrownSpawned then announces the new crown.
	/// </summary>
	private void KingFallsToDeath (CEvent e)
	{
		DataSendGO thisData = e.EventData as DataSendGO;
		GameObject king = thisData.affectedObjects[0];
		MakePeasant(king.GetComponent<ComPlayerStats>());

		Vector3 spawnPos = gameStatsCom.crownRespawnPoints[UnityEngine.Random.Range(0, gameStatsCom.crownRespawnPoints.Count)].transform.position;
		
		GameObject newInstance = Instantiate(prefabCrown) as GameObject;
		newInstance.transform.position = spawnPos;
		newInstance.rigidbody.isKinematic = true;
		
		gameStatsCom.currKing = kingDummy;
	
		Game.EventManager.QueueEvent(CEventType.LoseCrownSpawned, new DataSendGO{affectedObjects = new GameObject[] {newInstance}});
	}
	
	private void KingGetsStunned(GameObject king)
	{
		king.GetComponent<ComPlayerStats>().kingToFastTime = 0.0f;
		Game.EventManager.QueueEvent(CEventType.Stun, new DataStun { affectedObjects = new GameObject[] {king}, duration = kingStunDuration});
		StartCoroutine(WaitKingStunDuration(kingStunDuration, king));
	}
	
	IEnumerator WaitKingStunDuration (float duration, GameObject king)
    {
        yield return new WaitForSeconds(duration);
		Physics.IgnoreLayerCollision(accessoryLayer, king.GetComponent<ComMovement>().currLayerMask, false);
    }
	
	/// <summary>
	/// Score grows by Time.deltaTime each frame, so one second as king adds 1.0 on top of any
	/// valuables. UpdateScore carries the entity Id so listeners can look up the player.
	/// </summary>
	private void UpdateScoresOverTime(int king)
	{

		players[king].GetComponent<ComPlayerStats>().currKRScore += Time.deltaTime;
		Game.EventManager.QueueEvent(CEventType.UpdateScore, new DataSendINT{singleInt = players[king].GetComponent<Entity>().Id});
	}
	
	/// <summary>
	/// Handles KingGetsDrained as queued by CheckPlayerColl: idObject is the current king's entity
	/// Id and colObject is the draining player. The new king is crowned before the old one is
	/// demoted.
	/// </summary>
	private void ChangeState(CEvent e)
	{
		DataColorChange thisData = e.EventData as DataColorChange;
		ComPlayerStats oldKing = Game.EntityManager.GetEntity(thisData.idObject).GetComponent<ComPlayerStats>();
		ComPlayerStats newKing = thisData.colObject.GetComponent<ComPlayerStats>();
		
		MakeKing(newKing);
		
		// Only objects tagged "Player" are demoted.
		if (oldKing.gameObject.tag == "Player")
		{
			MakePeasant(oldKing);
		}

		print("stun old king Now");
		// The dethroned player is stunned for 2 seconds, and the event also carries the new king.
		Game.EventManager.QueueEvent(CEventType.Stun, new DataStun { affectedObjects = new GameObject[] {oldKing.gameObject}, duration = 2.0f, king = newKing.gameObject});
	}

	/// <summary>
	/// Get all players within King-Range
	/// Get all avaialble RespawnPoints within Range
	/// Choose Random Respawnpos
	/// Spawn away
	/// </summary>
	private void SpawnAway(ComPlayerStats kingStats)
	{
		playersSpawnedAway.Clear();
		
		List<GameObject> affectedPlayers = new List<GameObject>();
		
		for(int i = 0; i < players.Length; i++)
		{
			print("PlayersNear");
			if(players[i].GetComponent<ComPlayerStats>().playerName != kingStats.playerName)
			{
				Vector3 posPlayerDist = kingStats.transform.position - players[i].transform.position;
				print(posPlayerDist.magnitude);
				
				if(posPlayerDist.magnitude < maxDistToKing)
				{
					print("Player");
					currPossibleRespawns.Clear();
					foreach(GameObject respawn in respawns)
					{	
						
						Vector3 posDist = respawn.transform.position - kingStats.transform.position;
						float dist = posDist.magnitude;
						
						if(dist < maxRespawnDist && dist > minRespawnDist && !respawn.GetComponent<ComRespawn>().taken)
						{
							currPossibleRespawns.Add(respawn);
							respawn.renderer.enabled = true;
							respawn.GetComponent<ComRespawn>().taken = true;
						}
						
					}
					
					Debug.Log("SpawnAWAY");
					
					StartCoroutine(DebugFindRespawns(currPossibleRespawns));
					
					if(currPossibleRespawns.Count > 0)
					{
						int randomRange = UnityEngine.Random.Range(0, currPossibleRespawns.Count);
						
						players[i].transform.position = currPossibleRespawns[randomRange].transform.position;
						
						playersSpawnedAway.Add(players[i].GetComponent<Entity>().Id);
						affectedPlayers.Add(players[i]);
					}
					else
					{
						players[i].transform.position = respawns[UnityEngine.Random.Range(0, respawns.Count)].transform.position;
					}
				}
			}
		}
		
		Game.EventManager.QueueEvent(CEventType.RevealMarkers, new DataSendINT
				{
					arrayInt = playersSpawnedAway
				});
		
		Game.EventManager.QueueEvent(CEventType.Stun, new DataStun { affectedObjects = affectedPlayers.ToArray(), duration = 1.2f});
	}
	
	IEnumerator DebugFindRespawns(List<GameObject> currPossibleRespawns) 
    {
		yield return new WaitForSeconds(3.0f);
		
		foreach(GameObject obj in currPossibleRespawns)
		{
			obj.renderer.enabled = false;
			obj.GetComponent<ComRespawn>().taken = false;
		}
    }
	
	/// <summary>
	/// The first affected object of the event becomes king.
	/// </summary>
	private void PeasantCrownPickUp(CEvent e)
	{
		DataSendGO thisData = e.EventData as DataSendGO;
		
		MakeKing(thisData.affectedObjects[0].GetComponent<ComPlayerStats>());
	}
	
	/// <summary>
	/// Puts a player into the King state: crown and king effect on, speed set to baseMoveSpeed ×
	/// kingSpeedBoost, and colour set to never, which DetermineColor maps to gray. NewKing and
	/// ObjectsChangeColor are queued before currKing is updated.
	/// </summary>
	private void MakeKing(ComPlayerStats newKing)
	{
		newKing.currPlayerKRState = ComPlayerStats.PlayerKRState.King;
		
		newKing.playerCrown.SetActive(true);
		
		newKing.GetComponent<ComMovement>().moveSpeed = newKing.GetComponent<ComMovement>().baseMoveSpeed * gameStatsCom.kingSpeedBoost;
		
		newKing.GetComponent<ComColorContainer>().currActiveColor = ComColorContainer.Color.never;
		
		newKing.kingEffect.SetActive(true);
		
		Game.EventManager.QueueEvent(CEventType.NewKing, null);
		
		Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, new DataColorChange
		{
			colObject = newKing.GetComponent<ComColorContainer>(),
			idObject = newKing.GetComponent<Entity>().Id
		});
		
		currKing = newKing.gameObject;
	}
	
	/// <summary>
	/// Reverses MakeKing: Peasant state, crown and effect off, speed back to baseMoveSpeed, and
	/// colour reset to the first entry of the player's colour container. MakePeasant sends an
	/// ObjectsChangeColor event but no NewKing event.
	/// </summary>
	private void MakePeasant(ComPlayerStats newPeasant)
	{
		newPeasant.currPlayerKRState = ComPlayerStats.PlayerKRState.Peasant;
		
		newPeasant.playerCrown.SetActive(false);
		
		newPeasant.GetComponent<ComColorContainer>().currActiveColor = newPeasant.GetComponent<ComColorContainer>().container[0];
		
		Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, new DataColorChange
		{
			colObject = newPeasant.GetComponent<ComColorContainer>(),
			idObject = newPeasant.GetComponent<Entity>().Id
		});
		
		newPeasant.kingEffect.SetActive(false);

		newPeasant.GetComponent<ComMovement>().moveSpeed = newPeasant.GetComponent<ComMovement>().baseMoveSpeed;
	}
	
	/// <summary>
	/// Handles ObjectOverload for the hit object. It runs a bouncing 0.08-second ease-in pulse on
	/// the object's overload child, tinted with the object's active colour, while the main visual
	/// turns white. The overload child is then turned off after 0.3 seconds. Every other
	/// non-stunned player near the object is stunned for 1.5 seconds.
	/// </summary>
	private void ArmObject(CEvent e)
	{
		// hitData and currObj are fields, so each new ObjectOverload event overwrites them.
		hitData = e.EventData as DataHit;
		
		currObj = hitData.objHit;
		GameObject player = hitData.player;
		
		CustomAnimation currAnimation;
		currAnimation = currObj.GetComponent<CustomAnimation>();
		
		currAnimation.ResetData();
		currAnimation.bounce = true;
		currAnimation.duration = 0.08f;
		currAnimation.easeType = Easing.EaseType.easeInSine;
		
		Vector3 scaleVector;
		
		Vector3 currObjSize = currAnimation.GetComponent<BoxCollider>().size;
		
		// This gives the relative growth that adds 4 units to each horizontal side. For example,
		// with size.x = 2: (4+2)/2 = 3, and subtracting one leaves 2, so the width grows by 200%.
		// Y starts at 1 and is 0 after the subtraction, so height is never animated.
		scaleVector = new Vector3((4.0f + currObjSize.x) / currObjSize.x, 1, (4.0f + currObjSize.z) / currObjSize.z);
		scaleVector -= Vector3.one;
		
		currAnimation.scaleVector = scaleVector;
		currAnimation.animationTransform = currObj.GetComponent<ComColorContainer>().overloadObj.transform;
		
		currObj.GetComponent<ComColorContainer>().overloadObj.SetActive(true);
		currObj.GetComponent<ComColorContainer>().overloadObj.renderer.material.color = DetermineColor(currObj.GetComponent<ComColorContainer>().currActiveColor);
		print(currObj.GetComponent<ComColorContainer>().visualContainer[0].renderer.material.color);
		currObj.GetComponent<ComColorContainer>().visualContainer[0].renderer.material.color = gameStatsCom.white;
		currAnimation.Animate();
		
		// After 0.3 seconds the main visual takes the overload child's colour and the child is
		// deactivated.
		StartCoroutine(DelayedActivation(0.3f, currObj.GetComponent<ComColorContainer>().overloadObj, currObj, false));

		float distX = 0f, distZ = 0f, stunRange = 2.5f;
		
		foreach(GameObject collPlayer in players)
		{
			// The player who hit the object and players already stunned are skipped.
			if (collPlayer != player && !collPlayer.GetComponent<ComMovement>().isStunned)
			{
				// Get distance - substract half of collider, have to add margin
				distX = Mathf.Abs(currObj.transform.position.x - collPlayer.transform.position.x) - (currObj.GetComponent<BoxCollider>().size.x / 2.0f);
				// Per-axis gap from the box edge: with the object at x=0 and size.x=2, a player at
				// x=3 has distX=3−1=2. Both gaps must be under stunRange, so the stun area is a
				// rectangle 2.5 units beyond each edge.
				distZ = Mathf.Abs(currObj.transform.position.z - collPlayer.transform.position.z) - (currObj.GetComponent<BoxCollider>().size.z / 2.0f);
			
				if (distX < stunRange && distZ < stunRange)
				{
					Game.EventManager.QueueEvent(CEventType.Stun, new DataStun {affectedObjects = new GameObject[] {collPlayer}, duration = 1.5f, king = currKing});
				}
			}
		}
	}
	
	/// <summary>
	/// Maps a colour enum value to a colour from ComGameStats; values not listed fall through to
	/// Color.green.
	/// </summary>
	private Color DetermineColor (ComColorContainer.Color searchedColor) 
	{
		Color result;
		
		switch (searchedColor) 
		{
			case ComColorContainer.Color.magenta:	result = gameStatsCom.magenta; 		break;
			
			case ComColorContainer.Color.cyan:		result = gameStatsCom.cyan; 		break;
			
			case ComColorContainer.Color.yellow:	result = gameStatsCom.yellow; 		break;
			
			case ComColorContainer.Color.black:		result = gameStatsCom.black; 		break;
			
			case ComColorContainer.Color.purple:	result = gameStatsCom.cyan; 		break;
			case ComColorContainer.Color.never:		result = gameStatsCom.gray; 		break;
			
			case ComColorContainer.Color.gold:		result = gameStatsCom.gold; 		break;
			
			case ComColorContainer.Color.white:		result = gameStatsCom.white; 		break;
				
			default:							result = Color.green; 			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// After the delay, copies obj's material colour onto the first visual of otherObj, then sets
	/// obj active or inactive according to state.
	/// </summary>
	IEnumerator DelayedActivation (float duration, GameObject obj, GameObject otherObj, bool state) 
    {
        yield return new WaitForSeconds(duration);
		otherObj.GetComponent<ComColorContainer>().visualContainer[0].renderer.material.color = obj.renderer.material.color;
		obj.SetActive(state);
    }
	
	IEnumerator WaitForBombArm (float duration, GameObject king) 
    {
        yield return new WaitForSeconds(duration);
		currObj.GetComponent<ComBomb>().currObjectState = ComBomb.ObjectStates.Bomb;
    }
	
	/// <summary>
	/// Adds the collected value to the player's score and queues UpdateScore with the player's
	/// entity Id.
	/// </summary>
	private void ValuablesGather(CEvent e)
	{
		DataValuablesGather thisData = e.EventData as DataValuablesGather;
		
		thisData.player.GetComponent<ComPlayerStats>().currKRScore += thisData.objValue;
		Game.EventManager.QueueEvent(CEventType.UpdateScore, new DataSendINT{singleInt = thisData.player.GetComponent<Entity>().Id});
	}
	
	private void KingDeliveredPoints(CEvent e)
	{
		DataCollisionResult thisData = e.EventData as DataCollisionResult;
		print("Delieverd Points");
		
		// Unity's Destroy takes effect at the end of the frame, so heldItem and its ComValuables
		// can still be read in the event built below.
		Destroy(thisData.requestingObj.GetComponent<ComPlayerStats>().heldItem);
		// The score itself is added by ValuablesGather when this queued KingValuablesGather event
		// is handled.
		Game.EventManager.QueueEvent(CEventType.KingValuablesGather, new DataValuablesGather
		{
			objValue = thisData.requestingObj.GetComponent<ComPlayerStats>().heldItem.GetComponent<ComValuables>().value,
			player = thisData.requestingObj
		});
	}
	
	private void KingGatherResult(CEvent e)
	{
		DataCollisionResult thisData = e.EventData as DataCollisionResult;
		
		// foundObj is attached to the bone of the requesting player.
		PickUpItem(thisData.foundObj, thisData.requestingObj.GetComponent<ComPlayerStats>());
	}
	
	private void PickUpItem(GameObject item, ComPlayerStats playerStats)
	{
		playerStats.heldItem = item;
		item.transform.parent = playerStats.itemBone.transform;
		item.transform.localPosition = Vector3.zero;
		// The collider is disabled and made a trigger while carried, and the Rigidbody of an
		// earlier drop is removed so the item stays on the bone. DropItem reverses all three and
		// adds a Rigidbody so the item falls.
		item.collider.enabled = false;
		item.collider.isTrigger = true;
		Destroy(item.rigidbody);
	}

	/// <summary>
	/// Needs a held item: heldItem is read and its transform used without a null check. The item is
	/// unparented where it is and gets a new Rigidbody so it falls.
	/// </summary>
	private void DropItem(CEvent e)
	{
		DataSendGO thisData = e.EventData as DataSendGO;
		ComPlayerStats player = thisData.affectedObjects[0].GetComponent<ComPlayerStats>();
		GameObject item = player.heldItem;
		player.heldItem = null;
		item.transform.parent = null;
		item.collider.enabled = true;
		item.collider.isTrigger = false;
		item.AddComponent<Rigidbody>();
	}
	
	/// <summary>
	/// Queues one KingGetsDrained for each other, non-stunned player closer than closeRange to the
	/// king. Several players within range in the same frame each queue their own event.
	/// </summary>
	private void CheckPlayerColl(GameObject king, int iKing)
	{
		for(int i = 0; i < players.Length; i++)
		{
			if(i != iKing)
			{	
				Vector3 distance = king.transform.position - players[i].transform.position;
				
				// Stunned players cannot drain, so a freshly dethroned and stunned king cannot
				// take the crown straight back.
				if(distance.magnitude < closeRange && !players[i].GetComponent<ComMovement>().isStunned)
				{
					Game.EventManager.QueueEvent(CEventType.KingGetsDrained, new DataColorChange
					{
						idObject = king.GetComponent<Entity>().Id,
						colObject = players[i].GetComponent<ComColorContainer>()
					});
				}
			}
		}
	}
}
