/*
 * Moves each player's camera toward a point behind that player every frame after ManualStart.
 * Cameras and players are paired by array index from ComGameStats, so each non-null camera needs a
 * player at the same index. The per-camera velocity arrays keep each camera's damping state
 * separate between frames.
 */
using UnityEngine;

public class SysCamera : GameSystem {
	
	private ComGameStats gameStatsCom;
	private GameObject[] playerBodys = new GameObject[4];
	private GameObject[] allCameras = new GameObject[4];
	private ComCamera cameraCom;
	private float camLookForward = 6.5f, camResetThresholdMax = 1.2f; 
	private Vector2 camDistance = new Vector2(150,20), smoothTimeZ = new Vector2( 1.5f, 2.95f), smoothTimeY = new Vector2(0.08f, 0.19f), smoothTimeX = new Vector2(0.5f, 0.65f);
	private float [] xVelocity = new float[4], yVelocity = new float [4], zVelocity = new float[4];
	private Vector3 currCamPosition, newCamPosition, smoothCamPos = new Vector3();
	private bool initProcDone = false;
	
	#region Initializer procedure
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
	}
	
	void ManualStart(CEvent e)
	{
		gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
		playerBodys = gameStatsCom.playerStatsHolder;
		allCameras = gameStatsCom.playerCams;
		initProcDone = true;
	}
	#endregion
	
	
	public override void UpdateSystem(float dt)
	{
		if(initProcDone == true)
		{
		base.UpdateSystem(dt);
		for (int i = 0; i < allCameras.Length; i++)
		{
			if(allCameras[i]!= null)
			{
			cameraCom = allCameras[i].GetComponent<ComCamera>();
				//! Calculating the newPosition
				newCamPosition = playerBodys[i].transform.position;
				currCamPosition = allCameras[i].transform.position;
				// The base target sits camDistance.x (150) units behind the player on z and level
				// with it on x and y.
				newCamPosition.z = playerBodys[i].transform.position.z - camDistance.x;

				// Moving faster than 0.4 units per second after the first 1.5 seconds of play
				// resets the idle timer; otherwise idle time accumulates in the camera component.
				if(playerBodys[i].GetComponent<CharacterController>().velocity.magnitude > 0.4f && Time.time > 1.5f)
				{
				cameraCom.camResetThreshold = 0; // player is moving
				}
				else
				{
				cameraCom.camResetThreshold += Time.deltaTime;	// Idle 
				}
				
				// Until 1.2 seconds of idleness, the target leads by direction × 6.5 on x and sits
				// 20 units farther back. A player at x 10, z 0 with direction 1 gives a target of
				// x 16.5, z -170; once the player stays idle, the camera settles at x 10, z -150.
				if(cameraCom.camResetThreshold < camResetThresholdMax)
				{

				newCamPosition.x += playerBodys[i].GetComponent<ComMovement>().direction * camLookForward;
				newCamPosition.z += -camDistance.y;
				}


				
				//! Assigning the newPosition
				smoothCamPos.x = Mathf.SmoothDamp(currCamPosition.x,newCamPosition.x, ref xVelocity[i], smoothTimeX.y);
				// Each axis uses only the upper smooth time of its pair, so z follows slowest
				// (2.95 s) and y fastest (0.19 s).
				smoothCamPos.y = Mathf.SmoothDamp(currCamPosition.y,newCamPosition.y, ref yVelocity[i], smoothTimeY.y);
				smoothCamPos.z = Mathf.SmoothDamp(currCamPosition.z,newCamPosition.z, ref zVelocity[i], smoothTimeZ.y);
				
				allCameras[i].transform.position = new Vector3(smoothCamPos.x, smoothCamPos.y, smoothCamPos.z);
				
			}
		}
		}
	}
	
	private float GetSmoothTime(Vector2 smoothTime, int i)
	{
		if(i == 1)
		{
		print(Mathf.Abs(currCamPosition.z) + " and" + camDistance.x +"and" + camDistance.y);
		print(((currCamPosition.z - camDistance.x) / camDistance.y));
		}
		return smoothTime.x + (smoothTime.y - smoothTime.x) * ((Mathf.Abs(currCamPosition.z) - camDistance.x) / camDistance.y);
	}
}
