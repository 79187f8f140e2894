/*
 * A plug tied to an electronic item: assigning an outlet powers that item on, and clearing the
 * outlet powers it off. On start, the owner of a preset outlet asks all clients to plug this plug
 * in. While it is plugged in, it stays kinematic. The client that owns the character holding the
 * electronic unplugs it for everyone once the electronic is farther than unplugDistance away.
 * Pickup clears the outlet and raises the start joint's connected mass scale, and drop and throw
 * reset that scale to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;
using Rewired;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PowerPlug : Item
    {
        [Foldout("PowerPlug Setup", false)]
        [SerializeField]
        private PowerOutlet_Interactable outletOnStart;

		[Foldout("PowerPlug Properties", false)]
		public ConfigurableJoint startJoint;
		[Foldout("PowerPlug Properties", false)]
		public Item myElectronic;

        [Foldout("Debug", false)]
        [SerializeField]
        private PowerOutlet_Interactable currentOutlet;
        [Foldout("PowerPlug Properties", false)]
        [SerializeField]
        private SkinnedMeshRenderer cable;
        [Foldout("PowerPlug Properties", false)]
        public float connectedMassMultiplier = 1;
        [Foldout("PowerPlug Properties", false)]
        public float unplugDistance = 1.5f;


        string plugMeInBaby = "Plug me in Baby";
        string plugMeInDaddy = "Plug me in Daddy";

        /// <summary>
        /// True whenever currentOutlet is set; Router reads this to decide whether it is powered.
        /// </summary>
        public bool PluggedIn { get { return currentOutlet != null; } }

		protected override void Start()
		{
			base.Start();

			if (outletOnStart != null)
			{
				if (outletOnStart.phoView.IsMine)
				{
					// Only the outlet's owner sends the RPC, so the plug-in is requested once and
					// applied on all clients.
					outletOnStart.phoView.RPC("PlugOutlet", RpcTarget.All, phoView.ViewID);
				}
			}
		}

		public override void PickUp(int id)
		{
			base.PickUp(id);
			// Picking up unplugs locally, without an RPC, which powers the electronic off.
			SetOutlet(null);

			if (startJoint)
			{
				// Scales the connected body's mass as the joint sees it; for example, 2 makes it
				// count twice as heavy while held.
				startJoint.connectedMassScale = connectedMassMultiplier;
			}
		}
		[PunRPC]
        public override void Drop()
        {
			base.Drop();
			if (startJoint)
			{
				startJoint.connectedMassScale = 1;
			}
		}

		[PunRPC]
		protected override void ThrowItem(Vector3 target)
		{
			base.ThrowItem(target);
			if (startJoint)
			{
				startJoint.connectedMassScale = 1;
			}
		}

		public override void Detected(Character c)
        {
            if(c.characterType == CharacterType.Baby)
            {
                SetWELVERENTip(plugMeInBaby);
            }
            else if(c.characterType == CharacterType.Daddy)
            {
                SetWELVERENTip(plugMeInDaddy);
            }

            base.Detected(c);
            
        }

        public override void SetKinematic(bool state)
        {
            if(currentOutlet != null)
            {
                // While the plug is in an outlet, the requested state is ignored and it stays
                // kinematic.
                base.SetKinematic(true);

                return;
            }
            
            base.SetKinematic(state);
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            if (currentOutlet != null)
            {
                if (myElectronic.GetCharacter())
                {
                   
                    if (myElectronic.GetCharacter().phoView.IsMine)
                    {
                        // With unplugDistance 1.5, carrying the electronic 1.6 units from the plug
                        // runs UnplugInstant on all clients.
                        if (Vector3.Distance(myElectronic.transform.position, transform.position) > unplugDistance)
						{
							phoView.RPC("UnplugInstant", RpcTarget.All);
                        }
                    }
                }
            }
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // The plug cannot be detected while its electronic is held by any character.
            return base.IsDetectableByCharacter(detector) && myElectronic.GetCharacter() == null;
        }

        [PunRPC]
        public void UnplugInstant()
        {
            currentOutlet?.ClearPlug();

            SetStateDetectable();

            SetOutlet(null);
           
        }

        public void SetOutlet(PowerOutlet_Interactable myOutlet)
        {
            currentOutlet = myOutlet;

            // Power follows the outlet: a non-null outlet turns the electronic on, and null turns
            // it off.
            if (myOutlet)
            {
                (myElectronic as Electronic).SetPower(true);
            }
            else
            {
                (myElectronic as Electronic).SetPower(false);
            }
        }

		public override IEnumerator ShrinkAndSpin(float speed, Vector3 direction, Transform targetPoint)
		{
			float timer = 0f;
			// The timer reaches 1 after about 1/speed seconds. For example, speed 2 shrinks the
			// cable and the joint's parent to zero in half a second, after which the cable is
			// hidden.
			while (timer < 1f)
			{
				timer += Time.deltaTime * speed;
				cable.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer);
				startJoint.transform.parent.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer);
				yield return null;
			}
			cable.gameObject.SetActive(false);
		}
	}
}
