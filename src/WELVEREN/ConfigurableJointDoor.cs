/*
 * Drives a Door whose hinge is a ConfigurableJoint, keeping the rigidbody kinematic whenever the
 * door should not swing. Start captures the closed rotation and the joint's angular Y limit, sets
 * the door kinematic, and sets up jiggle and interact prompts. While interacting, an open door
 * freezes once it is within 2 degrees of the closed rotation turned 90 degrees about X. Setting
 * the Closed state also freezes it.
 */
using UnityEngine;
using FIMSpace.Jiggling;
using Homebrew;

namespace WELVEREN
{
    public class ConfigurableJointDoor : Door
    {
        private ConfigurableJoint configurableJoint;
        private SoftJointLimit angularYLimit;

        protected override void Start()
        {
            // Non-owners are made kinematic, and the next kinematic call freezes the owner too, so
            // the door only moves once a later state change releases it.
            if(!phoView.IsMine) SetKinematic(true);
            originalLeftHandTarget = leftHandTarget;

            configurableJoint = GetComponent<ConfigurableJoint>();
            // Read from the rigidbody, not the transform, so the reference matches what physics
            // reports.
            closedRot = GetRigidbody().rotation;
            
            SetKinematic(true);
            SetUpJiggle();
            
            SetDetectedControls(GameControlSprite.Control.Interact);
            SetDetectedMessages(openString);
            SetUIInfo(openString, GameControlSprite.Control.Interact);


            angularYLimit = configurableJoint.angularYLimit;
        }

        protected override void UpdateInteracting()
        {
            base.UpdateInteracting();

            // Example: a door closed at identity freezes when its rotation comes within 2 degrees
            // of 90 degrees about X.
            if(doorState == DoorState.Open && Quaternion.Angle(closedRot * Quaternion.Euler(90, 0, 0), transform.rotation) < 2) GetRigidbody().isKinematic = true;
        }

        protected override void SetDoorState(DoorState doorState)
        {
            base.SetDoorState(doorState);
            if (doorState == DoorState.Closed) {
                SetKinematic(true);
            }
        }
    }
}
