/*
 * Edible float that is worn rather than eaten: eating it, or being hit by it after a throw,
 * applies a FloatyBuff and attaches the item to the character's hips. Once attached, the item is
 * undetectable and kinematic with its colliders off, and its mesh sits under a daddy-sized or
 * baby-sized scale object. Throw hits are checked only on the owning client and broadcast by RPC,
 * so every client attaches it.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class Floaty : Edible, Floatable
    {
        [FoldoutAttribute("Floaty Properties", false)]
        public int daddyHealthEffectPower;
        [FoldoutAttribute("Floaty Properties", false)]
        public int daddySicknessEffectPower;
        [FoldoutAttribute("Floaty Properties", false)]
        public int daddyEnergyEffectPower;
    
        [FoldoutAttribute("Floaty Properties", false)]
        public Vector3 floatyOffset;

        [FoldoutAttribute("Floaty Properties", false)]
        public GameObject meshScale;

        [FoldoutAttribute("Floaty Properties", false)]
        public Vector3 scale;
        [FoldoutAttribute("Floaty Properties", false)]
        public GameObject daddyScale;

        [FoldoutAttribute("Floaty Properties", false)]
        public GameObject babyScale;

        private string floatyAdd = "Floaty_Add";

        protected override void EnterUndetectableState()
        {
            base.EnterUndetectableState();
            colliders.Deactivate();
            SetKinematic(true);
        }
        /// <summary>
        /// Re-applied every frame while undetectable, so physics stays off while the item is worn.
        /// </summary>
        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();
            SetKinematic(true);
        }

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages(new string[] { "Equip", "Pick Up", "Move" });
            SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Interact, GameControlSprite.Control.Drop });
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(new string[] { "Equip", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

		[PunRPC]
		public override void Ate(int characterId)
		{
            // Replaces the base Ate entirely, so no stat changes, points or disabling happen;
            // another eater gets the buff only when onEatBuff is set, while the holder always gets
            // it.
            Character c = PhotonView.Find(characterId).GetComponent<Character>();
            if (myCharacter != c)
            {
                if (onEatBuff != null)
                {
                    ApplyFloatyBuff(c);
                }
            }           
            else
            {
                ApplyFloatyBuff(myCharacter);
            }
		}

		public void SetToNone()
        {
            SetStateDetectable();
        }

        /// <summary>
        /// The buff created from onEatBuff is cast to FloatyBuff and linked back to this item.
        /// </summary>
        public void ApplyFloatyBuff(Character character)
        {
            (character.buffManager.Buff(onEatBuff, buffDuration) as FloatyBuff).SetFloaty(this);
            PlaySound(floatyAdd);
            // Dropped before reparenting so it leaves the hand, then placed at the hip bone's
            // origin with floatyOffset as its local rotation.
            Drop();
            SetStateUndetectable();
            transform.parent = character.animController.GetBone(HumanBodyBones.Hips);
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = floatyOffset;

            if (character.characterType == CharacterType.Daddy)
            {
                // Any type other than Daddy gets the baby scale; LocalReset then fits the mesh to
                // its new parent.
                meshScale.transform.parent = daddyScale.transform;
            }
            else
            {
                meshScale.transform.parent = babyScale.transform;
            }

            meshScale.transform.LocalReset();
        }

        [PunRPC]
        public void ApplyFloatyBuffViaRPC(int characterId)
        {
            Character character = PhotonView.Find(characterId).GetComponent<Character>();
            ApplyFloatyBuff(character);            
        }

		public override void OnCollisionEnter(Collision other)
		{
			base.OnCollisionEnter(other);
            // Only the owner checks throw hits, so the RPC is sent once.
            if (!phoView.IsMine) return;
			if (GetItemState() == ItemState.InAir)
            {
                // Only a thrown floaty applies the buff on contact; a dropped one does not.
                if (dropState != DropType.Thrown) return;
				CharacterCollider cc = other.gameObject.GetComponent<CharacterCollider>();
				CheckCharacterHit(cc);

				// Hits that are not on a character stop here, after CheckCharacterHit has run.
				if (cc == null) return;
				Character c = cc.GetCharacter();
				phoView.RPC("ApplyFloatyBuffViaRPC", RpcTarget.All, c.phoView.ViewID);

			}
			
        }
    }
}
