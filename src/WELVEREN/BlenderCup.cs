/*
 * A drinkable cup that attaches to a blender base, spins while the base has power, and blends
 * items into its liquid. While attached it is kinematic with trigger colliders and is pinned to
 * the base's cupPosition on each physics step. The attachment is synced over Photon as the base's
 * view ID, or -1 when unattached. The Blend RPC removes the blended item, awards points, adds its
 * effects and buffs to the drink, tints the liquid, and sets a fill target that ItemUpdate eases
 * toward. Collected buffs are applied and cleared when the cup is drunk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class BlenderCup : Drinkable
    {
        #region Declarations

        /// <summary>
        /// Blending means ItemUpdate is easing the liquid from prevFill to targetFill.
        /// </summary>
        public enum BlendingState
        {
            None,
            Blending
        }

        /// <summary>
        /// Running product of the blended items' colours; it restarts from white when a blend
        /// starts on an empty cup.
        /// </summary>
        [SerializeField]
        private Color currentLiquidColor = Color.white;

        [SerializeField]
        private MeshRenderer liquidMesh;
        [Homebrew.Foldout("Blender Properties", false)]
        [SerializeField]
        private Transform toSpin;

        [Homebrew.Foldout("Blender Debug", false)]
        [SerializeField]
        private BlenderBase attachedBase;
        public BlenderBase AttachedBase { get { return attachedBase; } }
        /// <summary>
        /// One reused property block, created in Awake, sets the liquid colour on the renderer
        /// without making a new material.
        /// </summary>
        MaterialPropertyBlock block;

        [SerializeField]
        private BlenderVehicle myVehicle;
        public BlenderVehicle BlenderVehicle { get { return myVehicle; } }
        /// <summary>
        /// blendTimer grows by deltaTime times this value, so a speed of 2 finishes the ease in
        /// half a second.
        /// </summary>
        private float blendSpeed = 1;
        private float targetFill;
        private float prevFill;
        private float blendTimer;
        [SerializeField]
        private BlendingState blendingState;

        [Homebrew.Foldout("Blender Debug", false)]
        [SerializeField]
        private List<Buff> onDrinkBuffs = new List<Buff>();

        private string blenderBlend = "Blend_Item";
        private string babySound = "Blend_Baby";

        /// <summary>
        /// A non-character blend scores this plus the item's CalculateEatPoints.
        /// </summary>
        [SerializeField]
        private int base_blendPoints = 10;
        [SerializeField]
        private string message = "Blended ";

        [SerializeField]
        private int juicy_babyPoints = 500;
        [SerializeField]
        private string juicy_message = "Juicy Baby";
        #endregion

        #region Overrides
        protected override void Awake()
        {
            base.Awake();
            block = new MaterialPropertyBlock();
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            if(attachedBase != null)
            {
                if(attachedBase.IsPoweredOn() == true)
                {
                    Spin();
                }

                // The cup detaches when the base is held but is not the holder's current item, or
                // when the holder's inventory is in any state other than None, PickingUp included.
                if(attachedBase.myCharacter != null)
                {
                    if(attachedBase.CurrentItemState == ItemState.Held)
                    {
                        if(attachedBase.myCharacter.inventory.curItem != attachedBase || attachedBase.myCharacter.inventory.GetInventoryState() == Inventory.InventoryState.PickingUp || attachedBase.myCharacter.inventory.GetInventoryState() != Inventory.InventoryState.None)
                        {
                            SetAttachedBase(null);
                            SetKinematic(false);
                        }
                    }
                }
            }

            // Example: with blendSpeed 2, prevFill 0.4 and targetFill 0.6, after 0.25 s blendTimer
            // is 0.5 and the level is 0.5. Once blendTimer reaches 1, the level is exactly
            // targetFill and blending stops.
            if(blendingState == BlendingState.Blending)
            {
                blendTimer += Time.deltaTime * blendSpeed;
                InitializeLiquidLevel(Mathf.Lerp(prevFill, targetFill, blendTimer));
                if(blendTimer >= 1)
                {
                    blendingState = BlendingState.None;
                }
            }
        }

       
        /// <summary>
        /// Appends the base's view ID after the Drinkable data, or -1 when unattached. ReadStream
        /// must read the same values in the same order.
        /// </summary>
        protected override void WriteStream(Photon.Pun.PhotonStream stream)
        {
            base.WriteStream(stream);

            if (attachedBase == null)
            {
                stream.SendNext(-1);
                return;
            }
            stream.SendNext(attachedBase.phoView.ViewID);
        }

        /// <summary>
        /// Once the cup is drained to 0 or below, the summed effect powers are reset, so later
        /// blends don't add onto old effects.
        /// </summary>
        protected override void SubtractLiquidLevel(float toSubtract)
        {
            base.SubtractLiquidLevel(toSubtract);

            if (GetLiquidLevel() <= 0)
            {
                drinkSicknessEffectPower = 0f;
                drinkHealthEffectPower = 0f;
                drinkEnergyEffectPower = 0f;
            }
        }
        
        protected override void ReadStream(Photon.Pun.PhotonStream stream)
        {
            base.ReadStream(stream);

            // Read after base.ReadStream to match the order in which WriteStream wrote it.
            int attachedID = (int)stream.ReceiveNext();

            if(attachedID != -1)
            {
                BlenderBase read = Photon.Pun.PhotonView.Find(attachedID).GetComponent<BlenderBase>();
                // SetAttachedBase runs only when the attachment changes, so repeated packets don't
                // drop the cup again or replay SetCup sounds.
                if(read != attachedBase)
                {
                    SetAttachedBase(read);
                }
            }
            else
            {
                if(attachedBase != null)
                {
                    SetAttachedBase(null);
                }
            }
        }

        /// <summary>
        /// Ignored while attached, so other code can't make the pinned cup dynamic. For the same
        /// reason SetAttachedBase sets isKinematic directly when attaching.
        /// </summary>
        public override void SetKinematic(bool state)
        {
            if(attachedBase)
            {
                return;
            }
            base.SetKinematic(state);
        }

        /// <summary>
        /// While attached, each physics step snaps the body to the base's cupPosition and skips the
        /// usual detectable-state handling; UpdateDetectableState below is skipped the same way.
        /// </summary>
        protected override void FixedUpdateDetectableState()
        {
            if(attachedBase != null)
            {
                SetKinematic(true);

                GetRigidbody().position = attachedBase.cupPosition.position;
                GetRigidbody().rotation = attachedBase.cupPosition.rotation;

                return;
            }
            base.FixedUpdateDetectableState();
        }

        protected override void UpdateDetectableState(bool isMine)
        {
            if(attachedBase == null)
            {
                base.UpdateDetectableState(isMine);
            }
        }
        #endregion

        #region BlenderCup

        /// <summary>
        /// Releases the old base first, so it forgets this cup, then links the new one both ways.
        /// Attaching drops the cup from any holder and makes it kinematic with trigger colliders,
        /// so it sits in the base without colliding. Detaching makes the colliders solid and calls
        /// SetKinematic(false). Passing null while unattached just applies the detached settings
        /// again.
        /// </summary>
        public void SetAttachedBase(BlenderBase attachedTo)
        {
            if(attachedBase != null)
            {
                attachedBase.SetCup(null);
            }

            attachedBase = attachedTo;

            if (attachedBase != null)
            {
                attachedBase.SetCup(this);

                if(myCharacter != null)
                {
                    Drop();
                }
                GetRigidbody().isKinematic = true;
                for (int i = 0; i < colliders.colliders.Length; i++)
                {
                    colliders.colliders[i].isTrigger = true;
                }
            }
            else
            {
                for (int i = 0; i < colliders.colliders.Length; i++)
                {
                    colliders.colliders[i].isTrigger = false;
                }
                SetKinematic(false);
            }
        }

        public override void PickUp(int characterId)
        {
            base.PickUp(characterId);
            // Picking the cup up detaches it from any base.
            SetAttachedBase(null);
        }

        public void Spin()
        {
            // 720 degrees per second about the local up axis, so two turns a second.
            toSpin.Rotate(Vector3.up * 720 * Time.deltaTime, Space.Self);
        }

        [Photon.Pun.PunRPC]
        public void Blend(int toBlendId, float blendSpeed = 2f)
        {
            this.blendSpeed = blendSpeed;
            prevFill = liquidVolume.level;
            PlaySound(blenderBlend);

            Item blendedItem = Photon.Pun.PhotonView.Find(toBlendId).GetComponent<Item>();

            if(blendedItem.myCharacter != null)
            {
                PlaySound(blenderBlend);
                blendedItem.Drop();
            }

            // Only items that are not characters are disabled and later shrunk.
            if (!(blendedItem is Character))
            {
                blendedItem.Disable(false);
            }

            targetFill = prevFill;

            // A character raises the fill to at least 0.85, or by a quarter if it is already at
            // 0.85 or more: 0.3 becomes 0.85, and 0.9 becomes 1.125, which is clamped to 1.
            if(blendedItem is Character)
            {
                if((blendedItem as Character).characterType == CharacterType.Baby)
                {
                    GameMode.ScorePointPartyPoints(blendedItem as Character, juicy_babyPoints, juicy_message);
                }

                PlaySound(babySound);
                if (targetFill < 0.85f)
                {
                    targetFill = 0.85f;
                }
                else
                {
                    targetFill *= 1.25f;
                }
            }
            else
            {
                GameMode.ScorePointPartyPoints(blendedItem.lastCharacter, base_blendPoints + blendedItem.CalculateEatPoints(), message + blendedItem.GetWELVERENName());
            }

            if (blendedItem.shards != null && blendedItem.shards.Length > 0)
            {
                for(int i = 0; i < blendedItem.shards.Length; i++)
                {
                    Shard shard = blendedItem.shards[i];

                    targetFill *= 1.05f;
                    drinkHealthEffectPower += shard.healthEffectPower;
                    drinkSicknessEffectPower += shard.sicknessEffectPower;
                    drinkEnergyEffectPower += shard.energyEffectPower;

                    if (shard.onEatBuff != null)
                    {
                        onDrinkBuffs.Add(shard.onEatBuff);
                    }
                }
            }

            if (blendedItem is Edible)
            {
                Edible blendedEdible = blendedItem as Edible;

                targetFill *= 1.25f;
                drinkHealthEffectPower += blendedEdible.healthEffectPower;
                drinkSicknessEffectPower += blendedEdible.sicknessEffectPower;
                drinkEnergyEffectPower += blendedEdible.energyEffectPower;

                if (blendedEdible.onEatBuff != null)
                {
                    onDrinkBuffs.Add(blendedEdible.onEatBuff);
                }
            }

            // A drinkable's effect powers are scaled by its liquid level: a half-full drink adds
            // half its powers. Its buff is collected only if it still holds some liquid.
            if(blendedItem is Drinkable)
            {
                Drinkable blendedDrinkable = blendedItem as Drinkable;
                drinkHealthEffectPower += blendedDrinkable.drinkHealthEffectPower * blendedDrinkable.GetLiquidLevel();
                drinkSicknessEffectPower += blendedDrinkable.drinkSicknessEffectPower * blendedDrinkable.GetLiquidLevel();
                drinkEnergyEffectPower += blendedDrinkable.drinkEnergyEffectPower * blendedDrinkable.GetLiquidLevel();
                if(blendedDrinkable.onDrinkBuff != null && blendedDrinkable.GetLiquidLevel() > 0)
                {
                    onDrinkBuffs.Add(blendedDrinkable.onDrinkBuff);
                }
            }

            // Colours multiply together, and an empty cup restarts from white so an old tint
            // doesn't carry over. For example, white times (1,0,0) gives red, and then times
            // (0,1,0) gives black.
            if (prevFill <= 0)
            {
                currentLiquidColor = Color.white;
            }
            currentLiquidColor *= blendedItem.myColor;
            block.SetColor("_Color", currentLiquidColor);
            block.SetColor("_SColor", currentLiquidColor);
            liquidMesh.SetPropertyBlock(block);


            if (!(blendedItem is Character))
            {
                blendedItem.StartCoroutine(blendedItem.ShrinkAndSpin(blendSpeed, transform.right, toSpin));
            }
            targetFill = Mathf.Clamp(targetFill, 0.25f, 1);
            blendTimer = 0f;
            blendingState = BlendingState.Blending; 

            // Blending a plug also blends its electronic at the default speed 2, as a direct call
            // that each client makes for itself. Blending an electronic only shrinks its plug.
            if(blendedItem is PowerPlug)
            {
                Blend((blendedItem as PowerPlug).myElectronic.phoView.ViewID);
            }
            else if(blendedItem is Electronic)
            {
                PowerPlug plug = (blendedItem as Electronic).GetPlug();
                if (plug != null)
                {
                    plug.StartCoroutine(plug.ShrinkAndSpin(blendSpeed, transform.right, toSpin));
                }
            }
        }

        protected override void HandleLiquidVolume()
        {
            // The liquid object is shown only while its level is above 0.
            if(liquidVolume)
            {
                liquidVolume.gameObject.SetActive(liquidVolume.level > 0);
            }
        }
        #endregion

        #region Useable
        public override bool IsDetectableByCharacter(Character detector)
        {
            // The cup can't be detected while its vehicle's baby blend state is anything other
            // than None.
            return base.IsDetectableByCharacter(detector) && myVehicle.BlendingBabyState == BlenderVehicle.BabyBlendState.None;
        }
        #endregion

        #region Drinkable

        /// <summary>
        /// Applies each collected buff to the drinker for drinkBuffTime, then empties the list so
        /// each buff is given only once.
        /// </summary>
        protected override void ApplyOnDrinkBuff()
        {
            base.ApplyOnDrinkBuff();
            for (int i = 0; i < onDrinkBuffs.Count; i++)
                GetCharacter().buffManager.Buff(onDrinkBuffs[i], drinkBuffTime);
            onDrinkBuffs.Clear();
        }
        #endregion
    }
}
