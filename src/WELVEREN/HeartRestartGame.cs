/*
 * Runs a timing minigame: a slider sweeps from 0 to 1 and back, and a jump press while it is
 * inside the target band, with 0.025 slack, counts a beat, at most one per sweep direction. Every
 * press also pushes the character's ragdoll upward and sends SuccessBeat or FailBeat to all
 * clients over Photon. OnCompleteSuccess fires on the third beat. OnEnable resets count, slider,
 * direction and colour, so each enable starts a fresh round.
 */
using UnityEngine;
using UnityEngine.UI;
using FIMSpace.Jiggling;
using Photon.Pun;
using WELVEREN;

namespace WELVEREN
{
    public class HeartRestartGame : MonoBehaviour
    {
        private FJiggling_Simple jiggler;
        /// <summary>
        /// Slider units per second; at about 1.667, one sweep from 0 to 1 takes about 0.6 seconds.
        /// </summary>
        private float speed = 1.66666666f;

        public delegate void MinigameEvent();
        public MinigameEvent OnCompleteSuccess;

        public RectTransform targetAreaTransform;
        public Image targetAreaImage;
        public Slider slider;
        public Animator heartAnimator;
        public ParticleSystemArray lightningEffect;

        PassedOutDebuff passedOutDebuff;

        Vector2 targetArea;
        private int dir = 1;
        /// <summary>
        /// Sweep direction in which the last beat scored; a press only scores while dir differs
        /// from it, which allows one success per sweep.
        /// </summary>
        private int lastHitDir = -1;
        private Character myCharacter;
        private Color normalHit;
        public Color hitSuccess;

        private int count;

        private string failSound = "Play_Fail";
        private string successSound = "Play_Revive_Heartbeat";

        // Start is called before the first frame update
        void Start()
        {
            myCharacter = GetComponentInParent<CharacterUI>().Character;
            myCharacter.bodyParts.ragdollRoot.maxAngularVelocity = 500f;

            passedOutDebuff = GetComponent<PassedOutDebuff>();
            // Stores the band as (min, max) of the target area's vertical anchors, which are
            // compared directly against slider.value.
            targetArea = new Vector2(targetAreaTransform.anchorMin.y, targetAreaTransform.anchorMax.y);

            jiggler = GetComponent<FJiggling_Simple>();
        }

        private void Awake()
        {
            // Awake runs before OnEnable, so the original band colour is captured before Reset
            // assigns it back.
            normalHit = targetAreaImage.color;
        }

        private void OnEnable()
        {
            Reset();
            Debug.LogError("Heart Game Enabled", gameObject);
            
        }

        private void OnDisable()
        {
            Debug.LogError("Heart Game Disabled", gameObject);
        }

        // Update is called once per frame
        void Update()
        {
            if (myCharacter.IsPaused())
            {
                slider.gameObject.SetActive(false);
            }
            else
            {
                slider.gameObject.SetActive(true);
            }

            // The slider keeps moving while paused; only its visibility follows the pause state.
            slider.value += Time.deltaTime * speed * dir;

            if (myCharacter.controls.jumpButtonDown )
            {
                myCharacter.bodyParts.ragdollRoot.AddForce(Vector3.up * 60f, ForceMode.Impulse);

                // Example: with anchors 0.4..0.6, values from 0.375 to 0.625 score; a second press
                // in the same sweep fails because dir now equals lastHitDir.
                if(slider.value >= targetArea.x - 0.025f && slider.value <= targetArea.y + 0.025f && dir != lastHitDir)
                {
                    SoundManager.PlaySound(successSound, null);

                    lightningEffect.Play(false);
                    heartAnimator.SetTrigger("Pressed");
                    targetAreaImage.color = hitSuccess;
                    lastHitDir = dir;
                    count++;
                    myCharacter.phoView.RPC("SuccessBeat", RpcTarget.All);

                    // count is not reset here, so the event fires only on the press that makes
                    // exactly three; later successes push count past 3 and do not fire again until
                    // Reset.
                    if (PerfectCount())
                    {
                        OnCompleteSuccess?.Invoke();
                    }
                }
                else
                {
                    SoundManager.PlaySound(failSound, null);
                    jiggler.StartJiggle();
                    myCharacter.phoView.RPC("FailBeat", RpcTarget.All);
                }
            }

            // Reversing at an end sets lastHitDir to the old direction, so the new sweep may
            // score, and restores the band colour.
            if(slider.value >= 1f && dir == 1)
            {
                dir = -1;
                lastHitDir = 1;
                targetAreaImage.color = normalHit;
            }

            if(slider.value <= 0f && dir == -1)
            {
                dir = 1;
                lastHitDir = -1;
                targetAreaImage.color = normalHit;
            }
        }

        public bool PerfectCount()
        {
            return count == 3;
        }

        public void Reset()
        {
            count = 0;
            slider.value = 0;
            dir = 1;
            lastHitDir = -1;
            targetAreaImage.color = normalHit;
        }
    }
}
