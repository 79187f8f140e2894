/*
 * Turns a trigger volume into water. Entry callbacks from EffectZone sort what arrives: swimmers
 * are registered and scored once, vehicles, items and characters set off a splash, powered
 * electronics explode, fire is put out, and loose rigidbodies (including a dead character's limbs)
 * are tracked in curBodies. Each ApplyEffect pass marks characters drowning by mouth height, gives
 * the underwater buff, pushes non-swimming vehicles up and flags cameras below WaterHeight, while
 * FixedUpdate pushes zone items and tracked bodies up. Exit callbacks clear drowning and camera
 * flags and untrack bodies. playedSoundThisFrame, cleared in LateUpdate, is shared so at most one
 * splash plays per frame.
 */
using UnityEngine;
using Photon.Pun;
using System.Collections.Generic;
using Homebrew;

namespace WELVEREN
{
    //! Makes things float in its trigger zone.
    public class BuoyancyTrigger : EffectZone
    {
        #region INSPECTOR
        /// <summary>
        /// Its world y is the water surface used for the drowning, buff and camera checks; left
        /// unset, WaterHeight falls back to 1000.
        /// </summary>
        [SerializeField] [Foldout("Setup")] Transform worldHeight;
        /// <summary>
        /// Party points given to a swimmer on its first entry only, with pointsMessage as the
        /// message.
        /// </summary>
        [SerializeField] [Foldout("Point Party")] int partyBasePoints = 0;
        #endregion INSPECTOR
        /// <summary>
        /// Moved to each splash point and replayed; without it neither splash particles nor splash
        /// sounds play.
        /// </summary>
        public ParticleSystem splashSystem;

        #region FIELDS
        /// <summary>
        /// Holds the last baby found by OnCharacterExited.
        /// </summary>
        Baby baby;
        /// <summary>
        /// Built once in Awake from buoyancy, which is why runtime edits to buoyancy have no
        /// effect.
        /// </summary>
        Vector3 buoyancyVector = Vector3.zero;
        Transform myParent;
        /// <summary>
        /// Set by the first splash in a frame and cleared in LateUpdate, so later entries in the
        /// same frame stay silent.
        /// </summary>
        bool playedSoundThisFrame;
        [Header("NOTE: Will not update if you change during runtime.")]
        public float buoyancy = 9.9f;

        /// <summary>
        /// Chooses the sound by mass: below 1 small, above 2 large, anything from 1 to 2 inclusive
        /// medium; e.g. mass 1.5 gives medium, and mass 2 is also medium. Particles still play when
        /// rb is null; only the sound is skipped.
        /// </summary>
        private void PlaySplashAtPosition(Vector3 targetPosition, Rigidbody rb)
        {
            if (playedSoundThisFrame) return;
            if (!splashSystem) return;
            playedSoundThisFrame = true;
            splashSystem.transform.position = targetPosition;
            splashSystem.Play();
            if (!rb) return;
            if (rb.mass < 1f)
            {
                SoundManager.PlaySound(waterSplashSmall, rb.gameObject);
                return;
            }
            if (rb.mass > 2f)
            {
                SoundManager.PlaySound(waterSplashLarge, rb.gameObject);
                return;
            }
            SoundManager.PlaySound(waterSplashMedium, rb.gameObject);
        }
        [SerializeField] [Foldout("Buoyancy Properties")] bool AllowBabies = true;
        [SerializeField] [Foldout("Buoyancy Properties")] bool AllowDaddies = true;
        /// <summary>
        /// Swimming vehicles registered on entry; ApplyEffect drops destroyed entries and updates
        /// cameras only for those still in vehiclesInTheZone.
        /// </summary>
        [SerializeField] [Foldout("Debug")] protected List<Swimming> swimmers = new List<Swimming>();
        [SerializeField] [Foldout("Debug")] protected List<Rigidbody> ragdolls = new List<Rigidbody>();
        /// <summary>
        /// Loose rigidbodies from OnOtherEntered: the dictionary stops a body being added twice,
        /// and curBodiesList gives FixedUpdate an indexable copy that also shows in the inspector.
        /// </summary>
        Dictionary<Rigidbody, GameObject> curBodies = new Dictionary<Rigidbody, GameObject>();
        [SerializeField] List<Rigidbody> curBodiesList = new List<Rigidbody>();
        [SerializeField] [Foldout("Point Party")] string pointsMessage = "Splash";
        string waterSplashLarge = "Water_SplashLarge",waterSplashMedium = "Water_SplashMedium",waterSplashSmall = "Water_SplashSmall" ;
        string FIRE_TAG = "Fire";
        const string DaddyLetMeDorwnAchIden = "Daddy Let Me Drown";
        /// <summary>
        /// When set, a newly registered swimmer's rigidbody has every position and rotation
        /// constraint frozen.
        /// </summary>
        [SerializeField] [Foldout("Swimmer Options")] bool freezeSwimmer;
        #endregion
        #region PROPERTIES
        public float enterDampen = 0.5f;
        public float exitDampen = 0.25f;
        public float dampening = 7.0f;
        /// <summary>
        /// Applied with duration -1 once a character's chest is below the surface; see
        /// HandleCharacters.
        /// </summary>
        [Foldout("Optional")] [SerializeField] Buff underwaterBuff;
        public float WaterHeight
        {
            get
            {
                // With no surface transform, 1000 serves as the surface, so anything lower counts
                // as under water.
                if (worldHeight == null) return 1000;
                else return worldHeight.position.y;
            }
        }
        #endregion

        #region METHODS
        protected override void Awake()
        {
            base.Awake();
            // Example: buoyancy 9.9 gives (0, 9.9, 0). Applied as an acceleration it ignores mass,
            // so every body gets the same lift.
            buoyancyVector = Vector3.up * buoyancy;
            myParent = transform.parent;
        }

        /// <summary>
        /// A baby that is dead when it leaves counts as drowned: Times_Drowned goes up by 1, or by
        /// 25 when AchievementCheat is on. Every exiting character then stops drowning and its
        /// camera leaves water mode.
        /// </summary>
        protected override void OnCharacterExited(Character  exited)
        {
            base.OnCharacterExited(exited);
            if (exited.characterType == CharacterType.Baby)
            {
                Debug.Log("AYYYYY?2");
                baby = exited.GetComponent<Baby>();
                if (baby.dead)
                {
                    if (GameplaySettings_Menu.AchievementCheat)
                    {
                        WELVERENAchievementManager.IncrementStatForAchievement(exited.LinkedPartyMember, DaddyLetMeDorwnAchIden, ProfileSave.AchievementStatId.Times_Drowned, 25);
                    }
                    else
                        WELVERENAchievementManager.IncrementStatForAchievement(exited.LinkedPartyMember, DaddyLetMeDorwnAchIden, ProfileSave.AchievementStatId.Times_Drowned, 1);
                }
            }
            exited.stats.SetDrowning(false);
            exited.cameras.SetCamInWater(false);
        }
        /// <summary>
        /// Swimmers of a disallowed type stop here, before any buoy or electronics handling. An
        /// allowed swimmer is registered, scored and optionally frozen only on its first entry, but
        /// AddABuoy runs on every entry; other vehicles only splash. Last, a powered Electronic on
        /// or above the vehicle explodes.
        /// </summary>
        protected override void OnVehicleEntered(Vehicle  entered)
        {
            base.OnVehicleEntered(entered);
            if(entered is Swimming)
            {
                Swimming swimming = entered as Swimming;
                
                if (!AllowDaddies && swimming.GetCharacter() && swimming.GetCharacter().characterType == CharacterType.Daddy) return;
                if (!AllowBabies && swimming.GetCharacter() && swimming.GetCharacter().characterType == CharacterType.Baby) return;

                if (!swimmers.Contains(swimming))
                {
                    swimmers.Add(swimming);
                    GameMode.ScorePointPartyPoints(swimming.Swimmer, partyBasePoints, pointsMessage);
                    if (freezeSwimmer) swimming.GetRigidbody().constraints = RigidbodyConstraints.FreezeAll;
                }
                swimming.AddABuoy(this);
            } else
            {
                PlaySplashAtPosition(entered.transform.position, entered.GetRigidbody());
            }
            Electronic entry = entered.GetComponentInParent<Electronic>();
            if (entry != null && entry.IsPoweredOn()){
                entry.Explode();
            }
        }

        /// <summary>
        /// Clears drowning for the vehicle's character whenever there is one. For swimmers of an
        /// allowed type it also calls RemoveABuoy and, on the owning client, recomputes whether the
        /// camera is below WaterHeight, since the character may still be in water.
        /// </summary>
        protected override void OnVehicleExited(Vehicle  exited)
        {
            base.OnVehicleExited(exited);
            
            if(exited is Swimming)
            {
                Swimming swimming = exited as Swimming;
                if(swimming.GetCharacter()!=null)
                {
                    swimming.GetCharacter().stats.SetDrowning(false);
                    if (!AllowDaddies && swimming.GetCharacter().characterType == CharacterType.Daddy) return;
                    if (!AllowBabies && swimming.GetCharacter().characterType == CharacterType.Baby) return;
                    if (!swimmers.Contains(swimming)) swimmers.Add(swimming);
                    swimming.RemoveABuoy(this);

                    if (swimming.GetCharacter() && swimming.GetCharacter().phoView.IsMine)
                    {
                        swimming.GetCharacter().cameras.SetCamInWater(swimming.GetCharacter().cameras.GetCurrentTransform().transform.position.y  <=  WaterHeight);  
                    }
                }
            } 

            Character characterInVehicle = exited.GetCharacter();
            if (characterInVehicle)
            {
                characterInVehicle.stats.SetDrowning(false);
            }
        }

        /// <summary>
        /// Runs HandleCharacters first, then sets each allowed character's camera water flag from
        /// its camera height against WaterHeight; swimmers get the same check only while their
        /// vehicle is still in the zone.
        /// </summary>
        protected override void ApplyEffect()
        {
            base.ApplyEffect();
            HandleCharacters();

            //set in water or not
            for (int i = 0; i < inTheZone.Count; i++)
            {
                if (!AllowBabies && inTheZone[i].characterType == CharacterType.Baby) continue;
                if (!AllowDaddies && inTheZone[i].characterType == CharacterType.Daddy) continue;
                inTheZone[i].cameras.SetCamInWater(inTheZone[i].cameras.GetCurrentTransform().transform.position.y  <=  WaterHeight);  
            }
            for (int i = 0; i < swimmers.Count; i++)
            {
                if (swimmers[i] == null) 
                {
                    // Stepping i back after RemoveAt keeps the element that shifts into slot i
                    // from being skipped.
                    swimmers.RemoveAt(i); i--;continue;
                }
                if (swimmers[i].GetCharacter() == null) continue;
                if (!vehiclesInTheZone.Contains(swimmers[i])) continue;
                swimmers[i].GetCharacter().cameras.SetCamInWater(swimmers[i].GetCharacter().cameras.GetCurrentTransform().transform.position.y  <=  WaterHeight);  
                
            }
        }

        /// <summary>
        /// Empties both body collections, so pushing after a re-enable starts only from bodies that
        /// enter again.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            curBodies.Clear();
            curBodiesList.Clear();
        }

        /// <summary>
        /// Items splash, and a powered Electronic item explodes; the upward push itself comes from
        /// FixedUpdate through itemsInTheZone.
        /// </summary>
        protected override void OnItemEntered(Item  entered)
        {
            base.OnItemEntered(entered);
            PlaySplashAtPosition(entered.transform.position, entered.GetRigidbody());
            if(entered is Electronic)
            {
                Electronic electronic = entered as Electronic;
                if (electronic.IsPoweredOn()){
                    electronic.Explode();
                }
            }
        }
        protected override void OnCharacterEntered(Character  entered)
        {
            base.OnCharacterEntered(entered);
            PlaySplashAtPosition(entered.transform.position, entered.GetRigidbody());
        }
        /// <summary>
        /// Filters raw colliders down to loose rigidbodies to float. Trigger colliders are ignored,
        /// fire is extinguished with the master client passed and is not floated, and
        /// vehicle-tagged bodies are left to the vehicle path. Character bodies are skipped except
        /// the non-main parts of a dead character, so a dead ragdoll floats. Any Electronic on the
        /// body explodes, powered or not, instead of floating. Everything else is tracked once.
        /// </summary>
        protected override void OnOtherEntered(Collider other)
        {
            base.OnOtherEntered(other);
            if (other.isTrigger) return;
            if (other.CompareTag(FIRE_TAG))
            {
                Fire fire = other.GetComponentInParent<Fire>();
                if (fire != null)
                {
                    fire.Extinguish(PhotonNetwork.MasterClient);
                }
                return; 
            }
            Rigidbody rb = other.attachedRigidbody;
            if (!rb) return;
            if (rb.gameObject.CompareTag(Vehicle.TAG_VEHICLE)) return;
            CharacterCollider characterCollider = rb.GetComponent<CharacterCollider>();
            if (characterCollider)
            {
                if (characterCollider.colliderType != CharacterColliderType.Main)
                {
                    if (!characterCollider.GetCharacter().dead)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            Electronic electronic = rb.GetComponent<Electronic>();
            if(electronic != null)
            {
                electronic.Explode();
                return;
            }
            if(!curBodies.ContainsKey(rb))
            {
                curBodies.Add(rb, rb.gameObject);
                curBodiesList.Add(rb);
            }
        }
        /// <summary>
        /// Untracks the body that owns the collider, so with several colliders on one body the
        /// first to leave untracks the whole body.
        /// </summary>
        protected override void OnOtherExited(Collider other)
        {
            base.OnOtherExited(other);
            Rigidbody rb = other.attachedRigidbody;
            if (!rb) return;
            if (curBodies.ContainsKey(rb))
            {
                curBodiesList.Remove(rb);
                curBodies.Remove(rb);
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        int frameCount = 0;
        /// <summary>
        /// Pushes every item in the zone and every tracked body upward by buoyancyVector as an
        /// acceleration; destroyed tracked bodies are taken out of curBodiesList as they are met.
        /// </summary>
        private void FixedUpdate()
        {
            if(frameCount != Time.frameCount)
            {
                for (int i = 0; i < itemsInTheZone.Count; i++)
                {
                    if (!itemsInTheZone[i]) continue;
                    itemsInTheZone[i].GetRigidbody().AddForce(
                        buoyancyVector,
                        ForceMode.Acceleration);
                }
                for (int i = 0; i < curBodiesList.Count; i++)
                {
                    if(curBodiesList[i])
                    {
                        curBodiesList[i].AddForce(  
                            buoyancyVector,
                            ForceMode.Acceleration);
                    } else
                    {
                        curBodiesList.RemoveAt(i);
                    }
                }
                
            }
        }

        /// <summary>
        /// Only the dictionary is cleared here; the list is emptied in OnDisable.
        /// </summary>
        private void OnEnable()
        {
            curBodies.Clear();
        }

        /// <summary>
        /// Runs after every Update, so the next frame can splash again.
        /// </summary>
        void LateUpdate()
        {
            playedSoundThisFrame = false;
        }
        /// <summary>
        /// Three passes. Characters: drowning follows whether the mouth is below WaterHeight for
        /// every character, whatever AllowBabies or AllowDaddies say; then allowed characters get
        /// underwaterBuff once the chest is under, when they are out of vehicles, Detectable and
        /// lacking a buff of that type. Vehicles other than swimmers are pushed up at 1.5 times
        /// buoyancy, e.g. 14.85 for 9.9, with destroyed entries dropped. Last, each character
        /// riding a vehicle gets drowning from its own mouth height.
        /// </summary>
        void HandleCharacters()
        {
            for (int i = 0; i < inTheZone.Count; i++)
            {
                Character character = inTheZone[i];
                if(character.bodyParts.mouthPos.position.y < WaterHeight)
                {
                    character.stats.SetDrowning(true);
                } else
                {
                    character.stats.SetDrowning(false);
                }

                if(character.characterType == CharacterType.Baby && !AllowBabies) continue;
                if (character.characterType == CharacterType.Daddy && !AllowDaddies) continue;

                if(underwaterBuff != null
                && !character.buffManager.ContainsBuff(underwaterBuff.GetType()) 
                && character.animController.GetBone(HumanBodyBones.Chest).transform.position.y < WaterHeight 
                && character.myVehicle == null 
                && character.GetItemState() == Character.ItemState.Detectable)
                {
                    character.buffManager.Buff(underwaterBuff, -1.0f);
                }
            }

            for (int i = 0; i < vehiclesInTheZone.Count; i++)
            {
                if(vehiclesInTheZone[i] == null)
                {
                    vehiclesInTheZone.RemoveAt(i);
                    i--;
                    continue;
                }
                if (!vehiclesInTheZone[i].GetRigidbody()) continue;
                if (vehiclesInTheZone[i] is Swimming) continue;
                vehiclesInTheZone[i].GetRigidbody().AddForce(buoyancyVector * 1.5f, 
                    ForceMode.Acceleration);
            }

            for (int i = 0; i < vehiclesInTheZone.Count; i++)
            {
                Character c = vehiclesInTheZone[i].GetCharacter();
                if (c != null)
                {
                    if (c.bodyParts.mouthPos.position.y < WaterHeight)
                    {
                        c.stats.SetDrowning(true);
                    }
                    else
                    {
                        c.stats.SetDrowning(false);
                    }
                }
            }
        }
        #endregion
    }
}
