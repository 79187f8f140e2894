/*
 * Edible whose Start makes every collider in its own hierarchy ignore the others, so its parts
 * never collide with each other.
 */
using UnityEngine;

namespace WELVEREN
{
    public class StrangeRubberObject : Edible
    {
        protected override void Start()
        {
            base.Start();

            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

            colliders.IgnoreColliders(colliders, true);
        }
    }
}
