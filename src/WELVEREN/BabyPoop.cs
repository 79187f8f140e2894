/*
 * A pooled shard that always disables through the base with false and then goes back to its IBS
 * pool.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BabyPoop : Shard
    {
        public BabyPerks.IrritableBabySyndrome myIBS;

        public override void Disable(bool disableImmediate = false)
        {
            base.Disable(false);
            myIBS.Pool(this);
        }

        /// <summary>
        /// Destroying only deactivates the GameObject, so the instance stays available to the pool.
        /// </summary>
        protected override void DestroyItem() { DISABLER.DisableGameObject(gameObject); }
    }
}
