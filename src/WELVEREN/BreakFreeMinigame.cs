/*
 * Timing minigame shown on a character's UI. A slider sweeps up and down between 0 and 1, and the
 * player presses jump while it is inside a target band. Each jump press kicks the ragdoll upward.
 * A hit plays a success effect and counts, while a miss or a second hit on the same sweep costs
 * energy and jiggles the UI. The third hit after enabling raises OnCompleteSuccess. Enabling
 * resets the count and the sweep, and the object deactivates itself at the end of Start.
 */
using FIMSpace.Jiggling;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class BreakFreeMinigame : MonoBehaviour
    {
        public delegate void MinigameEvent();

        public MinigameEvent OnCompleteSuccess;

        [SerializeField]
        private string failSound = "Play_Fail";
        [SerializeField]
        private string successSound = "Play_Revive_Heartbeat";
        /// <summary>
        /// Slider units per second, so one sweep from 0 to 1 takes about 0.6 s.
        /// </summary>
        private float speed = 1.6666666f;
        /// <summary>
        /// Current sweep direction: +1 means up and -1 means down.
        /// </summary>
        private int dir = 1;
        /// <summary>
        /// Direction of the sweep already hit. A press while dir equals this value is a miss, which
        /// allows one hit per sweep.
        /// </summary>
        private int lastHitDir = -1;

        public RectTransform targetAreaTransform;
        /// <summary>
        /// The band as (min, max) slider values, read from the target rect's vertical anchors.
        /// </summary>
        Vector2 targetArea;
        public Image targetAreaImage;
        [SerializeField]
        float failEnergyCost = 25;

        public Slider slider;
        private PassedOutDebuff passedOutDebuff;
        private Character myCharacter;
        /// <summary>
        /// The target image's original color, restored at each sweep end and on reset.
        /// </summary>
        private Color normalHit;

        public Animator heartAnimator;
        public ParticleSystemArray lightningEffect;

        int count = 0;
        private FJiggling_Simple jiggler;
        public Color hitSuccess;

        [SerializeField]
        private GameControlSprite controlSprite;

        [SerializeField]
        private Transform controlDisplay;

        private void Awake()
        {
            // Captured in Awake so it is set before the Reset that OnEnable runs.
            normalHit = targetAreaImage.color;
        }

        private void Start()
        {
            // Requires a CharacterUI among the parents. Raises the ragdoll root's maximum angular
            // velocity to 500.
            myCharacter = GetComponentInParent<CharacterUI>().Character;
            myCharacter.bodyParts.ragdollRoot.maxAngularVelocity = 500.0f;
            passedOutDebuff = GetComponent<PassedOutDebuff>();
            targetArea = new Vector2(targetAreaTransform.anchorMin.y, targetAreaTransform.anchorMax.y);
            jiggler = GetComponent<FJiggling_Simple>();
            controlSprite.SetCharacter(myCharacter);
            // Hides itself once setup is done. Enabling it again runs Reset through OnEnable.
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            Reset();
            controlDisplay.gameObject.SetActive(true);
        }

        void OnDisable()
        {
            controlDisplay.gameObject.SetActive(false);
        }



        private void Update()
        {
            // Hides only the slider while paused. The sweep and input handling below still run.
            if (myCharacter.IsPaused())
            {
                slider.gameObject.SetActive(false);
            }
            else
            {
                slider.gameObject.SetActive(true);
            }


            // Moves the slider by speed times frame time in the current direction. The Slider
            // clamps the value to its range.
            slider.value += Time.deltaTime * speed * dir;
            if (myCharacter.controls.jumpButtonDown)
            {
                // Every jump press, hit or miss, adds an upward impulse to the ragdoll.
                myCharacter.bodyParts.ragdollRoot.AddForce(Vector3.up * 60, ForceMode.Impulse);
                // A press is a miss if it falls outside the band widened by 0.025 on each side, or
                // if this sweep already scored. With a band of 0.4 to 0.6, values from 0.375 to
                // 0.625 count.
                if (slider.value < targetArea.x - .025f || slider.value > targetArea.y + .025f || dir == lastHitDir)
                {
                    SoundManager.PlaySound(failSound);
                    jiggler.StartJiggle();
                    // A miss drains failEnergyCost energy and leaves count unchanged.
                    myCharacter.ChangeEnergy(-failEnergyCost);

                }
                else
                {

                    SoundManager.PlaySound(successSound);
                    lightningEffect.Play(false);
                    heartAnimator.SetTrigger("Pressed");
                    targetAreaImage.color = hitSuccess;
                    // Marks this sweep as used, so a second press before the reversal fails.
                    lastHitDir = dir;
                    count++;
                    // Fires only when count reaches exactly 3. Later hits push count past 3 and do
                    // not fire again until Reset.
                    if (PerfectCount())
                    {
                        if(OnCompleteSuccess != null)
                        OnCompleteSuccess();
                    }
                }

            }
            // At the top the sweep reverses. lastHitDir takes the old direction, so the new
            // downward sweep can score, and the band color is restored.
            if (slider.value >= 1 && dir == 1)
            {
                dir = -1;
                lastHitDir = 1;
                targetAreaImage.color = normalHit;
            }
            // At the bottom the same happens in the other direction.
            if (slider.value <= 0 && dir == -1)
            {
                dir = 1;
                lastHitDir = -1;
                targetAreaImage.color = normalHit;
            }


        }

        bool PerfectCount()
        {
            return count == 3;
        }

        /// <summary>
        /// Restores the starting state: an upward sweep from 0 with no hit yet and the count
        /// cleared.
        /// </summary>
        void Reset()
        {
            count = 0;
            slider.value = 0;
            dir = 1;
            lastHitDir = -1;
            targetAreaImage.color = normalHit;
        }
    }
}
