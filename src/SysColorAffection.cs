/*
 * Applies colour effects to players. ActivateBuff and DeactivateBuff events raise or restore jump
 * velocity and run speed and start or stop the matching particles. After ManualStart resets every
 * player to base values, UpdateSystem runs each frame for each player. It limits which colour
 * layers the player collides with to the colours the player holds, sets off bombs the player
 * touches, applies per-colour movement changes directly when dontUseColors is set, and runs the
 * onBlack timer on each player's ComColorContainer. Component references sit in shared fields that
 * each handler overwrites, so they only mean something within one call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SysColorAffection : GameSystem
{

    /// <summary>
    /// Refers to gameStatsCom.playerStatsHolder, assigned in ManualStart.
    /// </summary>
    private GameObject[] players;
    private ComGameStats gameStatsCom;
    private ComAbilities abilitiesCom;
    private ComPlayerStats playerStatsCom;
    /// <summary>
    /// Shared scratch used by ActivateBuff, DeactivateBuff and UpdateSystem. Each assigns it before
    /// use.
    /// </summary>
    private ComMovement movementCom;
    private CharacterController playerCharController;
    private GameObject objCollision;

    /// <summary>
    /// Threshold in seconds for currTimeOnBlack. With 2, the drain event fires on the first frame
    /// after two seconds of summed frame time.
    /// </summary>
    public float timeOnBlackMax;
    public bool onBlack;

    /// <summary>
    /// Layer indices passed to Physics.IgnoreLayerCollision in CheckPossibleCollisions.
    /// </summary>
    public int cyanLayer = 10;
    public int yellowLayer = 9;
    public int magentaLayer = 11;

    private bool procInitDone = false;

    /// <summary>
    /// When true, a king gets the same per-frame colour effects as a peasant in the dontUseColors
    /// path.
    /// </summary>
    public bool kingIsAffected = false;
    public Material color1EffectMat;

    public bool dontUseColors = false;


    public override void InitSystem(Game game)
    {
        base.InitSystem(game);
        this.Game.EventManager.RegisterListener(CEventType.ManualStart, this.ManualStart);
        this.Game.EventManager.RegisterListener(CEventType.ActivateBuff, this.ActivateBuff);
        this.Game.EventManager.RegisterListener(CEventType.DeactivateBuff, this.DeactivateBuff);
    }

    /// <summary>
    /// This resets every player to base speed, jump, gravity, cooldown and animation speed, then
    /// sets procInitDone so that UpdateSystem starts.
    /// </summary>
    private void ManualStart(CEvent e)
    {
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
        players = gameStatsCom.playerStatsHolder;

        for (int i = 0; i < players.Length; i++)
        {
            ComMovement moveCompo = players[i].GetComponent<ComMovement>();
            // currMoveSpeed starts from moveSpeed, while the buff handlers compute the magenta
            // delta from baseMoveSpeed.
            moveCompo.currMoveSpeed = moveCompo.moveSpeed;
            moveCompo.jumpVelocity = moveCompo.baseJumpVelocity;
            moveCompo.localGravity = gameStatsCom.gravity;
            players[i].GetComponent<ComAbilities>().globalCDMax = players[i].GetComponent<ComAbilities>().baseGlobalCDMax;

            ComPlayerAnim runAnimCompo = players[i].GetComponent<ComPlayerAnim>();

            runAnimCompo.runAnimSpeed = 1;
        }

        procInitDone = true;
    }

    /// <summary>
    /// Reads gameStatsCom, so ManualStart must have run first. Cyan sets jump velocity absolutely,
    /// so repeated cyan activations do not stack. Magenta adds a delta to the current speed, so
    /// each activation stacks.
    /// </summary>
    private void ActivateBuff(CEvent e)
    {
        DataColorActivation newColorData = e.EventData as DataColorActivation;
        movementCom = newColorData.newObject.GetComponent<ComMovement>();

        ComPlayerAnim playerAnimCom = newColorData.newObject.GetComponent<ComPlayerAnim>();


        switch (newColorData.newColor)
        {
            case ComColorContainer.Color.cyan:
                movementCom.jumpVelocity = movementCom.baseJumpVelocity * gameStatsCom.cyanJumpBoost;

                ParticleSystem[] cyanParticleSystems = newColorData.newObject.GetComponent<ComBuffs>().cyanEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem sys in cyanParticleSystems)
                {
                    sys.Play();
                }
                break;
            case ComColorContainer.Color.magenta:
                // Adds base * boost - base. With baseMoveSpeed 5 and magentaSpeedBoost 1.5 the
                // delta is 2.5, so a speed of 5 becomes 7.5. DeactivateBuff subtracts the same
                // delta, so the speed returns exactly only if activations and deactivations pair
                // up and the boost does not change in between.
                movementCom.currMoveSpeed += movementCom.baseMoveSpeed * gameStatsCom.magentaSpeedBoost - movementCom.baseMoveSpeed;

                playerAnimCom.runAnimSpeed = 1.2f;
                ParticleSystem[] magentaParticleSystems = newColorData.newObject.GetComponent<ComBuffs>().magentaEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem sys in magentaParticleSystems)
                {
                    sys.Play();
                }
                break;
            case ComColorContainer.Color.yellow:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Undoes ActivateBuff for the colour in the event. Magenta removes its speed delta and resets
    /// the run animation speed to 1, and cyan restores base jump velocity. Yellow and other colours
    /// change nothing.
    /// </summary>
    private void DeactivateBuff(CEvent e)
    {
        DataColorActivation newColorData = e.EventData as DataColorActivation;
        movementCom = newColorData.newObject.GetComponent<ComMovement>();

        ComPlayerAnim playerAnimCom = newColorData.newObject.GetComponent<ComPlayerAnim>();


        switch (newColorData.newColor)
        {
            case ComColorContainer.Color.magenta:
                movementCom.currMoveSpeed -= movementCom.baseMoveSpeed * gameStatsCom.magentaSpeedBoost - movementCom.baseMoveSpeed;

                playerAnimCom.runAnimSpeed = 1;

                ParticleSystem[] magentaParticleSystems = newColorData.newObject.GetComponent<ComBuffs>().magentaEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem sys in magentaParticleSystems)
                {
                    sys.Stop();
                }
                break;
            case ComColorContainer.Color.cyan:
                movementCom.jumpVelocity = movementCom.baseJumpVelocity;

                ParticleSystem[] cyanParticleSystems = newColorData.newObject.GetComponent<ComBuffs>().cyanEffect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem sys in cyanParticleSystems)
                {
                    sys.Stop();
                }
                break;
            case ComColorContainer.Color.yellow:
                break;
            default:
                break;
        }
    }


    // Update is called once per frame
    public override void UpdateSystem(float dt)
    {
        if (procInitDone)
        {
            base.UpdateSystem(dt);

            for (int i = 0; i < players.Length; i++)
            {
                movementCom = players[i].GetComponent<ComMovement>();
                abilitiesCom = players[i].GetComponent<ComAbilities>();
                playerStatsCom = players[i].GetComponent<ComPlayerStats>();
                ComPlayerAnim runAnimCompo = players[i].GetComponent<ComPlayerAnim>();

                objCollision = movementCom.collisionObject;

                // Gravity is reset every frame, so the yellow gravity change below lasts only
                // while it is applied again each frame.
                movementCom.localGravity = gameStatsCom.gravity;

                // Runs before the dead-state check, so dead players also get their colour layer
                // collisions updated.
                CheckPossibleCollisions(players[i], movementCom);
				if (playerStatsCom.currPlayerState != ComPlayerStats.PlayerState.Dead)
				{
					if (objCollision != null && objCollision.tag != "Accessory" && objCollision.tag != "Valuables")
					{
						// CheckBombs switches the bomb to Basic, so a bomb goes off once even if
						// the player stays on it.
						if (objCollision.GetComponent<ComBomb>() && objCollision.GetComponent<ComBomb>().currObjectState == ComBomb.ObjectStates.Bomb)
						{
							CheckBombs(objCollision, players[i]);

						}

						// Cleared for each player before the timer below reads it.
						onBlack = false;

						if (objCollision != null)
						{
							ComColorContainer objColor = objCollision.GetComponent<ComColorContainer>();

							// Per-frame colour effects run only when dontUseColors is true.
							// Otherwise buffs come only from the ActivateBuff and
							// DeactivateBuff events.
							if (dontUseColors)
							{
								// Resetting to base values every frame keeps the per-colour
								// changes from adding up across frames. It also overwrites
								// whatever ActivateBuff set.
								movementCom.currMoveSpeed = movementCom.moveSpeed;
								movementCom.jumpVelocity = movementCom.baseJumpVelocity;
								abilitiesCom.globalCDMax = abilitiesCom.baseGlobalCDMax;
								runAnimCompo.runAnimSpeed = 1;

								switch (objColor.currActiveColor)
								{

									case ComColorContainer.Color.cyan:

										if (playerStatsCom.currPlayerKRState == ComPlayerStats.PlayerKRState.Peasant || kingIsAffected)
										{//KING IS NOT DRAINABLE!

											movementCom.jumpVelocity = movementCom.baseJumpVelocity * gameStatsCom.cyanJumpBoost;

										}
										else
										{
										}

										break;
									case ComColorContainer.Color.magenta:

										if (playerStatsCom.currPlayerKRState == ComPlayerStats.PlayerKRState.Peasant || kingIsAffected)
										{//KING IS NOT DRAINABLE!
											movementCom.currMoveSpeed = movementCom.moveSpeed * gameStatsCom.magentaSpeedBoost;
											runAnimCompo.runAnimSpeed = 1.2f;
										}
										else
										{
										}
										break;
									case ComColorContainer.Color.yellow:

										if (playerStatsCom.currPlayerKRState == ComPlayerStats.PlayerKRState.Peasant || kingIsAffected)
										{//KING IS NOT DRAINABLE!
											// Zeroing vertical movement and jumpCount together
											// with the gravity change keeps a jump from carrying
											// over on yellow.
											movementCom.localGravity = gameStatsCom.gravity * gameStatsCom.yellowGravityChange;

											movementCom.oldMoveVector.y = 0;
											movementCom.jumpCount = 0; //To avoid air-location jump

											runAnimCompo.runAnimSpeed = 0.5f;
										}


										// Applies to kings as well. With baseMoveSpeed 5 and
										// magentaSpeedBoost 1.56 this gives 5 + (5 - 6) = 4; with
										// a boost of exactly 1.3 the speed stays at 5.
										movementCom.currMoveSpeed = movementCom.baseMoveSpeed + (movementCom.baseMoveSpeed - movementCom.baseMoveSpeed * gameStatsCom.magentaSpeedBoost / 1.3f);
										break;
									case ComColorContainer.Color.white:
										break;
									case ComColorContainer.Color.black:
										break;
								}
							}
						}

						ComColorContainer col = players[i].GetComponent<ComColorContainer>();
						if (onBlack)
						{
							// The timer grows by frame time until it reaches timeOnBlackMax. The
							// next frame then resets it to 0 and queues PlayerGetsDrained, so the
							// drain repeats for as long as onBlack holds.
							if (col.currTimeOnBlack < timeOnBlackMax)
							{//Time to be on black
								col.currTimeOnBlack += Time.deltaTime;
							}
							else
							{//Die
								col.currTimeOnBlack = 0;
								this.Game.EventManager.QueueEvent(CEventType.PlayerGetsDrained, new DataColorLoss()
								{
									player = players[i],
								});
							}
						}
						else
						{
							// Leaving black even for one frame restarts the timer from zero.
							col.currTimeOnBlack = 0;
						}
					}
				}
                

            }
        }
    }

    void CheckBombs(GameObject bombObj, GameObject locPlayer)
    {
        bombObj.GetComponent<ComBomb>().currObjectState = ComBomb.ObjectStates.Basic;
        // GetComponentsInChildren also returns bombObj's own transform and nested descendants, so
        // every matching name at any depth is destroyed.
        Transform[] allObjs = bombObj.GetComponentsInChildren<Transform>();
        foreach (Transform trans in allObjs)
        {
            if (trans.name == "BombDetectionProv(Clone)")
            { //ist sehr komisch sowas zu machen aber es geht nicht anders
                Destroy(trans.gameObject);
            }
        }

        //Effect betreffenden Spieler + Bombe
        this.Game.EventManager.QueueEvent(CEventType.BombExplodes, new DataColorLoss()
        {
            player = locPlayer
        });
        // BombExplodes is queued twice with DataColorLoss: once naming the player and once putting
        // the bomb object in the player field. Listeners receive each as a separate event.
        this.Game.EventManager.QueueEvent(CEventType.BombExplodes, new DataColorLoss()
        {
            player = bombObj
        });

        // Movement stays frozen until Wait2Sec sets canMove back after two seconds of scaled time.
        locPlayer.GetComponent<ComMovement>().canMove = false;
        StartCoroutine (Wait2Sec(locPlayer));
        
    }

    /// <summary>
    /// Lets the player's layer collide only with the colour layers for the colours in the player's
    /// container. currLayerMask is used here as a layer index.
    /// </summary>
    void CheckPossibleCollisions(GameObject player, ComMovement movementCom)
    {
        ComColorContainer playerColContainer = player.GetComponent<ComColorContainer>();

        // All three colour layers are ignored first and then re-enabled per held colour. The
        // setting is a global layer-pair rule, so it applies to every object on that layer until
        // the next call.
        Physics.IgnoreLayerCollision(magentaLayer, movementCom.currLayerMask, true);
        Physics.IgnoreLayerCollision(cyanLayer, movementCom.currLayerMask, true);
        Physics.IgnoreLayerCollision(yellowLayer, movementCom.currLayerMask, true);

        // For example, a container of [magenta] re-enables layer 11 only, and cyan and yellow stay
        // ignored. An empty container leaves all three ignored.
        for (int i = 0; i < playerColContainer.container.Count; i++)
        {
            switch (playerColContainer.container[i])
            {
                case ComColorContainer.Color.magenta:
                    Physics.IgnoreLayerCollision(magentaLayer, movementCom.currLayerMask, false);
                    break;
                case ComColorContainer.Color.cyan:
                    Physics.IgnoreLayerCollision(cyanLayer, movementCom.currLayerMask, false);
                    break;
                case ComColorContainer.Color.yellow:
                    Physics.IgnoreLayerCollision(yellowLayer, movementCom.currLayerMask, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs on this system as a coroutine and re-enables movement on the given player once the wait
    /// ends.
    /// </summary>
    IEnumerator Wait2Sec(GameObject locPlayer)
    {
        yield return new WaitForSeconds(2);
        locPlayer.GetComponent<ComMovement>().canMove = true;
    }
}
