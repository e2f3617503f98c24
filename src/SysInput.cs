/*
 * Turns per-player Unity input into queued events on each update, choosing the events by game
 * state. Ingame produces movement and action events, LevelUp produces menu events, and
 * CharacterSelection produces menu plus king-game button events. Input names count players from 1
 * while playerController counts from 0, so player i reads "P{i}_" axes and maps to
 * playerController[i-1]. Nothing runs until the ManualStart event arrives. FreezeInput and
 * UnfreezeInput gate only the per-player part, while the pause, escape and restart keys stay
 * active.
 */
using UnityEngine;

public class SysInput : GameSystem 
{
	/// <summary>
	/// Clamped to 1 through 8, so the loops always visit at least player 1.
	/// </summary>
	public int controllersConnected;
	private GameObject[] playerController;
	
	/// <summary>
	/// Dead zone: axis values between -0.1 and 0.1 are treated as no input.
	/// </summary>
	private float minInput = 0.1f;
	
	private bool procInitDone = false;

	private ComGameStats gameStatsCom;
	
	public ComGameStats.GameStates currGameState = ComGameStats.GameStates.Ingame;
	// The state to go back to when the pause ends.
	private ComGameStats.GameStates stateBeforePause;
	
	private bool GameInput = true;
	
	public override void InitSystem(Game game)
    {
        base.InitSystem(game);
		
		Game.EventManager.RegisterListener(CEventType.ManualStart,ManualStart);
		Game.EventManager.RegisterListener(CEventType.SessionOver,GameOver);
		Game.EventManager.RegisterListener(CEventType.FreezeInput,FreezeInput);
		Game.EventManager.RegisterListener(CEventType.UnfreezeInput,UnfreezeInput);
    }
	
	/// <summary>
	/// Only the Ingame branch reads playerController, so other states skip fetching it.
	/// </summary>
	private void ManualStart(CEvent e){
		if(currGameState == ComGameStats.GameStates.Ingame){
	      gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
		  playerController = gameStatsCom.playerController;
		}
		
	  // With zero joysticks this gives 1, which keeps keyboard player 1 working, and 10 joysticks
	  // give 8.
	  controllersConnected = Mathf.Clamp(Input.GetJoystickNames().Length,1,8);
	  procInitDone = true;
	}
	
	private void GameOver(CEvent e){
		// Moving to IngamePause stops per-player input; after that only JoystickButton0, which
		// returns to the main menu, is handled.
		currGameState = ComGameStats.GameStates.IngamePause;
	}
	
	private void FreezeInput(CEvent e){
		GameInput = false;
	}
	private void UnfreezeInput(CEvent e){
		GameInput = true;
	}
	
	public override void UpdateSystem (float dt)
	{
		if(procInitDone){
			base.UpdateSystem(dt);
			
			// One button toggles pause. The state before pausing is saved and then restored on
			// resume.
			if(Input.GetButtonDown("PauseMenue")){
				if(Game.Running){
					stateBeforePause = currGameState;
					currGameState = ComGameStats.GameStates.IngamePause;
					Game.PauseGame();
				}else if(!Game.Running){
					currGameState = stateBeforePause;
					Game.ResumeGame();
				}
			}
			
			// Escape loads scene index 0, and RestartGame reloads the current scene.
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.LoadLevel(0);
			}
			if(Input.GetButtonDown("RestartGame")){
				Application.LoadLevel(Application.loadedLevel);
			}
			
			if(GameInput){
				if(currGameState == ComGameStats.GameStates.Ingame){
					// Player numbers run from 1 to controllersConnected. Players without a
					// registered controller object are skipped.
					for(int i = 1; i < controllersConnected + 1; i++){
						if(playerController[i-1] != null){
							MovementInput(i);
							ActionInput(i);
						}
						
					}
				}else if (currGameState == ComGameStats.GameStates.LevelUp){
					for(int i = 1; i < controllersConnected + 1; i++){
						MenueInput(i);
					}
				}else if (currGameState == ComGameStats.GameStates.CharacterSelection){
					for(int i = 1; i < controllersConnected + 1; i++){
						MenueInput(i);
						KingGameInput(i);
					}
				}else if(currGameState == ComGameStats.GameStates.IngamePause){
					if(Input.GetKeyDown(KeyCode.JoystickButton0)){
						Application.LoadLevel("MainMenue");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Held flags come from GetButton and release flags from GetButtonUp. The ColorAdv axis splits
	/// three ways: -0.5 sets buttonCol1adv, 0.5 sets buttonCol2adv, and 0.05 sets both release
	/// flags.
	/// </summary>
	private void ActionInput(int i){
		DataInputAction actionData = new DataInputAction();
		
		if (Input.GetButton ("P" + i + "_Interact")){
			actionData.interact = true;
		}
		if (Input.GetButtonUp ("P" + i + "_Interact")){
			actionData.interactRelease = true;
		}
		
		if (Input.GetButton ("P" + i + "_Color")){
			actionData.buttonCol = true;
		}
		if (Input.GetButtonUp ("P" + i + "_Color")){
			actionData.buttonColRelease = true;
		}
		
		if (Input.GetAxis ("P" + i + "_ColorAdv") < -minInput){
			actionData.buttonCol1adv = true;
		}
		if (Input.GetAxis ("P" + i + "_ColorAdv") > minInput){
			actionData.buttonCol2adv = true;
		}
		
		if (Input.GetAxis ("P" + i + "_ColorAdv") > -minInput  && Input.GetAxis ("P" + i + "_ColorAdv") < minInput){
			actionData.buttonCol1advRelease = true;
			actionData.buttonCol2advRelease = true;
		}
		
		actionData.player = playerController[i-1];

		Game.EventManager.QueueEvent(CEventType.SendAction, actionData );
	}
	
	/// <summary>
	/// Jump counts from either of two buttons. The keyboard axes are used only for player 1 when no
	/// joystick is connected. Axis values inside the dead zone leave the fields at their defaults,
	/// and the _Alt axes are read after the main ones, so they win when both pass the dead zone.
	/// </summary>
	private void MovementInput(int i){
		DataInputMovement moveData = new DataInputMovement();
		if (Input.GetButton ("P" + i + "_Jump") || Input.GetButton ("P" + i + "_JumpAdv") ){
			moveData.buttonJump = true;
		}
		if (Input.GetButtonUp ("P" + i + "_Jump") || Input.GetButtonUp ("P" + i + "_JumpAdv")){
			moveData.buttonJumpRelease = true;
		}
		
		if(Input.GetJoystickNames().Length < 1 && i == 1){
		    if (Input.GetAxis ("P" + i + "_Horizontal_keyboard") > minInput || Input.GetAxis ("P" + i + "_Horizontal_keyboard") < -minInput){
				moveData.horizontal = Input.GetAxis ("P" + i + "_Horizontal_keyboard");
			}
	        if (Input.GetAxis ("P" + i + "_Vertical_keyboard") > minInput || Input.GetAxis ("P" + i + "_Vertical_keyboard") < -minInput){
	        	moveData.vertical = Input.GetAxis ("P" + i + "_Vertical_keyboard");
	      	}
		}else{
			if (Input.GetAxis ("P" + i + "_Horizontal") > minInput || Input.GetAxis ("P" + i + "_Horizontal") < -minInput){
	        	moveData.horizontal = Input.GetAxis ("P" + i + "_Horizontal");
	      	}
	      	if (Input.GetAxis ("P" + i + "_Vertical") > minInput || Input.GetAxis ("P" + i + "_Vertical") < -minInput){
	        	moveData.vertical = Input.GetAxis ("P" + i + "_Vertical");
	      	}
	      	
	      	if (Input.GetAxis ("P" + i + "_Horizontal_Alt") > minInput || Input.GetAxis ("P" + i + "_Horizontal_Alt") < -minInput){
				moveData.horizontal = Input.GetAxis ("P" + i + "_Horizontal_Alt");
			}
	        if (Input.GetAxis ("P" + i + "_Vertical_Alt") > minInput || Input.GetAxis ("P" + i + "_Vertical_Alt") < -minInput){
	        	moveData.vertical = Input.GetAxis ("P" + i + "_Vertical_Alt");
	      	}
		}
		
		if (Input.GetAxis ("P" + i + "_HorizontalAim") > minInput || Input.GetAxis ("P" + i + "_HorizontalAim") < -minInput){
        	moveData.horizontalAim = Input.GetAxis ("P" + i + "_HorizontalAim");
      	}
      	if (Input.GetAxis ("P" + i + "_VerticalAim") > minInput || Input.GetAxis ("P" + i + "_VerticalAim") < -minInput){
        	moveData.verticalAim = Input.GetAxis ("P" + i + "_VerticalAim");
      	}
		if(playerController[i-1] != null){
			moveData.player = playerController[i-1];
		}
		
		Game.EventManager.QueueEvent(CEventType.SendMovement, moveData );
	}
	
	/// <summary>
	/// Buttons use GetButtonDown, so each press fires once. The axis logic matches MovementInput,
	/// but the event carries the 1-based player number instead of a GameObject.
	/// </summary>
	private void MenueInput(int i){
		DataInputSystem systemData = new DataInputSystem();
		if (Input.GetButtonDown ("P" + i + "_Jump") ){
			systemData.buttonConfirm = true;
		}
		if (Input.GetButtonDown ("P" + i + "_B") ){
			systemData.buttonUndo = true;
		}
		if(Input.GetJoystickNames().Length < 1 && i == 1){
		    if (Input.GetAxis ("P" + i + "_Horizontal_keyboard") > minInput || Input.GetAxis ("P" + i + "_Horizontal_keyboard") < -minInput){
				systemData.horizontal = Input.GetAxis ("P" + i + "_Horizontal_keyboard");
			}
	        if (Input.GetAxis ("P" + i + "_Vertical_keyboard") > minInput || Input.GetAxis ("P" + i + "_Vertical_keyboard") < -minInput){
	        	systemData.vertical = Input.GetAxis ("P" + i + "_Vertical_keyboard");
	      	}
		}else{
			if (Input.GetAxis ("P" + i + "_Horizontal") > minInput || Input.GetAxis ("P" + i + "_Horizontal") < -minInput){
	        	systemData.horizontal = Input.GetAxis ("P" + i + "_Horizontal");
	      	}
	      	if (Input.GetAxis ("P" + i + "_Vertical") > minInput || Input.GetAxis ("P" + i + "_Vertical") < -minInput){
	        	systemData.vertical = Input.GetAxis ("P" + i + "_Vertical");
	      	}
			
			if (Input.GetAxis ("P" + i + "_Horizontal_Alt") > minInput || Input.GetAxis ("P" + i + "_Horizontal_Alt") < -minInput){
				systemData.horizontal = Input.GetAxis ("P" + i + "_Horizontal_Alt");
			}
	        if (Input.GetAxis ("P" + i + "_Vertical_Alt") > minInput || Input.GetAxis ("P" + i + "_Vertical_Alt") < -minInput){
	        	systemData.vertical = Input.GetAxis ("P" + i + "_Vertical_Alt");
	      	}
		}
		
		systemData.player = i;
		
		Game.EventManager.QueueEvent(CEventType.SendSystem, systemData);
	}
	
	/// <summary>
	/// Maps Jump, B, Color and Interact to the A, B, X and Y flags for one press each.
	/// </summary>
	private void KingGameInput(int i){
		DataInputKingGame kingGameData = new DataInputKingGame();
		if (Input.GetButtonDown ("P" + i + "_Jump") ){
			kingGameData.buttonA = true;
		}
		if (Input.GetButtonDown ("P" + i + "_B") ){
			kingGameData.buttonB = true;
		}
		if (Input.GetButtonDown ("P" + i + "_Color") ){
			kingGameData.buttonX = true;
		}
		if (Input.GetButtonDown ("P" + i + "_Interact") ){
			kingGameData.buttonY = true;
		}
		kingGameData.player = i;
		
		Game.EventManager.QueueEvent(CEventType.SendInputKingGame,kingGameData);
	}
}
