/*
 * Locks and unlocks a physics-driven HingeJointDoor through a networked interaction, optionally
 * turning this lock object between two rotations while the interacting character's left hand is
 * stretched. Completing the interaction toggles the lock on every client through the SetLocked
 * RPC. Locking makes the door's Rigidbody kinematic while Update eases the door toward its
 * lockedRotation, and unlocking hands the door back to physics.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
public class HingeJointDoorLock : Interactable
{
    public HingeJointDoor hingeJointDoor;

    float rotSpeed = 4f;
    public Transform lockPos;

    public bool useRotation;
    public Vector3 targetRotation;
    Quaternion startRot;
    Quaternion targetRot;

    float rotTime;


    float speed = 2f;
    public float timer;
    [SerializeField]
    private Vector3 lockedRotation;
    // Start is called before the first frame update
    protected override void Start()
    {
        SetDetectedControls(GameControlSprite.Control.Interact);
        SetDetectedMessages("Lock");
        base.Start();

        startRot = transform.localRotation;
        // targetRotation is an Euler offset applied after the start rotation in local space, so
        // (0, 90, 0) turns the lock 90 degrees about its own Y axis.
        targetRot = transform.localRotation * Quaternion.Euler(targetRotation);
    }

    // Update is called once per frame
    protected override void Update()
    {

        base.Update();

        if (hingeJointDoor.locked)
        {
            Debug.Log("ayy");
            timer += Time.deltaTime * speed;

            hingeJointDoor.transform.rotation = Quaternion.Lerp(hingeJointDoor.transform.rotation, hingeJointDoor.lockedRotation, timer);
        }
       
    }

   protected override void EnterInteractingState()
    {
        base.EnterInteractingState();
    }

    protected override void UpdateInteracting()
    {
        base.UpdateInteracting();

        if (useRotation && Interacting.iKController.GetLeftHandState() == IKController.HandState.Stretched)
        {
            // Moves toward targetRot while unlocked and back toward startRot while locked; at
            // rotSpeed 4 a full turn takes a quarter second of stretched hand. rotTime itself is
            // not clamped, but Lerp clamps its factor, so overshoot just holds the end rotation.
            rotTime += Time.deltaTime * rotSpeed * (hingeJointDoor.locked ? -1 : 1);

            transform.localRotation = Quaternion.Lerp(startRot, targetRot, rotTime);

        }

    }

    protected override void CompleteInteraction()
    {
        if (Interacting.phoView.IsMine)
        {
            phoView.RPC("SetLocked", RpcTarget.All, !hingeJointDoor.locked);
        }
        base.CompleteInteraction();
    }

    protected override bool ExitInteractingStateCondition()
    {
      
        if (useRotation)
        {
            // Holds the character in the interaction until the lock has finished turning: down to
            // 0 when locked, up to 1 when unlocked.
            if (hingeJointDoor.locked && rotTime > 0) return false;
            else if(!hingeJointDoor.locked && rotTime < 1) return false;
     
        }

        return base.ExitInteractingStateCondition();
    }

    [PunRPC]
    public void SetLocked(bool isLocked)
    {
        hingeJointDoor.locked = isLocked;

        if (hingeJointDoor.locked)
        {

            timer = 0;

            // A kinematic body is no longer swung by physics, so the lerp in Update can hold the
            // door at lockedRotation, which HingeJointDoor records from its starting rotation.
            hingeJointDoor.rb.isKinematic = true;
        } else
        {
            Debug.Log("lmao");
            hingeJointDoor.rb.isKinematic = false;
        }
    }

    bool disabled;
    public void LockAndDisable()
    {
        // Runs locally rather than as an RPC, so only this client locks the door and stops
        // detecting the lock.
        SetLocked(true);
        disabled = true;
    }


    string unlocked = "Unlock";
    string lock_s = "Lock";

    public override bool IsDetectableByCharacter(Character detector)
    {
        return base.IsDetectableByCharacter(detector) && !disabled;
    }
    public override void Detected(Character c)
    {
        // Besides being undetectable, a disabled lock also leaves the UI text untouched.
        if (disabled) return;
        SetUIInfo(hingeJointDoor.locked ? unlocked : lock_s, 0);

        if (c.IsBot()) return;

        base.Detected(c);

    }
}
}
