using UnityEngine;

public class SysInitiationMenue : GameSystem 
{
	private ComCharSelStats selStatsCom;
	
	private GameObject music;
	public GameObject musicPrefab;
	
	public override void InitSystem(Game game)
    {
        base.InitSystem(game);
	    ManualStart();
    }
	
	// Use this for initialization
	private void ManualStart(){
		selStatsCom = GameObject.Find("GameManager").GetComponent<ComCharSelStats>();
		
		//Set needed Players to players connected
		selStatsCom.playersNeededForGame = Input.GetJoystickNames().Length;
		
		//Look for audiomanager, setup if Not in scene(bug fixing)
		music = GameObject.Find("Music(Clone)");
		// Music is not created in the Credits scene.
		if(music == null && Application.loadedLevelName != "Credits"){
			Instantiate(musicPrefab);
		}
		
		Game.EventManager.QueueEvent(CEventType.ManualStart,null);
	}
}
