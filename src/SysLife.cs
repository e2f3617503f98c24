/*
 * Checks every player body on each update. A body below deadDeeps is killed and at once moved to a
 * respawn point, while a player in the Dead state counts currRespawnTime up until it passes
 * respawnTimeMax and then becomes Alive again. Killing the king makes kingDummy the current king
 * and queues KingFallsToDeath. Every kill spawns a particle entity that destroys itself through
 * ObjectSuicide, stuns the player for 4 seconds and hides its visuals on layer 18 for 1.2 seconds.
 * Setup waits for ManualStart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SysLife : GameSystem 
{
	public float deadDeeps;
	
	private GameObject[] players;
	private ComPlayerStats playerStatsCom;
	private ComGameStats gameStatsCom;
	
	private GameObject[] allRespawns;
	
	private bool initProcDone = false;
	
	private Vector3 kingPos;
	private float minDistToKing = 20;
	
	private ComPlayerStats comPlayerStatsKill;
	private ComColorContainer comColorContainerKill;
	
	public GameObject spawnPartiacles;
	public GameObject kingDummy;
	
	public override void InitSystem(Game game)
    {
        base.InitSystem(game);
		this.Game.EventManager.RegisterListener(CEventType.ManualStart,ManualStart);
		this.Game.EventManager.RegisterListener(CEventType.ObjectSuicide,PrepareSuicide);
    }
	
	private void ManualStart(CEvent e){
		gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
		
		players = gameStatsCom.playerStatsHolder;
		// ToArray copies the list as it stands now, so points added later are not seen here.
		allRespawns = gameStatsCom.respawnPoints.ToArray();
		
		initProcDone = true;
	}
	
	public override void UpdateSystem(float dt)
	{
		if(initProcDone){
			base.UpdateSystem(dt);
			
			for(int i = 0; i < players.Length; i++){
				// KillPlayer moves the body to a respawn point right away, so it does not trigger
				// again on the next frame unless that point is also below deadDeeps.
				if(players[i].transform.position.y < deadDeeps){
					KillPlayer(players[i]);
				}
				
				playerStatsCom = players[i].GetComponent<ComPlayerStats>();
				if(playerStatsCom.currPlayerState == ComPlayerStats.PlayerState.Dead){
					if(playerStatsCom.currRespawnTime > playerStatsCom.respawnTimeMax){
					    Respawn(players[i]);
				    }else{
					    // The timer advances with Time.deltaTime rather than the dt passed in.
					    playerStatsCom.currRespawnTime += Time.deltaTime;
				    }
				}
			}
		}
	}
	
	private void KillPlayer(GameObject player){
		comPlayerStatsKill = player.GetComponent<ComPlayerStats>();
		
		comPlayerStatsKill.currPlayerState = ComPlayerStats.PlayerState.Dead;
		
		if(comPlayerStatsKill.currPlayerKRState == ComPlayerStats.PlayerKRState.King){
			// kingDummy stands in as currKing so that SearchViableRespawn still has a position to
			// keep away from.
			gameStatsCom.currKing = kingDummy;
			
			DataSendGO deathData = new DataSendGO();
			deathData.affectedObjects = new GameObject[]{player};
			
			Game.EventManager.QueueEvent(CEventType.KingFallsToDeath,deathData);
		}
		
		player.transform.position = SearchViableRespawn();
	    GameObject newSuicideObj = Instantiate(spawnPartiacles) as GameObject;
		
		newSuicideObj.transform.parent = player.transform;
		// The particle object sits 80 units above the player in local space.
		newSuicideObj.transform.localPosition = new Vector3(0, 80, 0);
		
	    List<int> invincibilityList = new List<int>();
	    invincibilityList.Add(player.GetComponent<Entity>().Id);
		
		Game.EntityManager.AddEntity(newSuicideObj.GetComponent<Entity>());
	    // The entity must be registered before the event is queued, because PrepareSuicide looks
	    // it up by this id.
	    Game.EventManager.QueueEvent(CEventType.ObjectSuicide, new DataSendINT{singleInt = newSuicideObj.GetComponent<Entity>().Id } );
		
		foreach(GameObject obj in player.GetComponent<ComPlayerStats>().allVisuals){
			obj.layer = 18;
		}
		
	    Game.EventManager.QueueEvent(CEventType.Stun,new DataStun{affectedObjects = new GameObject[]{player}, duration = 4, king = gameStatsCom.currKing});
		Game.EventManager.QueueEvent(CEventType.RevealMarkers,new DataSendINT{arrayInt = invincibilityList});
		
		StartCoroutine(RevealSoon(player));
	}
	
	/// <summary>
	/// Puts the visuals back on layer 0 after 1.2 seconds.
	/// </summary>
	IEnumerator RevealSoon(GameObject player){
		yield return new WaitForSeconds(1.2f);
		
		foreach(GameObject obj in player.GetComponent<ComPlayerStats>().allVisuals){
			obj.layer = 0;
		}
	}
	
	private Vector3 SearchViableRespawn (){
		kingPos = gameStatsCom.currKing.transform.position;
		
		int j = 1;
		
		int number = Random.Range(0,allRespawns.Length);
		// A point that is taken or closer than minDistToKing is rerolled, and j caps every
		// reroll. Example: with 5 points, at most 3 rerolls are made.
		while((allRespawns[number].GetComponent<ComRespawn>().taken || (allRespawns[number].transform.position - kingPos).magnitude < minDistToKing) && j < allRespawns.Length-1){
			number = Random.Range(0,allRespawns.Length);
			j++;
		}
		
		// The chosen point is marked taken even when the rerolls ran out without finding a free or
		// distant one.
		allRespawns[number].GetComponent<ComRespawn>().taken = true;
		return allRespawns[number].transform.position;
	}
	
	private void Respawn(GameObject player){
		player.GetComponent<ComPlayerStats>().currPlayerState = ComPlayerStats.PlayerState.Alive;
		player.GetComponent<ComPlayerStats>().currRespawnTime = 0;
	}
	
	private void PrepareSuicide(CEvent e){
		DataSendINT suicideIntData = e.EventData as DataSendINT;
		GameObject suicideObj = Game.EntityManager.GetEntity(suicideIntData.singleInt);
		// The suicide object is destroyed after the lifeTime from its ComSuicide component.
		Destroy(suicideObj, suicideObj.GetComponent<ComSuicide>().lifeTime );
	}
}
