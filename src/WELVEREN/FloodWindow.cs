/*
 * Window version of the flood door. It counts as broken when its window collider reports broken.
 * While the linked flood water is active, it plays its drain particles only if the window is
 * broken and the surface is at or above its max point.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class FloodWindow : FloodLimiter
    {
        [Foldout("Setup")]
        [SerializeField] WindowCollider windowCollider;

        [SerializeField]
        [Foldout("Setup")]
        ParticleSystem drainEffect;

        public override bool Broken()
        {
            return windowCollider.Broken;
        }
         protected override void Reset()
        {
            base.Reset();

            // When added in the editor, takes the first WindowCollider on this object or its
            // children.
            windowCollider = transform.GetComponentInChildren<WindowCollider>();
        }

        void Update()
        {
            // Without a linked flood water the component disables itself, and nothing in this
            // class enables it again.
            if(linkedFloodWater == null)
            {
                enabled = false;
                return;
            }

            if(linkedFloodWater._State != FloodWater.State.None)
            {
                if (drainEffect == null)
                {
                    Debug.LogWarning("Flood window is missing drain effect.");
                    return;
                }

                // Same world-Y test as the door: a broken window with max point y=2 drains at
                // surface 2.1.
                if (Broken() && linkedFloodWater.Flood.transform.position.y >= MaxWaterPoint.position.y)
                {
                    if(!drainEffect.isPlaying)
                        drainEffect.Play();
                }

                else
                {
                    if(drainEffect.isPlaying)
                        drainEffect.Stop();
                }
            }
        }
    }
}
