/*
 * Mount point that only characters holding a propane tank can detect. Interact records the held
 * tank and links it back to this trigger. Completing the interaction drops the tank, parents it at
 * the offset with the grill's rotation and joins it to the grill's Rigidbody with a FixedJoint.
 * PropaneSet drives the Place or Grab prompt.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PropaneTrigger : Interactable
    {
        public GameObject toActivate;
        public GameObject offset;
        public bool PropaneSet;
        public Propane propane;
        public WELVERENObject grill;
        public BoxCollider detectionBox;
        string addPropaneEvent = "";

        public override bool IsDetectableByCharacter(Character detector)
        {
            if (detector.inventory.curItem is Propane)
            {
                return true;
            }
            return false;
        }

        protected override void Update()
        {
            base.Update();
            if(PropaneSet == false)
            {
				// While empty, toActivate is hidden again every frame.
				toActivate.SetActive(false);
				SetUIInfo("Place");
            }
            else
            {
				SetUIInfo("Grab");
            }
        }

        protected override void CompleteInteraction()
        {
            base.CompleteInteraction();
            propane.Drop();         
            propane.transform.rotation = grill.transform.rotation;

            propane.transform.parent = offset.transform;
            propane.transform.localPosition = Vector3.zero;
            // The joint holds the tank to the grill's body until Propane.EnterHeldState destroys
            // it on pickup.
            propane.gameObject.AddComponent<FixedJoint>();
            propane.gameObject.GetComponent<FixedJoint>().connectedBody = grill.Rigidbody;

            PlaySound(addPropaneEvent);
			detectionBox.enabled = false;
            PropaneSet = true;
        }

        public override void Interact(Character character)
        {
            base.Interact(character);
            Debug.Log("No?");
            propane = character.inventory.curItem.GetComponent<Propane>();
            propane.propaneTrigger = this;
        }
    }

}
