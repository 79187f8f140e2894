/*
 * Meat that shows each cooking stage as a separate mesh. A state index selects the steak mesh and
 * cook effect for that stage. While cooking, the next stage's mesh fades in with progress, and
 * state -1 swaps in the spoiled model.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Steak : Meat
    {
        public ParticleSystem[] cookEffects;
        public MeshRenderer[] steaks;

        public GameObject spoiledSteak;

        protected override void OnBeginCook(int id)
        {
            base.OnBeginCook(id);

            cookEffects[id].Play();
        }

        protected override void OnStopCook(int id)
        {
            base.OnStopCook(id);

            cookEffects[id].Stop();
        }

        protected override void OnStateChange(int newState)
        {
            base.OnStateChange(newState);

            // State -1 means spoiled: the current stage mesh is hidden and the spoiled object is
            // shown.
            if (newState == -1)
            {
                steaks[currentState].gameObject.SetActive(false);
                spoiledSteak.SetActive(true);
                return;
            }

            steaks[newState].gameObject.SetActive(true);
            cookEffects[newState].Play();
        }

        protected override void DuringCook(float progress)
        {
            base.DuringCook(progress);

            // Alpha follows progress directly, so at progress 0.5 the next stage's mesh is half
            // opaque. This requires an entry at currentState + 1.
            Color color = steaks[currentState + 1].material.color;
            color.a = Mathf.Lerp(0f, 1f, progress);
            steaks[currentState + 1].material.color = color;
        }
    }
}
