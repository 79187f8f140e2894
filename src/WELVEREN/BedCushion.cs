/*
 * Keeps the cushion's normal bounce but skips any rigidbody in the ignore list until a character
 * first bounces, which empties the list for good. Character bounces are counted, and from the
 * fifth one on, the client that owns the bouncing character asks the furniture to break.
 */
using Homebrew;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class BedCushion : Cushion_Rework
    {
        [Foldout("Ignore Until First Character Bounce", false)]
        [SerializeField]
        private List<Rigidbody> toIgnore;
        [SerializeField]
        [Foldout("Debug", false)]
        private int characterBounceCount;

        [SerializeField]
        private Rigidbody rb;

        [SerializeField]
        private Furniture furniture;

        public Rigidbody Rigidbody { get { return rb; } }

        protected override void BounceARigidbody(Rigidbody rb)
        {
            if (toIgnore.Contains(rb) == true)
            {
                return;
            }
            
            base.BounceARigidbody(rb);
        }

        protected override void BounceCharacter(Character c)
        {
            base.BounceCharacter(c);

            toIgnore.Clear();
            characterBounceCount++;

            // Only the owner of the bouncing character sends the break, and every bounce at a
            // count of 5, 6 and so on sends it again.
            if (characterBounceCount >= 5 && c.phoView.IsMine)
            {
                Debug.Log("Breaking couch");
                furniture.SendBreakItem(c);
            }
        }
    }
}
