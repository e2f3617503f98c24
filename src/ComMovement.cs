using UnityEngine;

/// <summary>
/// A player's movement values. The engine's collision messages record the last solid object the
/// character controller touched and the trigger it is inside.
/// </summary>
public class ComMovement : MonoBehaviour
{
  public GameObject collisionObject, triggerObject, oldCollisionObj;
  public Vector3 oldMoveVector;
  public bool isStunned;
  public bool canMove = true, canJump = true, landed;
  public int direction;
  public float currMoveSpeed, moveSpeed, baseMoveSpeed;
  public float jumpVelocity, baseJumpVelocity, jumpHeight, jumpAscendTime;
  /// <summary>
  /// How long this player's held jump has risen since it left the ground.
  /// </summary>
  public float playerLeftGround;
  public int maxJumpCount, jumpCount;
  public float localGravity;
  public int currLayerMask;

  void OnControllerColliderHit(ControllerColliderHit hit)
  {
    collisionObject = hit.gameObject;
  }

  void OnTriggerEnter(Collider other)
  {
    triggerObject = other.gameObject;
  }

  void OnTriggerExit(Collider other)
  {
    if (triggerObject == other.gameObject)
    {
      triggerObject = null;
    }
  }
}
