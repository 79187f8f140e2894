/*
 * Makes a throwable fruit that splats in two stages. Each splat path runs the base splat and then
 * FruitSplat. The first splat swaps the whole model and collider for the half ones and starts a
 * 2.5 second countdown; a second splat hides the half and disables the fruit. While the countdown
 * runs in the undetectable state, the fruit stays kinematic with its colliders off, then it turns
 * detectable. A fruit linked to a tree is kept kinematic until a character interacts with it.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Fruit : Edible
    {
        [Foldout("Fruit", false)] public GameObject fruitHalf;
        [Foldout("Fruit", false)] public GameObject fruitWhole;
        [Foldout("Fruit", false)] public GameObject regularCollider;
        [Foldout("Fruit", false)] public GameObject fruitHalfCollider;
        [Foldout("Fruit", false)]
        public Buff splatBuff;
        /// <summary>
        /// A negative value means no splat countdown is running; FruitSplat sets it to 2.5 only
        /// when the half model is showing.
        /// </summary>
        private float splatTimer = -1f;
        
        [SerializeField, Foldout("Fruit Debug", false)] private FruitTreeSpawn myTree;

        private string fruitSplatSound = "Fruit_Splat";

        protected override void Awake()
        {
            base.Awake();

            // Every fruit takes big bites and sets onHit to Splat.
            biteType = BiteType.Big;

            onHit = "Splat";
        }

        public override void Interact(Character interactor)
        {
            base.Interact(interactor);

            // Interacting unlinks the fruit from its tree, so SetKinematic accepts false again.
            SetTree(null);
        }

        public override void SetKinematic(bool state)
        {
            // While a tree is set, any request is turned into kinematic true.
            if (myTree != null)
            {
                base.SetKinematic(true);
                return;
            }
            base.SetKinematic(state);
        }

        public void SetTree(FruitTreeSpawn myTree)
        {
            this.myTree = myTree;
        }

        private void FruitSplat()
        {
            // First splat turns the whole fruit into the half and uses the half's renderer for
            // outlines. A later splat hides the half and disables the fruit.
            if (fruitWhole.activeSelf)
            {
                fruitHalfCollider.SetActive(true);
                fruitHalf.SetActive(true);
                regularCollider.SetActive(false);
                fruitWhole.SetActive(false);
                meshControl.SetOutlineRenderers(fruitHalf.GetComponent<MeshRenderer>());
            }
            else
            {
                fruitHalf.SetActive(false);
                SetDisabled();
            }

            // The half is active only after the first splat, so only that case starts the
            // countdown.
            if (fruitHalf.activeSelf)
                splatTimer = 2.5f;

            eatEffect.Play(false);
            PlaySound(fruitSplatSound);
        }
        [PunRPC]
        protected override void ThrowItem(Vector3 target)
        {
            // Re-parents the fruit and nudges it one unit along the throw direction before the
            // base throw runs.
            SetRoomAsParent();
            transform.position += target.normalized;
            base.ThrowItem(target);
        }

        protected override void SplatCharacter(CharacterCollider ccHit, bool RPCOthers, Vector3 localPosition, Quaternion localRotation, bool usePositions = false)
        {
            base.SplatCharacter(ccHit, RPCOthers, localPosition, localRotation);

            FruitSplat();
        }

        protected override void SplatPhotonObject(PhotonView photonObjectHit, bool RPCOthers, Vector3 localPosition,
            Quaternion localRotation, bool usePositions = false)
        {
            base.SplatPhotonObject(photonObjectHit, RPCOthers, localPosition, localRotation);
            
            FruitSplat();
        }

        protected override void SplatWorld(bool RPCOthers, Vector3 rigidbodyPosition, Quaternion rigidbodyRotation)
        {
            base.SplatWorld(RPCOthers, rigidbodyPosition, rigidbodyRotation);
            
            FruitSplat();
        }

        /// <summary>
        /// Waits five seconds, then for about one second lerps the scale toward zero with a rising
        /// factor, and finally snaps it to zero. Each frame removes a growing fraction of what is
        /// left, so at timer 0.5 half of the remaining scale goes in that frame.
        /// </summary>
        System.Collections.IEnumerator ShrinkMe()
        {
            yield return new WaitForSeconds(5f);
            
            float timer = 0f;
            while (timer < 1f)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, timer);
                timer += Time.deltaTime;
                yield return null;
            }

            transform.localScale = Vector3.zero;
        }

        public override void CollisionAction(Collider col, Vector3 hitPoint, Vector3 normal)
        {
            base.CollisionAction(col, hitPoint, normal);
            CheckSplatCollision(col, hitPoint, normal);
        }

        protected override void UpdateUndetectableState()
        {
            base.UpdateUndetectableState();

            // Counts the splat timer down; on the frame it drops below zero, the fruit becomes
            // detectable.
            if (splatTimer > 0f)
            {
                colliders.Deactivate();
                SetKinematic(true);
                splatTimer -= Time.deltaTime;
                if (splatTimer < 0f)
                    SetStateDetectable();
            }
        }

        protected override void EnterDetectableState()
        {
            base.EnterDetectableState();

            SetRoomAsParent();
        }
    }
}
