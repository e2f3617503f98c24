/*
 * Handles a PlayerAttemptColorChange event by finding the Level-layer collider nearest the player
 * within 5 units. It reports that collider, together with the player, as a PlayerHits event;
 * nothing is sent when none is in range.
 */
using UnityEngine;

public class SysAim : GameSystem {
	
	private GameObject playerGraphicsContainer, currCrossHair;
	public float distOfCrossHair = 0;
	GameObject objHitbyRay;
	DataInputMovement inputData;
	GameObject player;
	Vector3 vecMousePosAdjust;
	GameObject collObject;
	
	
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.PlayerAttemptColorChange, CheckSurroundings);
	}
	
	void CheckSurroundings(CEvent e)
	{
		DataAim lvdAimData = e.EventData as DataAim;

		Vector3 lVec3PlayerPos = lvdAimData.player.transform.position; //Player Position
		float lfSphereSize = 5f;// Bubble around Player
		int layerMask =  1 << LayerMask.NameToLayer("Level"); 
		Collider[] lcoCollObjects = Physics.OverlapSphere (lVec3PlayerPos, lfSphereSize, layerMask);
		// With nothing in reach there is nothing to hit.
		if(lcoCollObjects.Length == 0)
		{
			return;
		}
		//Detetecing Environment that needs to be colored
		Collider lcoOptCollider = lcoCollObjects[0];
		for (int i = 0; i < lcoCollObjects.Length; i++)
		{
			if(lcoCollObjects [i] != null)
			{
				// Distance is measured to each collider's transform position. Ties keep the
				// earlier collider because the comparison is strict; for example, colliders at 3
				// and 2 units leave the one at 2.
				if(Vector3.Magnitude(lVec3PlayerPos - lcoOptCollider.transform.position) > Vector3.Magnitude(lVec3PlayerPos-lcoCollObjects[i].transform.position) )
				{
					lcoOptCollider = lcoCollObjects[i];
				}
			}
		}
		
		Game.EventManager.QueueEvent(CEventType.PlayerHits, new DataCollisionResult()
		                             {
			foundObj = lcoOptCollider.gameObject,
			requestingObj = lvdAimData.player
		});
	}
}
