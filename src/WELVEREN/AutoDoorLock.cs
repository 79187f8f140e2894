/*
 * Toggles the lock on an AutomaticDoor through a networked interaction. When an interaction
 * completes, the owning client sends SetLocked to every client. While the door is locked, Update
 * eases its rotation toward the door's lockedRotation.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
public class AutoDoorLock : Interactable
{


    public AutomaticDoor autoDoor;
    float speed = 2f;
    public float timer;
    // Start is called before the first frame update
    protected override void Start()
    {
        SetDetectedControls(GameControlSprite.Control.Interact);
        SetDetectedMessages("Lock");
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {

        base.Update();

        if (autoDoor.locked)
        {
            Debug.Log("ayy");
            // timer grows by 2 per second and Lerp clamps its factor to 1, so after about half a
            // second of being locked the door is set to lockedRotation every frame.
            timer += Time.deltaTime * speed;

            autoDoor.transform.rotation = Quaternion.Lerp(autoDoor.transform.rotation, autoDoor.lockedRotation, timer);
        }


       
    }

   protected override void EnterInteractingState()
    {
        base.EnterInteractingState();
    }

    protected override void UpdateInteracting()
    {
        base.UpdateInteracting();

    }

    protected override void CompleteInteraction()
    {
        // Only the owner of the interacting character sends the RPC, and it targets RpcTarget.All,
        // so every client, the sender included, flips to the same new state.
        if (Interacting.phoView.IsMine)
        {
            phoView.RPC("SetLocked", RpcTarget.All, !autoDoor.locked);
        }
        base.CompleteInteraction();
    }

    protected override bool ExitInteractingStateCondition()
    {
      

        return base.ExitInteractingStateCondition();
    }

    [PunRPC]
    public void SetLocked(bool isLocked)
    {
        autoDoor.locked = isLocked;

        if (autoDoor.locked)
        {

            // Restarting timer at zero makes the next lock ease in from the door's current
            // rotation.
            timer = 0;

            autoDoor.DisableDoor();
        } else
        {
            Debug.Log("lmao");
            autoDoor.EnableDoor();
        }
    }


    public void LockAndDisable()
    {
        // Called directly rather than as an RPC, so only this client changes state; disabled then
        // keeps the lock from being detected.
        SetLocked(true);
        disabled = true;
    }

    bool disabled;

    string unlocked = "Unlock";
    string lock_s = "Lock";

    public override bool IsDetectableByCharacter(Character detector)
    {
        return base.IsDetectableByCharacter(detector) 
            && !disabled;
    }
    public override void Detected(Character c)
    {
        // Shows the action the next toggle performs, so a locked door reads Unlock; bots return
        // after the text is set but before base detection.
        SetUIInfo(autoDoor.locked ? unlocked : lock_s, 0);

        if (c.IsBot()) return;

        base.Detected(c);

    }
}
}
