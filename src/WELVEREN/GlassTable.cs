/*
 * Makes a glass table that shatters once, synchronised over Photon. It becomes breakable five
 * seconds after Start unless canBreak is already set. A break starts on the client that owns the
 * striker, through a Destroy call, a hammer that is in use or in the air entering its trigger, or
 * a ragdolling character entering it. SendBreakItem allocates shard view IDs and sends BreakItem
 * to all clients. BreakItem then hides the table collider, plays sound and effects, shows the
 * broken object and flings each shard.
 */
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class GlassTable : WELVERENObject, Destroyable
    {
        private string breakSound = "Glass_Break";
        public Collider tableCollider;

        [Foldout("Break Settings", false)]
        public Shard[] shards;

        public bool canBreak = false;

        public string breakTable = "Broke the glass Table";
        int switchPoints = 100;
        public float fallForceNeeded = 5f;

        [Foldout("GlassTable Properties", false)] public GameObject brokenObject;
        [Foldout("GlassTable Properties", false)] public ParticleSystem breakEffect;

        #region Destroyable Methods
        /// <summary>
        /// Only the client that owns the hitting character can start a break.
        /// </summary>
        public void Destroy(Character hitMe)
        {
            if (hitMe != null && hitMe.phoView.IsMine && canBreak)
            {
                SendBreakItem(hitMe);
            }
        }
        #endregion

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            
            if(!canBreak)
                StartCoroutine(Breakable());
        }

        public System.Collections.IEnumerator Breakable()
        {
            yield return new WaitForSeconds(5f);
            canBreak = true;
        }

        /// <summary>
        /// Moves each collider's GameObject to the given layer.
        /// </summary>
        public void SetLayers(int layer)
        {
            for (int i = 0; i < colliders.colliders.Length; i++)
            {
                colliders.colliders[i].gameObject.layer = layer;
            }
        }

        public virtual void OnTriggerEnter(Collider col)
        {
            if (!canBreak)
                return;
            else
            {
                // The hammer check does not return, so the same trigger contact is then also
                // tested for a character.
                Hammer hammer = null;
                if (col.attachedRigidbody != null)
                    hammer = col.attachedRigidbody.GetComponent<Hammer>();
                if (hammer != null)
                {
                    if (hammer.GetItemState() == ItemState.BeingUsed || hammer.GetItemState() == ItemState.InAir)
                    {
                        if (hammer.phoView.IsMine)
                            SendBreakItem(hammer.myCharacter);
                    }
                }
            }

            CharacterCollider ccHit = col.GetComponent<CharacterCollider>();
            if (ccHit == null)
                return;
            Character c = ccHit.GetCharacter();

            // A character entering the trigger breaks the table only while its ragdoll is playing,
            // and only on the client that owns it.
            if (c.phoView.IsMine && c.ragdoll.IsPlaying())
                SendBreakItem(c);
        }

        public bool CheckIfItemWasThrownByBaby(Collider col)
        {
            {
                Item item = col.attachedRigidbody.GetComponent<Item>();
                if (item != null)
                {
                    Debug.Log("item hit tablel");
                    if (item.lastCharacter.characterType == CharacterType.Baby)
                    {
                        if (item.lastCharacter.phoView.IsMine)
                        {
                        }
                        
                    }
                }
            }

            return false;
        }

        void SendBreakItem(Character c)
        {
            if (!c.phoView.IsMine)
                return;
            // A Baby that breaks the table scores switchPoints (100) party points under the
            // breakTable label.
            if (c.characterType == CharacterType.Baby)
                GameMode.ScorePointPartyPoints(c, switchPoints, breakTable);

            int[] ids;
            // Allocates one view ID per shard for the local player; with no shards, the array
            // holds only -1 as the marker BreakItem checks.
            if (shards != null && shards.Length != 0)
            {
                ids = new int[shards.Length];
                for (int i = 0; i < ids.Length; i++)
                    ids[i] = PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber);
            }
            else
                ids = new int[1] {-1};

            phoView.RPC("BreakItem", RpcTarget.All, ids);
        }

        [PunRPC]
        public void BreakItem(int[] ids)
        {
            // canBreak also acts as a once-only guard, so any BreakItem call after the first does
            // nothing.
            if (!canBreak) return;
            canBreak = false;

            tableCollider.gameObject.SetActive(false);
            PlaySound(breakSound);

            if (breakEffect)
                breakEffect.Play();

            // Shards take the sent view IDs in order, so shard i shares one network ID on every
            // client; ids must have at least as many entries as shards.
            if (ids[0] != -1)
            {
                for (int i = 0; i < shards.Length; i++)
                {
                    shards[i].ForceAwake();
                    shards[i].phoView.ViewID = ids[i];
                }

                brokenObject.SetActive(true);
                brokenObject.transform.parent = HierarchyManager.BrokenObjects;

                Vector3 force = Vector3.zero;

                for (int i = 0; i < shards.Length; i++)
                {
                    // Each shard gets an instant velocity of 1.5 times (random in [-1, 1], 1,
                    // random in [-1, 1]), so (0.4, 1, -0.2) becomes (0.6, 1.5, -0.3).
                    force.Set(Random.Range(-1f, 1f), 1f, Random.Range(-1f, 1f));
                    force *= 1.5f;
                    shards[i].GetRigidbody().AddForce(force, ForceMode.VelocityChange);
                }
            }
            else
            {
                brokenObject.SetActive(true);
                brokenObject.transform.parent = HierarchyManager.BrokenObjects;
            }

            SetKinematic(true);
        }
    }
}
