/*
 * Moves one player's CharacterController each time a SendMovement event arrives; the event names
 * which player. FillVariables loads that player's components into fields, so the fields hold
 * nothing between events, and velocity carries over through ComMovement.oldMoveVector. Horizontal
 * input is scaled by currMoveSpeed, and also by kingSpeedBoost while the player is King. Vertical
 * speed comes from jumps, held-jump lift, gravity and a terminal fall limit, and the result is
 * applied for one frame with z pinned in place.
 */
using UnityEngine;

public class SysMovement : GameSystem {

	#region VARIABLES

	//Local Variables
	private GameObject currPlayer;
	/// <summary>
	/// These fields are overwritten by FillVariables at the start of every event and refer to
	/// whichever player sent it.
	/// </summary>
	private CharacterController playerCharcontroller;
	private ComMovement comPlayerMov;

	private float playerPosZ;

	private float verticalSpeed;

	private float gravity;
	private float jumpAscendTime;
	private float jumpVelocity;

	private float tempVecMoveY;

    /// <summary>
    /// When false, leaving the ground without jumping counts as the first jump (jumpCount 1),
    /// leaving one fewer air jump.
    /// </summary>
    public bool doubleJumpInAir;

	//Private variables
	private float terminalGravity = 50f;

	private Vector3 vecMove;

    public GameObject landedParticles;

    private bool landed;

    private ComGameStats gameStatsCom;
    

	#endregion

	#region CORE METHODS
	//INIT
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.SendMovement, ProcessInput);
        Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);

		
	}

    private void ManualStart(CEvent e)
    {
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
    }

	
	#endregion

	#region INPUT PROCESSING

	//Get Variables
	void FillVariables(DataInputMovement currInput)
	{
		currPlayer = currInput.player;
		comPlayerMov = currPlayer.GetComponent<ComMovement>();
		
		playerCharcontroller = currPlayer.GetComponent<CharacterController>();
		
		playerPosZ = currPlayer.transform.position.z;
		
		gravity = comPlayerMov.localGravity;

        // Keeps the previous collisionObject and clears the current one before this event's move.
        comPlayerMov.oldCollisionObj = comPlayerMov.collisionObject;

        comPlayerMov.collisionObject = null;


	}
	
	//Process Input
	void ProcessInput(CEvent e)
	{
		//Get Variables
		DataInputMovement currInput = e.EventData as DataInputMovement;
		FillVariables(currInput);

        // With canMove false the method returns before anything is applied, so the player neither
        // walks nor falls this event.
        if (!comPlayerMov.canMove)
        {
            return;
        }

		// Starting from last event's vector carries vertical velocity forward, which lets gravity
		// and jumps accumulate.
		vecMove = comPlayerMov.oldMoveVector;

	
			
		if (!comPlayerMov.isStunned)
		{
			// y is carried over while x comes fresh from input. When stunned, only x is zeroed, so
			// a stunned player still falls.
			vecMove = new Vector3(currInput.horizontal, vecMove.y, 0);
				
			if (currInput.horizontal > 0)
			{
                comPlayerMov.direction = 1;
			}
			if (currInput.horizontal < 0)
			{
                comPlayerMov.direction = -1;
			}
		
			vecMove = currPlayer.transform.TransformDirection(vecMove);
			
			tempVecMoveY = vecMove.y;

			vecMove *= comPlayerMov.currMoveSpeed;

            if (currPlayer.GetComponent<ComPlayerStats>().currPlayerKRState == ComPlayerStats.PlayerKRState.King)
            {
                vecMove *= gameStatsCom.kingSpeedBoost;
            }

			// y is saved and restored so the speed multipliers scale only the horizontal part. For
			// example, with an unrotated player, input 1, currMoveSpeed 8 and kingSpeedBoost 1.5
			// give x = 12.
			vecMove.y = tempVecMoveY;
		}
		
		else
		{
			vecMove.x = 0;
		}
		
		
		//Jump Procedure
        if (currInput.buttonJumpRelease)
        {
            // A jump needs the button released since the last jump, so holding it does not jump
            // repeatedly.
            comPlayerMov.canJump = true;
        }

        if (playerCharcontroller.isGrounded)
        {
            comPlayerMov.jumpCount = 0;
        }
        else if (!doubleJumpInAir && comPlayerMov.jumpCount == 0)
        {
            comPlayerMov.jumpCount = 1;
        }

		if (currInput.buttonJump && !comPlayerMov.isStunned)
		{
            // A ground jump resets playerLeftGround, which times the held-jump lift in the else
            // branch.
            if (playerCharcontroller.isGrounded && comPlayerMov.canJump && comPlayerMov.jumpCount < comPlayerMov.maxJumpCount)
            {
                comPlayerMov.canJump = false;
                comPlayerMov.landed = false;

                comPlayerMov.jumpCount++;
                vecMove.y = comPlayerMov.jumpVelocity;

                comPlayerMov.playerLeftGround = 0;

                Game.EventManager.QueueEvent(CEventType.PlayJump, new DataSendGO { affectedObjects = new GameObject[1] { currPlayer } });
            }
            else if (comPlayerMov.jumpCount < comPlayerMov.maxJumpCount && comPlayerMov.canJump)
            {
                // An air jump is allowed while jumpCount is below maxJumpCount.
                comPlayerMov.canJump = false;
                comPlayerMov.jumpCount++;
                vecMove.y = comPlayerMov.jumpVelocity;

                Game.EventManager.QueueEvent(CEventType.PlayJump, new DataSendGO { affectedObjects = new GameObject[1] { currPlayer } });
            }
            else
            {
                // Holding jump for up to jumpAscendTime seconds adds 10% of jumpVelocity per
                // second. Gravity drops to 80% for this event only, because FillVariables reloads
                // it each time.
                if (comPlayerMov.playerLeftGround < comPlayerMov.jumpAscendTime)
                {
                    comPlayerMov.playerLeftGround += Time.deltaTime;
                    vecMove.y += comPlayerMov.jumpVelocity * 0.1f * Time.deltaTime;
                }

                gravity *= 0.8f;
            }
		}
		
		// Gravity is added only while y is above -50, so fall speed stops growing near that value.
		// A ceiling hit (only the Above flag set) cancels upward speed above 0.2.
		if (vecMove.y > -terminalGravity)
		{
			vecMove.y -= gravity * Time.deltaTime;
			
			if (playerCharcontroller.collisionFlags == CollisionFlags.Above && vecMove.y > 0.2f)
			{
				vecMove.y = 0;
			}
		}
		
		// While grounded, downward speed is held at -1 to keep the controller on the ground. The
		// first such event after a jump spawns dust 1 unit below the player, registers it, and
		// queues ObjectSuicide with its id.
		if(playerCharcontroller.isGrounded && vecMove.y < -1){
            //Landing Particle
            if (!comPlayerMov.landed)
            {
                comPlayerMov.landed = true;
                GameObject tempDust = Instantiate(landedParticles) as GameObject;
                tempDust.transform.position = new Vector3(comPlayerMov.transform.position.x, comPlayerMov.transform.position.y - 1);

                Game.EntityManager.AddEntity(tempDust.GetComponent<Entity>());
                Game.EventManager.QueueEvent(CEventType.ObjectSuicide, new DataSendINT { singleInt = tempDust.GetComponent<Entity>().Id });
            }

			vecMove.y = -1;
		}
		
		vecMove.z = 0f;
		
		// Moves by this event's velocity times Time.deltaTime.
		playerCharcontroller.Move(vecMove * Time.deltaTime);
		
		// Restores the z read before the move, keeping the player in its plane.
		currPlayer.transform.position = new Vector3(currPlayer.transform.position.x, currPlayer.transform.position.y, playerPosZ);

		comPlayerMov.oldMoveVector = vecMove;

	}

	#endregion
}
