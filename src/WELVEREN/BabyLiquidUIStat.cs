/*
 * Drives one liquid-fill gauge for a character's health, sickness, energy or oxygen by writing a
 * _GrowUp fill value into the image's material, plus temperature colors for health. Update
 * compares the stat against cachedValue and recomputes the fill, the percent text and a
 * DamagePopup only when the whole-number value changes. The change since the last popup is kept
 * per stat. The character comes from SetCharacter for world UI over babies, or from the parent
 * CharacterUI in Start, which also registers the gauge with that character's PlayerHUD.
 */
using Homebrew;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class BabyLiquidUIStat : MonoBehaviour
    {
        public enum StatType { Health, Sickness, Energy, MaxEnergy }
        public bool IsWorldUI;

        public StatType statType;

        static string _GrowUp = "_GrowUp";
        static string _TopColor = "_TopColor";
        static string _BackColor = "_BackColor";

        public TextMeshProUGUI textmp;
        [SerializeField] private Material baseMat;
        [SerializeField] private Material altMat;
        private bool usingAltMaterial;

        private Vector2 sicknessMinMax = new Vector2(0, 2.5f);


        private Material liquidMaterial;
        private Image img;
        private float target = 0.5f;

        [SerializeField] [Foldout("Debug", false)] private Character character;

        public Gradient healthAndTemperatureGradient;

        /// <summary>
        /// Last whole-number stat value shown; -1 means nothing has been shown yet for types that
        /// don't set it.
        /// </summary>
        private int cachedValue = -1;

        [SerializeField][Foldout("Damage popup", false)] private RectTransform messagePosition;
        [Foldout("Damage popup", false)] [SerializeField] private Color positiveColor;
        [Foldout("Damage popup", false)] [SerializeField] private Color negativeColor;

        /// <summary>
        /// Energy gauges also redraw when oxygen changes, so oxygen is cached alongside.
        /// </summary>
        private int cachedOxygen = 0;
        private int healthLostSincePopup;
        private int sicknessLostSincePopup;
        private int energyLostSincePopup;
        private DamagePopup dp;

        private string PERCENT = "%";

        public RectTransform MessagePosition
        {
            get
            {
                return messagePosition;
            }
        }

        private void Start()
        {
            img = GetComponent<Image>();
            // Works on a per-widget copy so setting fill and colors does not change the shared
            // material asset or other gauges.
            liquidMaterial = Instantiate(img.material);
            img.material = liquidMaterial;
            if (statType == StatType.MaxEnergy)
            {
                // MaxEnergy swaps between these two, so each is copied for the same reason as the
                // liquid material.
                baseMat = Instantiate(baseMat);
                altMat = Instantiate(altMat);
            }
            // With no character set, this is a HUD gauge and finds its character through the
            // parent CharacterUI.
            if (character == null)
            {
                character = GetComponentInParent<CharacterUI>().Character;
                character.PlayerHUD.babyLiquidUIStats.Add(this);
            }
            if (statType == StatType.Sickness)
            {
                // Sickness starts at 0 so a character with no sickness triggers no popup on the
                // first frame.
                cachedValue = 0;
            }
            else if (statType == StatType.Health)
            {
                // Health starts full, since Update writes the fill only after the value changes.
                liquidMaterial.SetFloat(_GrowUp, 1);
            }
        }

        public void SetCharacter(Character character)
        {
            this.character = character;
            if (this.character && statType == StatType.Health)
            {
                // Starting at max health means a full-health baby produces no popup when assigned.
                cachedValue = (int)character.stats.maxHealth;
            }
        }

        private void Update()
        {
            if (character == null) return;

            bool show = false;

            // Stat numbers are shown only for the local owner's own character, following its save
            // setting.
            if (character.phoView.IsMine)
            {
                if (character.mainOwner == character.phoView.Owner)
                {
                    show = character.GetLinkedSaveData().GameplaySave.ShowStatNumbers;

                    int playerCount = PartyManager.instance ? PartyManager.instance.PartyMembers.Count : 1;
                    // Staggers party HUDs: with 3 members on frame 10, index is 1, so only
                    // playerId 1 updates that frame and each gauge runs every third frame.
                    int index = Time.frameCount % playerCount;
                    if (playerCount > 1 && index != character.playerId)
                    {
                        return;
                    }
                }
            }

            if (statType == StatType.Health)
            {
                int health = (int)character.stats.health;
                if (health != cachedValue)
                {
                    // Positive when health dropped: cached 80 and health 75 gives 5, shown as -5.
                    healthLostSincePopup += cachedValue - health;
                    if (healthLostSincePopup != 0 & show)
                    {
                        if (show)
                        {
                            DamagePopup cachedDp = dp;
                            dp = DamagePopup.PlayPopup(messagePosition, Vector2.zero, positiveColor, negativeColor, -healthLostSincePopup);
                            // A different popup instance means the old one is replaced and is
                            // cancelled.
                            if (dp != cachedDp)
                            {
                                cachedDp?.Cancel();
                            }
                        }
                        // Reached only when show is true, so hidden changes keep accumulating into
                        // the next shown popup.
                        healthLostSincePopup = 0;
                    }

                    cachedValue = health;

                    // Fill is the health fraction plus a small offset, e.g. 50 of 100 gives 0.501,
                    // so an empty gauge is never exactly zero.
                    liquidMaterial.SetFloat(_GrowUp, character.stats.health / character.stats.maxHealth + 0.001f);
                    if (show || IsWorldUI)
                    {
                        textmp.text = health.ToString() + PERCENT;
                    }
                }

                // Target rests at 0.5, moves toward 1 while burning or on fire and toward 0 while
                // freezing, and is eased at rate deltaTime before sampling the gradient.
                target = Mathf.Lerp(target, 0.5f + (character.stats.IsBurning() || character.stats.IsOnFire() ? 0.5f : 0) + (character.stats.IsFreezing() ? -0.5f : 0), Time.deltaTime * 1f);
                liquidMaterial.SetColor(_TopColor, healthAndTemperatureGradient.Evaluate(target));
                liquidMaterial.SetColor(_BackColor, healthAndTemperatureGradient.Evaluate(target));
            }
            else if (statType == StatType.Sickness)
            {
                int sickness = (int)character.stats.sickness;
                if (sickness != cachedValue)
                {
                    sicknessLostSincePopup += cachedValue - sickness;
                    if (sicknessLostSincePopup != 0)
                    {
                        if (show)
                        {
                            DamagePopup cachedDp = dp;
                            dp = DamagePopup.PlayPopup(messagePosition, Vector2.zero, positiveColor, negativeColor, -sicknessLostSincePopup);
                            if (dp != cachedDp)
                            {
                                cachedDp?.Cancel();
                            }
                        }
                        sicknessLostSincePopup = 0;
                    }

                    cachedValue = sickness;
                    // Sickness reads as a percentage: 40 gives a fill of 0.401.
                    liquidMaterial.SetFloat(_GrowUp, 0.01f * character.stats.sickness + 0.001f);
                    if (show || IsWorldUI)
                    {
                        textmp.text = cachedValue.ToString() + PERCENT;
                    }
                }
            }
            else if (statType == StatType.Energy)
            {
                int energy = (int)character.stats.Energy;
                int oxygen = (int)character.stats.oxygen;
                if (energy != cachedValue || oxygen != cachedOxygen)
                {
                    energyLostSincePopup += cachedValue - energy;
                    if (energyLostSincePopup != 0)
                    {
                        // Small energy changes under 4 are dropped without a popup but still reset
                        // the running total.
                        if (show && Mathf.Abs(energyLostSincePopup) >= 4)
                        {
                            DamagePopup cachedDp = dp;
                            dp = DamagePopup.PlayPopup(messagePosition, Vector2.zero, positiveColor, negativeColor, -energyLostSincePopup);
                            if (dp != cachedDp)
                            {
                                cachedDp?.Cancel();
                            }
                        }
                        energyLostSincePopup = 0;
                    }

                    cachedValue = energy;
                    cachedOxygen = oxygen;
                    // Energy and missing oxygen share the fill at 0.008 per point: energy 50 with
                    // oxygen 100 gives 0.401, and oxygen 75 adds 0.2 for 0.601.
                    liquidMaterial.SetFloat(_GrowUp, 0.008f * character.stats.Energy + 0.001f + (100f - character.stats.oxygen) * 0.008f);
                    if (show || IsWorldUI)
                    {
                        textmp.text = cachedValue.ToString() + PERCENT;
                    }
                }
            }
            else if (statType == StatType.MaxEnergy)
            {
                // The alt material shows suffocating outside water. These are per-widget copies of
                // the assets.
                if (character.stats.IsDrowning() == false && character.stats.IsSuffocating() == true)
                {
                    // Swaps only on a change of state, so the material is not reassigned every
                    // frame.
                    if (usingAltMaterial == false)
                    {
                        img.material = altMat;
                        liquidMaterial = altMat;
                        usingAltMaterial = true;
                    }
                }
                else
                {
                    if (usingAltMaterial == true)
                    {
                        img.material = baseMat;
                        liquidMaterial = baseMat;
                        usingAltMaterial = false;
                    }
                }

                // Fill grows with missing oxygen: oxygen 100 gives 0.001, oxygen 0 gives 0.801.
                liquidMaterial.SetFloat(_GrowUp, (100f - character.stats.oxygen) * 0.008f + 0.001f);
            }

            if (textmp && !IsWorldUI)
            {
                // HUD text follows the show setting; world UI text is left enabled.
                textmp.enabled = show;
            }
        }
    }
}
