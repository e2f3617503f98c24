/*
 * Plays visual side effects for stuns and jumps. EffectStun freezes movement through
 * ComMovement.isStunned, attaches a stun visual and suspends collisions between the stunned
 * player's layer and the king's. A coroutine undoes all three after the stun duration. JumpEffects
 * bounces a cyan platform the player jumps from, and spawns cyan particles for each cyan buff,
 * registering each one with the entity manager and queuing ObjectSuicide for it.
 */
using UnityEngine;

public class SysEffects : GameSystem {
    private bool initProcDone;
    public GameObject stunEffectVisuals;
    public GameObject cyanJumpParticles;
    /// <summary>
    /// Offset above the stunned object's position where the stun visual appears.
    /// </summary>
    private Vector3 stunParticlesAdjustment = new Vector3(0, 2.5f, 0);

    public override void InitSystem(Game game) {
        base.InitSystem(game);
        this.Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
        this.Game.EventManager.RegisterListener(CEventType.Stun, EffectStun);
        this.Game.EventManager.RegisterListener(CEventType.PlayJump, JumpEffects);
    }

    private void ManualStart(CEvent e) {
        initProcDone = true;
    }

    public override void UpdateSystem(float dt) {
        if(initProcDone) {
            base.UpdateSystem(dt);
        }
    }

    void EffectStun(CEvent e) {
        DataStun data = e.EventData as DataStun;

        for(int i = 0; i < data.affectedObjects.Length; i++) {
            // Objects that are already stunned are skipped, so a second stun neither extends the
            // first nor adds a second visual.
            if(data.affectedObjects[i].GetComponent<ComMovement>().isStunned == false) {
                data.affectedObjects[i].GetComponent<ComMovement>().isStunned = true;
                // Parenting keeps the visual on the player while it moves, and one Destroy call in
                // WaitForStunRelease removes it.
                GameObject currEffect = GameObject.Instantiate(stunEffectVisuals, data.affectedObjects[i].transform.position + stunParticlesAdjustment, Quaternion.identity) as GameObject;
                currEffect.transform.parent = data.affectedObjects[i].transform;

                int mainPlayerLayer = data.affectedObjects[i].layer;
                int kingPlayerLayer = data.king.layer;

                // A player on the king's own layer keeps its collision settings. Otherwise the two
                // layers stop colliding until release. The setting is per layer pair, so it
                // affects every object on those layers.
                if(kingPlayerLayer != mainPlayerLayer) {
                    Physics.IgnoreLayerCollision(mainPlayerLayer, kingPlayerLayer, true);
                }
                StartCoroutine(WaitForStunRelease(data.duration, data.affectedObjects[i].GetComponent<ComMovement>(), mainPlayerLayer, kingPlayerLayer, currEffect));
            }
        }
    }

    /// <summary>
    /// The layers are passed in as they were at stun time, so the same pair is re-enabled even if
    /// either object has changed layer since.
    /// </summary>
    System.Collections.IEnumerator WaitForStunRelease(float duration, ComMovement moveCom, int stunnedPlayerLayer, int kingPlayerLayer, GameObject effects) {
        yield return new WaitForSeconds(duration);
        moveCom.isStunned = false;
        if(kingPlayerLayer != stunnedPlayerLayer) {
            Physics.IgnoreLayerCollision(stunnedPlayerLayer, kingPlayerLayer, false);
        }
        Destroy(effects);
    }

    void JumpEffects(CEvent e) {
        DataSendGO data = e.EventData as DataSendGO;
        ComMovement moveCom = data.affectedObjects[0].GetComponent<ComMovement>();
        ComBuffs buffCom = data.affectedObjects[0].GetComponent<ComBuffs>();
        GameObject standObj = moveCom.oldCollisionObj;
        CustomAnimation animCom;

        //landing animation
        if(standObj != null) {
            if(standObj.GetComponent<CustomAnimation>() != null) {
                if(standObj.GetComponent<ComColorContainer>().currActiveColor == ComColorContainer.Color.cyan){
                    // The bounce plays only when the platform is below the player. It moves the
                    // platform's first visual segment along (0, -1, 0) over 0.1 seconds, with
                    // bounce set and repeat at 0.
                    if(standObj.transform.position.y < moveCom.transform.position.y) {
                        animCom = standObj.GetComponent<CustomAnimation>();
                        animCom.ResetData();
                        animCom.movementVector = new Vector3(0f, -1f, 0f);
                        animCom.bounce = true;
                        animCom.repeat = 0;
                        animCom.easeType = Easing.EaseType.easeOutSine;
                        animCom.duration = 0.1f;
                        animCom.animationTransform = standObj.GetComponent<ComColorContainer>().visualContainer[0].transform;
                        animCom.Animate();
                    }
                }
            }
        }

        //add buff effects
        for(int i = 0; i < buffCom.allBuffs.Count; i++) {
            // One particle object is spawned per cyan buff entry, so two cyan buffs give two
            // effects.
            if(buffCom.allBuffs[i].currBuffName == ComColorContainer.Color.cyan) {
                GameObject currEffect = GameObject.Instantiate(cyanJumpParticles) as GameObject;
                currEffect.transform.position = moveCom.transform.position;
                this.Game.EntityManager.AddEntity(currEffect.GetComponent<Entity>());
                // The new effect is registered and ObjectSuicide is queued for its id at once,
                // handing its removal to that event's handler.
                this.Game.EventManager.QueueEvent(CEventType.ObjectSuicide, new DataSendINT() { singleInt = currEffect.GetComponent<Entity>().Id });
            }
        }
    }
}
