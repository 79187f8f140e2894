/*
 * Turns a box volume on a mower into a chipping zone. While it is enabled the mower's mow sound
 * plays. On each physics step with a driver present, it overlaps the box against toCast and scores
 * and chips each destroyable item found.
 */
namespace WELVEREN
{
    using Homebrew;
    using Photon.Pun;
    using UnityEngine;

    public class MowZone : MonoBehaviour
    {
        // ### INSPECTOR VARIABLES

        [UnityEngine.SerializeField]
        private Mower myMower;

        [UnityEngine.SerializeField]
        private LayerMask toCast;

        /// <summary>
        /// Points per chipped item; Edible items add their eat points on top.
        /// </summary>
        [SerializeField]
        [FoldoutAttribute("Point Party")]
        private int partyBasePoints = 5;

        [SerializeField]
        [FoldoutAttribute("Point Party")]
        private string pointsMessage = "";

        // ### FIELDS
        [SerializeField]
        [FoldoutAttribute("Debug")]
        private Collider[] collidersHit = new Collider[10];

        // ### PROPERTIES
        public Mower Mower
        {
            get
            {
                return myMower;
            }
        }

        // ### UNITY METHODS

        private void OnEnable()
        {
            myMower.PlayMowSound();
        }

        private void OnDisable()
        {
            myMower.StopMowSound();
        }

        // ### METHODS

        public Mower GetMower()
        {
            return myMower;
        }
        
        private void FixedUpdate()
        {
            if (myMower.GetCharacter() != null)
            {
                // Half extents are half lossyScale, so the box matches the transform's scaled unit
                // cube. At most 10 colliders fit in the buffer, and any more are not visited.
                int numberOfColliders = Physics.OverlapBoxNonAlloc(transform.position, transform.lossyScale * 0.5f, collidersHit, transform.rotation, toCast);
                for (int x = 0; x < numberOfColliders; x++)
                {
                    Item itemHit = collidersHit[x].GetComponentInParent<Item>();

                    // Skips non-items and the mower itself. An item with several colliders in the
                    // box is visited once per collider.
                    if (itemHit != null && itemHit != myMower)
                    {
                        // Only the client owning the hit item scores and chips it.
                        if (itemHit.phoView.IsMine)
                        {
                            if (itemHit.GetItemState() != Item.ItemState.DISABLED)
                            {
                                // Daddy characters are never mowed.
                                if (itemHit is Character && (itemHit as Character).characterType == CharacterType.Daddy)
                                {
                                    continue;
                                }

                                if (itemHit.CanBeDestroyed)
                                {
                                    if (itemHit is Edible)
                                    {
                                        // For example, an Edible worth 3 eat points earns 5 + 3 =
                                        // 8.
                                        GameMode.ScorePointPartyPoints(myMower.GetCharacter(), partyBasePoints + (itemHit as Edible).CalculateEatPoints(), pointsMessage);
                                    }
                                    else
                                    {
                                        GameMode.ScorePointPartyPoints(myMower.GetCharacter(), partyBasePoints, pointsMessage);
                                    }
                                    myMower.phoView.RPC("Chip", RpcTarget.All, itemHit.phoView.ViewID);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
