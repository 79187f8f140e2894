using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class SizeZone : EffectZone
    {
        [FoldoutAttribute("Size Zone Setup", true)] [SerializeField] [Range(0.0f, 1.0f)] public float scaleModifier = 0.5f;

        /// <summary>
        /// Applies scaleModifier on entry and again every occupied frame, so other writes to a
        /// listed character's ScaleModifier are overwritten.
        /// </summary>
        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);

            entered.ScaleModifier = scaleModifier;
        }
        protected override void ApplyEffect()
        {
            base.ApplyEffect();

            for (int i = 0; i < InTheZone.Count; i++)
            {
                InTheZone[i].ScaleModifier = scaleModifier;
            }
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);

            // Resets to the default of 1 on exit.
            exited.ScaleModifier = 1f;
        }
    }
}
