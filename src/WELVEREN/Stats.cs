/*
 * Holds a character's health, temperature, oxygen, energy and sickness, and turns hazard flags
 * into health loss. Only the owning client (phoView.IsMine) runs the per-frame updates, which add
 * fractional damage into since-tick totals. Every two whole seconds, TickDamage applies the whole
 * part through ChangeHealth and awards Point Party points for a Baby; every second, TickSickness
 * folds pending sickness into the sickness value. Other classes set drowning, burning, freezing
 * and similar flags through the Set methods, and the updates read them. Initialize must run first,
 * since it stores the character and the baseline values that Changed and IsFullHealth compare
 * against.
 */
using UnityEngine;
using Homebrew;
using UnityEngine.UI;
using System.Collections.Generic;
namespace WELVEREN
{
    [System.Serializable]
    public class Stats
    {
        public enum TemperatureState { None, Modifying, Resetting }

        [Homebrew.Foldout("Point Party", false), SerializeField]
        int sickness_death_points = 50, drown_deathPoints = 50;
        [SerializeField, Homebrew.Foldout("Point Party", false)]
        string sickness_death_message = "Too Sick To Live",
            drown_death_message = "Air Required To Live",
            froze_death_message = "Too Cold To Live",
            burned_deatH_message = "Too Hot To Live";
        string sickness_damage = "Sick",
            drown_damage = "Drowning",
            suffocatingDamage = "Suffocating",
            burning_message = "Burning",
            freezing_message = "Freezing";

        public float
            health = 100f,
            temperature = 50f, //Default at half way
            oxygen = 100f;
        public float maxHealth = 100;
        public float
            oxygenLossTime = 5f,
            oxygenDmgPerSecond = 5f;
        /// <summary>
        /// Intervals, in whole seconds of Time.time, between damage ticks and between sickness
        /// ticks.
        /// </summary>
        const int TICK_RATE = 2;
        const int SICK_TICK_RATE = 1;

        float sicknessDamageSinceTick, oxygenDamageSinceTick;
        public float burningFreezingDamageSinceTick;
        public float sickness = 0;

        [SerializeField, Homebrew.Foldout("Debug", false)]
        TemperatureState temperatureState = TemperatureState.None;

        float combustionTime = 10, mustBurnForLength = 10;
        public float temperatureBoost = 0;
        int lastTickTime, lastSickTick;
        bool isDrowning, isSuffocating, isPooping;
        [SerializeField, Homebrew.Foldout("Debug", false)]
        bool isBurning, isFreezing;
        [SerializeField]
        bool onFire;
        float  playBubblesEveryXSeconds = 5;
        float oxygenDecreaseMultiplier; //Determines how much oxygen to take away per second

        [SerializeField]
        float energy = 100;
        public float Energy
        {
            get => energy;
            // Writes through this property are dropped when the character can't lose energy;
            // direct writes to the field bypass this check.
            set
            {
                if (!myCharacter.CanLoseEnergy)
                    return;
                energy = value;
            }
        }

        float bubbleTimer;
        public float tickMultiplier = 1;

        Character myCharacter;
        float energyRechargeRate = 2, rechargeMultiplier = 1;

        [SerializeField]
        float crawlDechargeRate = 20, standDechargeRate = 5;
        float initialHealth, initialTemp, initialSickness, initialEnergy;

        int oldHealth, oldEnergy, oldSickness;

        float sicknessRate = 0.02f;

        float pendingSicknessForTick;

        ParticleSystem.MainModule mainMod;
        Color targetColor;

        string isDrowning_s = "isDrowning";
        string Main_Baby_UnderwaterPlay = "Main_Baby_UnderwaterPlay";
        string Main_Baby_UnderwaterStop = "Main_Baby_UnderwaterStop";

        public void Initialize(Character c)
        {
            initialHealth = health;
            initialTemp = temperature;
            initialSickness = sickness;
            initialEnergy = energy;

            MaxHealthString = maxHealth.ToString(StaticStrings.F0);

            myCharacter = c;

            // With the default oxygenLossTime of 5, this is 0.2.
            oxygenDecreaseMultiplier = 1f / oxygenLossTime;
        }
        public string MaxHealthString { get; private set; }

        /// <summary>
        /// True once any of health, temperature, sickness or energy differs from its value at
        /// Initialize.
        /// </summary>
        public bool Changed() => health != initialHealth || temperature != initialTemp || sickness != initialSickness || energy != initialEnergy;
        public void Update()
        {
            if (myCharacter.phoView.IsMine)
            {
                UpdateSickness();
                UpdateTemperature();
                UpdateEnergy();
                UpdateOxygen();
                UpdateBurningFreezingDamage();
                // Time is truncated to whole seconds, so with lastTickTime starting at 0 the first
                // damage tick lands at 2 s and then one follows every 2 s.
                int time = (int)Time.time;
                if (time >= (lastTickTime + TICK_RATE))
                {
                    TickDamage();
                    lastTickTime = time;
                }
                if (time >= (lastSickTick + SICK_TICK_RATE))
                {
                    TickSickness();
                    lastSickTick = time;
                }
            }
            if (myCharacter.phoView.IsMine)
            {
                int curHealth = Mathf.CeilToInt(health);
                int curEnergy = Mathf.CeilToInt(energy);
                int curSickness = Mathf.CeilToInt(sickness);
                oldHealth = curHealth;
                oldEnergy = curEnergy;
                oldSickness = curSickness;
            }
        }

        void TickDamage()
        {
            // Any sickness costs 1 plus sickness * 0.04 rounded, so sickness 50 gives -1 - 2 = -3
            // per tick.
            int sickDmg = (sickness > 0 ? -1 : 0) - Mathf.RoundToInt(sickness * 2 * sicknessRate);
            sicknessDamageSinceTick = 0;
            int fire = (int)burningFreezingDamageSinceTick;
            // Only the whole part is removed, so fractions carry over; -10.7 leaves -0.7.
            burningFreezingDamageSinceTick -= fire;
            if (myCharacter.characterType == CharacterType.Baby && !myCharacter.dead)
            {
                GameMode.ScorePointPartyPoints(myCharacter, Mathf.Abs(fire), isFreezing ? freezing_message : burning_message);
            }
            // Oxygen damage is split the same way as fire, carrying the fraction into the next
            // tick.
            int drown = (int)oxygenDamageSinceTick;
            oxygenDamageSinceTick -= drown;
            if (myCharacter.characterType == CharacterType.Baby && !myCharacter.dead)
            {
                GameMode.ScorePointPartyPoints(myCharacter, Mathf.Abs(drown), myCharacter.stats.IsDrowning() ? drown_damage : suffocatingDamage);
            }

            // Sickness only counts toward health when CanLoseHealthViaSickess allows it, while
            // fire and oxygen damage always count.
            float calculatedDamage = fire + drown;
            if (myCharacter.CanLoseHealthViaSickess)
            {
                calculatedDamage += sickDmg;
                if (myCharacter.characterType == CharacterType.Baby && !myCharacter.dead)
                {
                    GameMode.ScorePointPartyPoints(myCharacter, Mathf.Abs(sickDmg), sickness_damage);
                }
            }
            if (calculatedDamage != 0)
            {
                // Damage values are negative. If this tick takes a living Baby to zero or below,
                // one death award is scored, checked in order: drowning, then heat or cold, then
                // sickness.
                if (!myCharacter.dead && health + calculatedDamage <= 0 && myCharacter.characterType == CharacterType.Baby)
                {
                    if (Mathf.Abs(drown) > 0)
                    {
                        GameMode.ScorePointPartyPoints(myCharacter, drown_deathPoints, drown_death_message);
                    }
                    else
                    if (Mathf.Abs(fire) > 0)
                    {
                        GameMode.ScorePointPartyPoints(myCharacter, drown_deathPoints, isFreezing ? froze_death_message : burned_deatH_message);
                    }
                    else if(Mathf.Abs(sickDmg) > 0)
                    {
                        GameMode.ScorePointPartyPoints(myCharacter, sickness_death_points, sickness_death_message);
                    }
                }

                myCharacter.ChangeHealth(calculatedDamage, -1);
            }
        }
        /// <summary>
        /// Rounds the pending amount to a whole number, so a total under 0.5 in a one-second window
        /// is discarded rather than carried; the result is clamped to 0..100.
        /// </summary>
        void TickSickness()
        {
            int sicknessAmount = Mathf.RoundToInt(pendingSicknessForTick);
            pendingSicknessForTick = 0;
            if(sicknessAmount != 0)
            {
                sickness += sicknessAmount;
                sickness = Mathf.Clamp(sickness, 0, 100);
                myCharacter.SetSicknessFloat();
            }
        }
        void UpdateBurningFreezingDamage()
        {
            // Burning or on fire costs 5 per second unless drowning, and freezing costs another 5;
            // both can stack to -10, scaled by tickMultiplier.
            burningFreezingDamageSinceTick += (((isBurning || onFire) && !isDrowning ? -5 : 0) + (isFreezing ? -5 : 0)) * Time.deltaTime * tickMultiplier;
            // A plain burn with no fire, water or frost must last mustBurnForLength (10 s) before
            // the fire buff is applied. Any frame that breaks the condition pushes the deadline 10
            // s past now, and Buff is called on every frame past the deadline while the condition
            // holds.
            if (isBurning && !onFire && !isDrowning && !isFreezing)
            {
                if (Time.time > combustionTime)
                {
                    Debug.LogError("SETTING ON FIREEEEE");
                    myCharacter.buffManager.Buff(myCharacter.fireBuff, 30);
                }
            }
            else
                combustionTime = Time.time + mustBurnForLength;
        }
        /// <summary>
        /// Energy drains only while grounded, walking or running, not changing stance, holding run
        /// and above 0.4 animator speed: 5 per second standing, 20 crawling. Every other grounded
        /// case recharges at 2 per second times rechargeMultiplier, five times faster when dancing.
        /// Airborne frames leave energy unchanged.
        /// </summary>
        void UpdateEnergy()
        {
            if (myCharacter.movement.IsGrounded())
            {
                if (myCharacter.movement.CurrentMovementState == Movement.MovementState.Walking || myCharacter.movement.CurrentMovementState == Movement.MovementState.Running)
                {


                    if (myCharacter.stance.GetCurrentStance() != Stance.StanceState.Changing)
                    {
                        if (myCharacter.controls.runButton && myCharacter.animController.GetFloat(Movement.SPEED) > 0.4f)
                        {
                            float changeSpeed = -Time.deltaTime * (myCharacter.stance.GetCurrentStance() == Stance.StanceState.Standing ? standDechargeRate : crawlDechargeRate);
                            myCharacter.ChangeEnergy(changeSpeed);

                        }
                        else
                        {
                            myCharacter.ChangeEnergy(Time.deltaTime * energyRechargeRate * rechargeMultiplier * (myCharacter.movement.IsDancing ? 5 : 1));
                            targetColor = Color.white;
                        }
                    }
                    else
                    {
                        myCharacter.ChangeEnergy(Time.deltaTime * energyRechargeRate * rechargeMultiplier * (myCharacter.movement.IsDancing ? 5 : 1));
                        targetColor = Color.white;
                    }
                }
                else
                {
                    myCharacter.ChangeEnergy(Time.deltaTime * energyRechargeRate * rechargeMultiplier * (myCharacter.movement.IsDancing ? 5 : 1));
                    targetColor = Color.white;
                }
            }
            // Clamps the energy field of myCharacter.stats to 0..100 before the oxygen cap below.
            myCharacter.stats.energy = Mathf.Clamp(myCharacter.stats.energy, 0, 100);
            //cannot have more energy than there is oxygen
            if (energy > oxygen)
                energy = oxygen;
        }

        public void AddToPendingSicknessForTick(float amount)
        {
            pendingSicknessForTick += amount;
        }
        void UpdateSickness()
        {
            if (sickness > 0)
            {
               
                sicknessDamageSinceTick -= sickness * sicknessRate * Time.deltaTime;

            }
        }

        void UpdateOxygen()
        {
            if (!myCharacter.CanLoseOxygen)
                return;
            // Oxygen falls 8 per second while drowning or suffocating and otherwise refills at 160
            // per second, clamped to 0..100, so from full it runs out in 12.5 s.
            oxygen = Mathf.Clamp(oxygen + Time.deltaTime * 8 * (isDrowning || isSuffocating ? -1 : 20), 0, 100);
            // Below 1 oxygen, damage builds at 20 per second, about -40 over a two-second tick.
            if (oxygen < 1f)
            {
                oxygenDamageSinceTick += -20 * Time.deltaTime;
            }
            // While drowning, a bubble effect plays about every five seconds.
            if (isDrowning)
            {
                bubbleTimer += Time.deltaTime;
                if (bubbleTimer > playBubblesEveryXSeconds)
                {
                    myCharacter.effector.PlayEffector(Effects.EffectType.Bubble, -1);
                    bubbleTimer = 0;
                }
            }
        }
        /// <summary>
        /// Modifying applies temperature health loss each frame. Resetting also eases temperature
        /// toward 50, and once the returned loss is 1 or less it snaps to 50 and ends in None.
        /// </summary>
        void UpdateTemperature()
        {
            if (temperatureState == TemperatureState.Modifying)
            {
                LoseHealthViaTemperature();
            }
            else if (temperatureState == TemperatureState.Resetting)
            {
                float amt = LoseHealthViaTemperature();
                temperature = Mathf.Lerp(temperature, 50, Time.deltaTime);
                if (amt <= 1f)
                {
                    temperature = 50;
                    SetTemperatureState(TemperatureState.None);
                }
                // AddTemperature(0) refreshes temperatureBoost from the character and reclamps
                // temperature without shifting it.
                AddTemperature(0);
            }
        }
        /// <summary>
        /// The amount is scaled by the character's current temperature boost, so a boost of 0.5
        /// turns +10 into +5; the result stays within 0..100.
        /// </summary>
        public void AddTemperature(float amount)
        {
            temperatureBoost = myCharacter.GetTemperatureBoost();
            amount *= temperatureBoost;
            temperature += amount;
            temperature = Mathf.Clamp(temperature, 0, 100);
        }
        float LoseHealthViaTemperature()
        {
            return 0;
        }
        public void SetBurning(bool burning)
        {
            if (burning == isBurning)
                return;
            isBurning = burning;
        }

        public void SetOnFire(bool fire)
        {
            onFire = fire;
        }
        public void SetFreezing(bool freezing)
        {
            isFreezing = freezing;
            // Freezing puts out an active fire and removes its FireBuff; turning freezing off
            // leaves fire alone.
            if(onFire & freezing)
            {
                SetOnFire(false);
                myCharacter.buffManager.Remove(typeof(FireBuff));
            }
        }
        /// <summary>
        /// Any call, even one that ends drowning, puts out an active fire and removes the FireBuff.
        /// The animator flag always follows the new value, but the underwater sound plays only on
        /// the owner.
        /// </summary>
        public void SetDrowning(bool drowning)
        {
            if (onFire)
            {
                SetOnFire(false);
                myCharacter.buffManager.Remove(typeof(FireBuff));
            }
            isDrowning = drowning;
            myCharacter.animController.SetBool(isDrowning_s, isDrowning);
            if (myCharacter.phoView.IsMine)
            {
                if (isDrowning)
                {
                    myCharacter.PlaySound(Main_Baby_UnderwaterPlay);
                }
                else
                    myCharacter.PlaySound(Main_Baby_UnderwaterStop);
            }
        }
        /// <summary>
        /// Drives the same isDrowning animator flag as SetDrowning, so the two setters overwrite
        /// each other's value.
        /// </summary>
        public void SetSuffocating(bool suffocating)
        {
            isSuffocating = suffocating;
            myCharacter.animController.SetBool(isDrowning_s, suffocating);
        }
        public void SetPooping(bool pooping)
        {
            isPooping = pooping;
        }

        public bool IsOnFire() => onFire;
        public bool IsPooping() => isPooping;
        public void SetTemperatureState(TemperatureState state)
        {
            temperatureState = state;
        }
        /// <summary>
        /// Compounds with earlier calls, so 2 then 1.5 leaves a 3x recharge rate.
        /// </summary>
        public void MultiplyRechargeMultiplier(float multiplier)
        {
            rechargeMultiplier *= multiplier;
        }
        /// <summary>
        /// Compares against health at Initialize, not against maxHealth.
        /// </summary>
        public bool IsFullHealth()
        {
            return health >= initialHealth;
        }
        public bool IsSick() => sickness > 0;
        public bool IsBurning() => isBurning;
        public bool IsFreezing() => isFreezing;
        public bool IsDrowning() => isDrowning;
        public bool IsSuffocating() => isSuffocating;
    }
}
