/*
 * Makes a breakable item that Baby characters cannot detect and that is marked unusable by babies.
 * It breaks when hit by a vehicle or a ragdolling character, or when it flies faster than
 * breakForce. Its colliders return to the Furniture layer after it is dropped or leaves the air.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Furniture : Item
    {
        public const int FURNITURE_LAYER = 11;

        protected override void Start()
        {
            base.Start();
            
            babyUsable = false;

            breakForce = 5f;
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            if (detector.characterType == CharacterType.Baby)
                return false;
            
            return base.IsDetectableByCharacter(detector);
        }
        
        public virtual void Block(int characterId)
        {
            
        }

        protected override bool CanBreak(Collision col)
        {
            // Vehicles and ragdolling characters, found on the rigidbody itself or through its
            // CharacterCollider, break it at any speed.
            if (col.collider.attachedRigidbody)
            {
                if (col.collider.attachedRigidbody.GetComponent<Vehicle>())
                {
                    return true;
                }

                Character isCharacter = col.collider.attachedRigidbody.GetComponent<Character>();

                if (!isCharacter)
                    isCharacter = col.collider.attachedRigidbody.GetComponent<CharacterCollider>()?.GetCharacter();
                
                if ((bool)isCharacter && isCharacter.ragdoll.GetRagdollState() == Ragdoll.RagdollState.Ragdolling)
                {
                    return true;
                }
            }

            // Otherwise only in-air furniture breaks, and only above breakForce (5): 6 m/s breaks
            // it, 4 m/s does not.
            if (GetItemState() != ItemState.InAir)
                return false;

            return GetRigidbody().velocity.magnitude > breakForce;
        }

        public override void OnCollisionEnter(Collision col)
        {
            base.OnCollisionEnter(col);
        }

        public override void Drop()
        {
            base.Drop();
            SetLayers(Layers.Furniture);
        }
        
        protected override void ExitInAir()
        {
            base.ExitInAir();
            SetLayers(Layers.Furniture);
        }
    }
}
