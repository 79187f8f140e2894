/*
 * Drives a drinkable item on top of Edible: while the holder keeps the use action held, a liquid
 * level drains from its start value toward zero and a share of the configured health, sickness and
 * energy totals is applied each frame. When the level reaches zero, the item can switch into an
 * eat mode if edibleOnEmpty is set. If there is a cap, it must first be popped off through a
 * Photon RPC, and until then no liquid drains. The liquid level is sent to other clients only
 * while the item is in the BeingUsed state. Awake finds the spout transforms, Start reads the
 * starting level, EnterBeingUsedState sets the drain speed, UpdateBeingUsedState drains, and
 * ExitBeingUsedState wraps up a finished drink.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;
using Rewired;
using UnityEngine.Serialization;

namespace WELVEREN
{
    /// <summary>
    /// The component has two modes. In drink mode, the liquid is consumed over time. In eat mode,
    /// once empty, the Edible base behaviour takes over; BecomeEdible and BecomeDrinkable switch
    /// between the two.
    /// </summary>
    [HelpURL("https://docs.example/document/drinkable")]
    [AddComponentMenu("WELVEREN/Drinkable")]
    public class Drinkable : Edible
    {
        [Foldout("Drinkable Sounds", false)]
        public SoundEvents.BabySoundEvents babyDrinkStartEvent = SoundEvents.BabySoundEvents.Baby_Drink_LoopStart;
        [Foldout("Drinkable Sounds", false)]
        public SoundEvents.BabySoundEvents babyDrinkStopEvent = SoundEvents.BabySoundEvents.Baby_Drink_LoopStop;
        [Foldout("Drinkable Sounds", false)]
        public SoundEvents.DaddySoundEvents daddyDrinkStartEvent = SoundEvents.DaddySoundEvents.Start_Daddy_Drinking_Loop;
        [Foldout("Drinkable Sounds", false)]
        public SoundEvents.DaddySoundEvents daddyDrinkStopEvent = SoundEvents.DaddySoundEvents.Stop_Daddy_Drinking_Loop;
        /// <summary>
        /// Sound switch set to switchStateFull in Start and to switchStateEmpty in BecomeEdible; an
        /// empty name skips both calls.
        /// </summary>
        [SerializeField][Foldout("Drinkable Sounds", false)] public string switchName;
        [SerializeField][Foldout("Drinkable Sounds", false)] public string switchStateEmpty;
        [SerializeField][Foldout("Drinkable Sounds", false)] public string switchStateFull;

        [Foldout("Drinkable Properties", false)]
        public bool edibleOnEmpty = true;
        [SerializeField][Foldout("Drinkable Properties", false)] private bool allowFeedingToBaby;
        /// <summary>
        /// Fraction of liquid left. Drinking can push it below zero because SubtractLiquidLevel
        /// does not clamp, so checks elsewhere test for &lt;= 0 rather than == 0.
        /// </summary>
        [SerializeField][Foldout("Drinkable Debug", false)] private float liquidLevel = 1f;
        [Foldout("Drinkable Properties", false)] public float drinkHealthEffectPower;
        [Foldout("Drinkable Properties", false)] public float drinkSicknessEffectPower;
        [Foldout("Drinkable Properties", false)] public float drinkEnergyEffectPower;
        [Foldout("Drinkable Properties", false)] public bool useDrinkStream = true;
        [Foldout("Drinkable Properties", false)] public Color drinkLiquidColor = new Color(1f, 1f, 1f, 0.1f);
        /// <summary>
        /// Seconds to empty a full container at a ConsumeSpeed of 1; it feeds drinkSpeed in
        /// EnterBeingUsedState.
        /// </summary>
        [Foldout("Drinkable Properties", false)] public float timeToDrink = 1f;
        [Foldout("Drinkable Properties", false)] public bool consumableByDaddy = false;
        [SerializeField][Foldout("Drinkable Properties", false)] private ProfileSave.AchievementStatId onDrinkAchievementStat;
        [SerializeField][Foldout("Drinkable Properties", false)] string drankPointMessage = "Drank ";
        [SerializeField][Foldout("Drinkable Properties", false)] protected LiquidVolumeAnimator liquidVolume;
        [Foldout("Drinkable Properties", false)]
        public ParticleSystem pourEffect;
        [Foldout("Drinkable Properties", false)]
        public Shard cap;
        [Foldout("Drinkable Properties", false)] public bool sugarRushEnabled = false;
        [Foldout("Drinkable Properties", false)] public Buff onDrinkBuff;
        [Foldout("Drinkable Properties", false)] public float drinkBuffTime = 30f;
        [Foldout("Drinkable Properties", false)] public Effects.EffectType drinkEffectType;
        [SerializeField][Foldout("Drinkable Properties", false)] string customTriggerOnDrink = "";
        /// <summary>
        /// Liquid drained per second of character delta time, recomputed each time use starts.
        /// </summary>
        float drinkSpeed = 1f;

        [HideInInspector] public Transform spoutPos;
        [HideInInspector] public Transform spoutRot;

        /// <summary>
        /// Seconds since use started; draining waits until this passes GetDrinkAnimationTime.
        /// </summary>
        float drinkTimer = 0f;
        /// <summary>
        /// Tracks whether the start sounds and stream effect are already running, so
        /// ActivateDrinkEffects(true) fires once per use instead of every frame.
        /// </summary>
        bool drinksActive;

        float startMass = 0f;
        bool isEdible;

        [Foldout("Item Sounds", false)]
        [SerializeField]
        public string openCapSound = "";

        /// <summary>
        /// Set when the liquid has run out. Together with edibleOnEmpty and an empty level, it
        /// marks the point where the Edible base logic takes over the use state.
        /// </summary>
        protected bool FinishedDrink;

        /// <summary>
        /// Reused by BecomeDrinkable to restore the prompts that InitializeControlMessages sets up.
        /// </summary>
        string[] drinkMessages = { "Drink", "Throw", "Move" };
        GameControlSprite.Control[] drinkControls = { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop };

        /// <summary>
        /// Running totals of what has been applied in this drink, used to clamp each per-frame
        /// change so the sum never exceeds the configured drink power.
        /// </summary>
        float healthCount = 0f;
        float sicknessCount = 0f;
        float energyCount = 0f;

        [Foldout("Drinkable Debug", false)]
        [SerializeField]
        float fillMultiplier = 1;

        const string LifesABleachAchIden = "Life's A Bleach";

        protected override void Awake()
        {
            base.Awake();

            // Baby feeding starts disabled in drink mode unless allowed; BecomeEdible turns it on
            // unconditionally.
            this.CanFeedToBaby = false;
            if (this.allowFeedingToBaby)
            {
                this.CanFeedToBaby = true;
            }

            //grab Spout Pos
            if (holdPos && holdPos.childCount > 0)
            {
                // The spout is taken from the first child of holdPos, and its rotation from that
                // child's own first child. Either one stays null if the hierarchy is shallower.
                spoutPos = holdPos.GetChild(0);
                if(spoutPos && spoutPos.childCount > 0)
                    spoutRot = spoutPos.GetChild(0);
            }
        }

        protected override void Start()
        {
            // The cap stays hidden and kinematic until PopOffCap releases it, and its presence
            // blocks draining in UpdateBeingUsedState.
            if (cap != null)
            {
                cap.SetKinematic(true);
                cap.gameObject.SetActive(false);
            }

            if (switchName != string.Empty)
            {
                SoundManager.SetSwitch(switchName, switchStateFull, this.gameObject);
            }

            base.Start();

            // The point value comes from the eat-mode powers, not the drink powers.
            pointValue = PointsAdded(this.healthEffectPower, this.sicknessEffectPower, this.energyEffectPower);

            // Mass is captured before any draining so that UpdateBeingUsedState can scale it
            // against the full weight.
            startMass = GetRigidbody().mass;
            if (liquidVolume)
            {
                // The animator's starting level replaces the serialized liquidLevel and also sets
                // fillMultiplier.
                InitializeLiquidLevel(liquidVolume.level);
            }

            // A container that starts empty goes straight to eat mode.
            if (liquidLevel <= 0f)
            {
                BecomeEdible();
            }
        }

        protected override void InitializeDetectedMessages()
        {
            SetDetectedMessages(new string[] { "Pick Up", "Move" });
            SetDetectedControls(new GameControlSprite.Control[] { GameControlSprite.Control.Interact, GameControlSprite.Control.Drop });
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(new string[] { "Drink", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        protected override void EnterHeldState()
        {
            base.EnterHeldState();
        }

        protected override void EnterBeingMovedState()
        {
            base.EnterBeingMovedState();
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            // The extra value is written only in BeingUsed. ReadStream reads it only when the
            // state received by base.ReadStream is also BeingUsed, so both sides must agree or the
            // stream goes out of step.
            if (CurrentItemState == ItemState.BeingUsed)
            {
                stream.SendNext(liquidLevel);
            }
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);
            if (networkedState == ItemState.BeingUsed)
            {
                liquidLevel = (float)stream.ReceiveNext();

                // Remote copies mark the drink finished from the synced level, so ReadyToEat and
                // the exit checks give the same result there.
                if (GetLiquidLevel() <= 0f) {
                    FinishedDrink = true;
                }

                UpdateLiquidVisuals();
            }
        }

        bool ReadyToEat()
        {
            // All three must hold: eating is allowed on empty, the drink has been completed, and
            // no liquid remains.
            return (edibleOnEmpty && FinishedDrink && liquidLevel <= 0f);
        }

        public override void ActionDown()
        {
            // In eat mode, the base action only runs on the frame the action input is pressed, not
            // while it is held.
            if (ReadyToEat())
            {
                if (myCharacter.controls.actionDown)
                {
                    base.ActionDown();
                }
            }
            else
            {
                base.ActionDown();
            }
        }

        protected override void EnterBeingUsedState()
        {
            // An empty or finished container goes through the Edible use path if eating is
            // allowed; otherwise entering use does nothing here.
            if (GetLiquidLevel() <= 0f || FinishedDrink)
            {
                if (edibleOnEmpty)
                {
                    FinishedDrink = true;
                    base.EnterBeingUsedState();
                }
            }
            else
            {
                //Pull off cap
                if (cap != null)
                {
                    // Only the owner allocates a view ID for the cap and broadcasts it, so every
                    // client gives the detached cap the same network identity.
                    if (phoView.IsMine)
                    { 
                        phoView.RPC("PopOffCap", RpcTarget.All, PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber));
                    }
                }

                drinkTimer = 0f;
                Debug.Log("Drinking: " + myName);

                this.GetCharacter().animController.SetTrigger("StartDrinking");
                this.GetCharacter().animController.SetBool("Drinking", true);
                // For example, timeToDrink 2 and ConsumeSpeed 1 give 0.5, so a full container
                // empties after about 2 seconds of drinking plus the initial wait.
                drinkSpeed = (1f / timeToDrink) * myCharacter.animController.GetFloat("ConsumeSpeed");
            }
        }

        [PunRPC]
        public override void Disable(bool disableImmediate = false)
        {
            if (liquidVolume)
            {
                // The liquid is hidden before the base disable runs, so it does not stay visible
                // on disabled items.
                liquidVolume.gameObject.SetActive(false);
            }
            base.Disable(disableImmediate);
        }

        protected override void EnterDisabledState()
        {
            base.EnterDisabledState();
            if (liquidVolume)
            {
                liquidVolume.gameObject.SetActive(false);
            }
        }

        protected override void UpdateHeldState()
        {
            base.UpdateHeldState();
            if (liquidVolume)
            {
                // The liquid visual is hidden while the item is stored in the inventory.
                liquidVolume?.gameObject.SetActive(!InInventory);
            }
        }

        protected override void UpdateBeingUsedState()
        {
            // Once the drink is finished, this path hands the frame to Edible, or does nothing if
            // the item is not edible.
            if (liquidLevel <= 0f && FinishedDrink)
            {
                if (edibleOnEmpty)
                {
                    base.UpdateBeingUsedState();
                }
            }
            else
            {
                // Points the right-hand IK at the character's drink target every frame during use;
                // ExitBeingUsedState clears it.
                rightHandTarget = this.GetCharacter().iKController.commonHandTargets.drinkTarget;

                drinkTimer += Time.deltaTime;
                //wait till animation finishes in between drinks before going again
                if (drinkTimer < GetDrinkAnimationTime())
                {
                    return;
                }

                // Draining stops if the character cannot drink right now or the cap has not been
                // popped off yet.
                if (!this.GetCharacter().CanDrink || cap != null)
                {
                    return;
                }

                if (!drinksActive)
                {
                    ActivateDrinkEffects(true);
                }



                if (liquidLevel > 0f)
                {
                    //change rigid body weight
                    GetRigidbody().mass = startMass * 0.2f + (startMass * GetLiquidLevel());

                    float healthPower = drinkHealthEffectPower * drinkSpeed * GetCharacter().GetCharacterDeltaTime() * myCharacter.GetDrinkBoost() * this.fillMultiplier;
                    // This clamps the last step to what remains. For example, with a power of 10,
                    // 9.8 already applied and a step of 0.5, only 0.2 is applied.
                    if (healthPower + healthCount > drinkHealthEffectPower)
                    {
                        healthPower = drinkHealthEffectPower - healthCount;
                    }
                    healthCount += healthPower;

                    float sicknessPower = drinkSicknessEffectPower * drinkSpeed * GetCharacter().GetCharacterDeltaTime() * myCharacter.GetDrinkBoost() * this.fillMultiplier;
                    if (sicknessPower + sicknessCount > drinkSicknessEffectPower)
                    {
                        sicknessPower = drinkSicknessEffectPower - sicknessCount;
                    }
                    sicknessCount += sicknessPower;

                    float energyPower = drinkEnergyEffectPower * drinkSpeed * GetCharacter().GetCharacterDeltaTime() * myCharacter.GetDrinkBoost() * this.fillMultiplier;
                    if (energyPower + energyCount > drinkEnergyEffectPower)
                    {
                        energyPower = drinkEnergyEffectPower - energyCount;
                    }
                    energyCount += energyPower;


                    GetCharacter().ChangeHealth(healthPower);
                    GetCharacter().ChangeSickness(sicknessPower);
                    GetCharacter().ChangeEnergy(energyPower);

                    // The drain uses drinkSpeed without fillMultiplier or the drink boost, so only
                    // the effects scale with those.
                    SubtractLiquidLevel(drinkSpeed * GetCharacter().GetCharacterDeltaTime());
                }
            }
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            // In eat mode, Edible decides when use ends.
            if (ReadyToEat())
            {
                return base.ExitBeingUsedStateCondition();
            }
            if (liquidLevel <= 0f && FinishedDrink && !edibleOnEmpty)
            {
                return true;
            }

            // Use ends when the liquid runs out or the action is released, whichever comes first.
            if (GetLiquidLevel() <= 0f)
            {
                return true;
            }

            return !GetCharacter().controls.actionHeld;
        }

        protected override void ExitBeingUsedState()
        {
            // Stops the sounds, stream and pour effect before the base exit and the animator
            // trigger.
            ActivateDrinkEffects(false);

            if (customTriggerOnDrink != string.Empty)
            {
                myCharacter.animController.SetTrigger(customTriggerOnDrink);
            }
            base.ExitBeingUsedState();
            rightHandTarget = null;

            myCharacter.effector.PlayEffector(this.drinkEffectType);

            // Completion work runs once: FinishedDrink is set here, so later exits skip this
            // block.
            if (!FinishedDrink)
            {
                GetCharacter().animController.SetBool("Drinking", false);
                if (GetLiquidLevel() <= 0f)
                {
                    FinishedDrink = true;
                    // Only the owning client counts this stat, and only when it is configured as
                    // the bleach stat.
                    if (onDrinkAchievementStat == ProfileSave.AchievementStatId.Bleach_Drank && myCharacter.phoView.IsMine)
                    {
                        if (GameplaySettings_Menu.AchievementCheat)
                        {
                            WELVERENAchievementManager.IncrementStatForAchievement( 
                                myCharacter.LinkedPartyMember,
                                Drinkable.LifesABleachAchIden,
                                onDrinkAchievementStat,
                                50);
                        }
                        else
                        {
                            WELVERENAchievementManager.IncrementStatForAchievement( 
                                myCharacter.LinkedPartyMember,
                                Drinkable.LifesABleachAchIden,
                                onDrinkAchievementStat,
                                1);
                        }
                    }

                    rightHandTarget = null;
                    BecomeEdible();
                    // Finishing a drink removes an active FireBuff from the drinker.
                    if (myCharacter.buffManager.ContainsBuff(typeof(FireBuff)))
                    {
                        myCharacter.buffManager.Remove(typeof(FireBuff));
                    }
                    ApplyOnDrinkBuff();

                    // Points come from the drink powers. For example, energy 30, sickness -5 and
                    // health 10 give 3 + 5 + 10 = 18.
                    GameMode.ScorePointPartyPoints(myCharacter, (int)(Mathf.Abs(drinkEnergyEffectPower * 0.1f) + Mathf.Abs(drinkSicknessEffectPower) + Mathf.Abs(drinkHealthEffectPower)), this.drankPointMessage + myName);
                }
            }
        }

        protected override void PlayBreakEffect()
        {
            // The break effect plays only if some liquid remains.
            if (GetLiquidLevel() > 0f)
            {
                base.PlayBreakEffect();
            }
        }

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            // The cap is released before the base break, so it is not broken along with the
            // container.
            if (phoView.IsMine)
            {
                phoView.RPC("PopOffCap", RpcTarget.All, PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber));
            }
            base.BreakItem(ids);
        }

        [PunRPC]
        public override void Ate(int characterId)
        {
            // The eater is found by Photon view ID on every client and becomes this item's
            // character for the effects that follow.
            Character character = PhotonView.Find(characterId).GetComponent<Character>();
            myCharacter = character;
            GameMode.ScorePointPartyPoints(character, (int)(Mathf.Abs(energyEffectPower * 0.1f) + Mathf.Abs(sicknessEffectPower) + Mathf.Abs(healthEffectPower)), "Ate " + myName);

            if (myCharacter.characterType == CharacterType.Daddy)
            {
                myFather = myCharacter as Daddy;
            }

            //run Effect Particles
            if (eatEffect.particles.Length > 0)
            {
                eatEffect.Play();
            }

            PlayBiteSound();
            myCharacter.StartCoroutine(Shrink(4.0f, null));
            myCharacter.ChangeHealth(healthEffectPower);
            myCharacter.ChangeSickness(sicknessEffectPower);
            myCharacter.ChangeEnergy(energyEffectPower);
            myCharacter.effector.PlayEffector(this.eatEffectType);

            if (onEatBuff!=null)
            {
                GetCharacter().buffManager.Buff(onEatBuff, buffDuration);
            }

            // If the item is eaten while liquid remains, the drink buff is applied as well;
            // ApplyOnDrinkBuff makes sure it is granted at most once.
            if(GetLiquidLevel() > 0f) { ApplyOnDrinkBuff(); }

            Disable();
        }

        protected virtual void SubtractLiquidLevel(float toSubtract)
        {
            liquidLevel -= toSubtract;
            UpdateLiquidVisuals();

            // Draining never refills the container, so this only brings an edible container back
            // to drink mode if its level is still positive.
            if(isEdible && liquidLevel > 0f)
            {
                BecomeDrinkable();
            }
        }

        protected virtual void InitializeLiquidLevel(float newLevel)
        {
            liquidLevel = newLevel;
            UpdateLiquidVisuals();

            if(isEdible && liquidLevel > 0f)
            {
                BecomeDrinkable();
            }

            // The multiplier is the inverse of the starting level. For example, 0.25 gives a
            // multiplier of 4.
            fillMultiplier = 1 / liquidLevel;
        }

        void UpdateLiquidVisuals()
        {
            if (liquidVolume)
            {
                // The animator level mirrors liquidLevel, and its object is shown only while the
                // level is positive.
                liquidVolume.level = liquidLevel;
                if (liquidLevel > 0)
                {
                    liquidVolume.gameObject.SetActive(true);
                }
                else
                {
                    liquidVolume.gameObject.SetActive(false);
                }
            }
        }

        public float GetLiquidLevel()
        {
            return liquidLevel;
        }

        protected virtual void ApplyOnDrinkBuff()
        {
            if (onDrinkBuff != null)
            {
                GetCharacter().buffManager.Buff(onDrinkBuff, drinkBuffTime);
                // Clearing the reference makes the buff a one-time grant per item, whether through
                // drinking or eating.
                onDrinkBuff = null;
            }
        }

        [PunRPC]
        public virtual void PopOffCap(int viewId)
        {
            if(cap != null)
            {
                if(openCapSound != string.Empty)
                {
                    PlaySound(openCapSound);
                    openCapSound = string.Empty;
                }

                // The cap's meshes are reparented to the cap's own transform before it is
                // detached, so they travel with it.
                for (int i = 0; i < cap.meshControl.Meshes.Count; i++)
                {
                    cap.meshControl.Meshes[i].transform.parent = cap.transform;
                }

                cap.ForceAwake();
                // The view ID allocated by the owner is applied before the cap is activated, so
                // its network identity matches on all clients.
                cap.phoView.ViewID = viewId;
                cap.gameObject.SetActive(true);
                cap.SetRoomAsParent();
                cap.colliders.Activate();
                cap.SetKinematic(false);
                // The cap is pushed off to the container's left at 2.5 units per second,
                // regardless of its mass.
                cap.GetRigidbody().AddForce(this.transform.right * -2.5f, ForceMode.VelocityChange);
                // Clearing cap unblocks draining and makes any later PopOffCap call do nothing.
                cap = null;
                ResetMeshCollidersOutline();
            }
        }

        void BecomeEdible()
        {
            if (!edibleOnEmpty)
            {
                return;
            }

            isEdible = true;
            CanFeedToBaby = true;

            if (isEdible && switchName != string.Empty)
            {
                SoundManager.SetSwitch(switchName, switchStateEmpty, this.gameObject);
            }

            // Eat mode swaps the first prompt to "Eat" and keeps the same controls.
            SetItemControlMessages(new string[] { "Eat", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        void BecomeDrinkable()
        {
            if (!edibleOnEmpty)
            {
                return;
            }

            isEdible = false;
            FinishedDrink = false;
            CanFeedToBaby = false;

            if (this.allowFeedingToBaby)
            {
                CanFeedToBaby = true;
            }

            SetItemControlMessages(drinkMessages);
            SetItemControls(drinkControls);
        }

        float GetDrinkAnimationTime()
        {
            // Fixed wait at the start of each use before liquid begins to drain.
            return 0.25f;
        }

        protected virtual void HandleLiquidVolume()
        {
            if (liquidVolume)
            {
                // Liquid simulation runs while the item has a character, or while it is flying
                // through the air with an awake rigidbody.
                liquidVolume.enabled = (myCharacter != null || (!GetRigidbody().IsSleeping() && GetItemState() == ItemState.InAir));
            }
        }

        protected override void ItemUpdate()
        {
            HandleLiquidVolume();
        }

        protected virtual void ActivateDrinkEffects(bool active)
        {
            drinksActive = active;
            if (active)
            {
                if (liquidVolume)
                {
                    liquidVolume.gameObject.SetActive(true);
                }
                if (pourEffect)
                {
                    pourEffect.Play();
                }

                if (GetLiquidLevel() > 0f)
                {
                    // The start sound depends on the drinker's type: babies use the baby event and
                    // every other type uses the daddy event.
                    if (this.GetCharacter().characterType == CharacterType.Baby)
                    {
                        this.GetCharacter().PlaySound(babyDrinkStartEvent.ToString(), true);
                    }
                    else
                    {
                        this.GetCharacter().PlaySound(daddyDrinkStartEvent.ToString(), true);
                    }

                    if (useDrinkStream)
                    {
                        this.GetCharacter().effector.drinkAnimator.SetTrigger("Play");
                        this.GetCharacter().effector.drinkMesh.material.SetColor("_Color", drinkLiquidColor);
                        // Registering this item lets the character's effector drive the drink
                        // stream; the stop branch clears it.
                        this.GetCharacter().effector.updateDrinkEffect = this;
                    }
                }
            }
            else
            {
                this.GetCharacter().effector.updateDrinkEffect = null;
                this.GetCharacter().effector.drinkMesh.enabled = false;

                if (this.GetCharacter().characterType == CharacterType.Baby)
                {
                    this.GetCharacter().PlaySound(babyDrinkStopEvent.ToString(), true);
                }
                else
                {
                    this.GetCharacter().PlaySound(daddyDrinkStopEvent.ToString(), true);
                }

                if (pourEffect)
                {
                    pourEffect.Stop();
                }

                if (this.GetCharacter().effector.updateDrinkEffect && useDrinkStream)
                {
                    this.GetCharacter().effector.drinkAnimator.SetTrigger("Stop");
                }

                if (liquidVolume)
                {
                    liquidVolume.gameObject.SetActive(false);
                }
            }
        }

        public override void Occlude(bool state)
        {
            base.Occlude(state);

            if (liquidVolume && liquidVolume.Mesh)
            {
                // The liquid mesh is hidden along with the item when it is occluded.
                liquidVolume.Mesh.enabled = !state;
            }
        }

    }
}
