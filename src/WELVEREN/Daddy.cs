/*
 * Player character for the father role. On `Start` it reads its special move and two perk indices
 * from the owner's network player properties, adds the perks as components when the game mode
 * allows them, and sets up inventory, prone speed and stats. Each item update, the owning client
 * updates stats and drives the music, while every client eases an outdoor animation blend. `Death`
 * chooses between true death, a timed passed-out debuff, or a short ragdoll followed by a revive.
 * The `SuccessBeat` and `FailBeat` RPCs shorten the passed-out time or push the ragdoll. Music is
 * handled only for `playerId` 0 and depends on the game mode type: classic, nightmare or
 * `Mayhem_Gamemode`.
 */
using MultiplayerImport;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ExitGames.Client.Photon;

namespace WELVEREN
{
    public class Daddy : Character
    {
        private enum MusicTempo
        {
            Daddy_Normal_Tempo,
            Daddy_Fast_Tempo
        }
        private enum DaddyPointPartySwitch
        {
            Normal,
            Cold,
            Sick,
            Sugar
        }
        private enum DaddysNightMareEvents
        {
            DNMusic_Daddy_Chase_Stop,
            DN_Daddy_Spawn,
            DNMusic_Daddy_Gameplay_Stop,
            DNMusic_Daddy_Chase_Start,
            DN_Baby_Scare,
            DNMusic_Daddy_Gameplay_Start
        }
        private enum HealthSwitchStates
        {
            Full,
            Seventyfive,
            Fifty,
            Twentyfive
        }
        /// <summary>
        /// Prompt text and control shown to another character that detects the father; interacting
        /// makes that character wave.
        /// </summary>
        protected static readonly string[] waveMessages = { "Wave" };
        protected static readonly GameControlSprite.Control[] interactControl = {  GameControlSprite.Control.Interact };

        [Homebrew.Foldout("Daddy Properties",false)]
        public DaddyWatch daddyWatch;
        [Homebrew.Foldout("Daddy Properties", false)]
        public DaddyStats dadStats;
        [Homebrew.Foldout("Daddy Properties", false)]
        public bool neverGonnaTripYouUp;
        [Homebrew.Foldout("Daddy Properties", false)]
        public bool stayAtHomeDaddy;
        [Homebrew.Foldout("Daddy Properties", false)]
        public PassedOutDebuff passedOutDebuffPrefab;
        [SerializeField, Homebrew.Foldout("Daddy Debug", false)]
        private bool canPassOut = true;
        private float reviveTimeIfNoPassout = .1f;
        private string daddyDeadNightmare = "DN_Daddy_Dead";
        private List<BabyDangerUI> activeDangerUIS;

        private bool passedOut;
        /// <summary>
        /// Animation blend for being outdoors. `SetCurrentRoom` sets `outsideTarget` to 0 or 1, and
        /// `ItemUpdate` eases `outside` toward it.
        /// </summary>
        private float outside;
        private float outsideTarget;
        private Character.DaddyInteractiveState daddyInteractiveState;

        private string[] passedOutMessage = { "Compress Chest" };
        private GameControlSprite.Control[] passedOutControls = { GameControlSprite.Control.Jump };

        public BoxCollider daddySense;
        // Music Stuff
        private float thrownAtCooldown = 3;
        private string Outside_string = "Outside";
        private string daddyMusicStart = "play_daddy_music_1";
        private string daddyWinJingle = "Daddy_Win";
        private string loseJingle = "LooseJingle";
        private string daddyInstrumentChangesSwitch = "Daddy_Instrument_Changes";
        private string distanceSwitch = "DN_Baby_Distance_From_Daddy";
        private string pentaBabyDistanceSwitch = "DN_Pentababy_Distance_From_Daddy";
        private string startPentaBabyMusic = "DNMusic_Daddy_Pentababy_Start";
        private string stopPentaBabyMusic = "DNMusic_Daddy_Pentababy_Stop";
        private string dn_healthSwitch = "DN_Daddy_Health";
        private string pentaRoomSwitch = "Pentababy_Location";
        private string pentaBabySpawn = "DN_Pentababy_Spawn";
        private string pentaSameRoom = "Pentababy_Same_Room";

        /// <summary>
        /// Starts at 1000 and changes only when a baby is seen. With no babies, the nightmare
        /// distance parameter keeps 1000 or its last value.
        /// </summary>
        private float closestBabyDistance = 1000;
        private Transform closestBaby;
        private bool babyInSameRoomAsDaddy;
        private bool playingChaseMusic;
        private bool playingPentaBabyMusic;
        private bool pentaBabyAlive;
        /// <summary>
        /// Earliest time the baby scare sound may play. `Start_Music` sets it 10 seconds ahead, and
        /// each scare pushes it `babyScareCooldown` (30) seconds further.
        /// </summary>
        private float nextBabyScareTime;
        private float babyScareCooldown = 30;
        private string daddyPointPartyPlay = "Daddy_MayhemMusic_Play";
        private string daddyPointPartyStop = "Daddy_MayhemMusic_Stop";
        private string pointPartySwitch = "Daddy_MayhemMode";
        private string pointMusicTempo = "Daddy_Music_Tempo";

        private DaddyInteractiveState currentInteractiveState;
        /// <summary>
        /// Latch so the fast tempo switch is set only once after `GameMode.AlmostOver` becomes
        /// true; `Start_Music` resets it.
        /// </summary>
        private bool almostOver;

        protected override void Start()
        {
            stance.proning.gameObject.SetActive(false);
            stance.proningTrigger.gameObject.SetActive(false);

            // The special move index comes from the owner's player properties under a key chosen
            // by `playerId`; the `int` cast requires the property to hold an `int`.
            int speci = (int)NetworkPlayers.GetPlayerProperty(phoView.Owner, NetworkPlayers.PlayerProperties.DADDY_SPECS[playerId]);
            CreateSpecialMove(speci);

            int perkIndex1 = (int)NetworkPlayers.GetPlayerProperty(phoView.Owner, NetworkPlayers.PlayerProperties.DAD_PERK_ONE[playerId]);
            int perkIndex2 = (int)NetworkPlayers.GetPlayerProperty(phoView.Owner, NetworkPlayers.PlayerProperties.DAD_PERK_TWO[playerId]);

            // `CreatePerk` maps an index to a component type, and `SetPerks` skips a null type, so
            // a slot can stay empty.
            System.Type newPerk1 = DaddyPerk.CreatePerk(perkIndex1);
            System.Type newPerk2 = DaddyPerk.CreatePerk(perkIndex2);

            SetPerks(newPerk1, newPerk2);

            inventory.Set(this);
            base.Start();

            SetProneMovementSpeedMultiplier(1.75f);

            dadStats.Initialize(this);

            activeDangerUIS = new List<BabyDangerUI>();
            animController.SetTrigger("Stress");
        }

        protected override void Start_DaddysNightmare()
        {
            animController.SetBool("Afraid", true);
        }

        protected override void MakeMine()
        {
            base.MakeMine();
            if (phoView.IsMine)
            {
                Start_Music();
            }
        }

        private void SetPerks(System.Type perk1, System.Type perk2)
        {
            // Perks are skipped entirely when the game mode allows them for babies only or for no
            // one.
            if (GameMode.instance.PerksAllowed == Perk_ArrowSelection.BuffOption.Baby_Only || GameMode.instance.PerksAllowed == Perk_ArrowSelection.BuffOption.Off)
                return;

            if (perk1 != null)
                (gameObject.AddComponent(perk1) as Perk).Initialize(this);
            if (perk2 != null)
                (gameObject.AddComponent(perk2) as Perk).Initialize(this);
        }


        protected override void ItemUpdate()
        {
            // Only the owning client updates stats and music. The outside blend below runs on
            // every client, so the animation matches everywhere.
            if (phoView.IsMine)
            {
                dadStats.Update();
                MusicUpdate();
            }
            base.ItemUpdate();

            // A lerp factor of `deltaTime` closes about 1/60 of the gap per frame at 60 fps, so
            // the blend changes over a few seconds.
            outside = Mathf.Lerp(outside, outsideTarget, Time.deltaTime);
            animController.SetFloat(Outside_string,outside);
        }

        public float OutsideAnimationTarget
        {
            get
            {
                return outsideTarget;
            }
        }

        protected override void InitializeDetectedMessages()
        {
            base.InitializeDetectedMessages();
            this.SetDetectedMessages(waveMessages);
        }

        protected override void InitializeControlMessages()
        {
            base.InitializeControlMessages();
            this.SetDetectedControls(interactControl);
        }

        public override bool IsDetectableByCharacter(Character detector)
        {
            // `isDetectable` is checked before the base rules, so a father marked undetectable is
            // never detected.
            if (!isDetectable)
                return false;

            return base.IsDetectableByCharacter(detector);
        }

        public override void Detected(Character c) { }

        protected override void SetCurrentRoom(Room room)
        {
            base.SetCurrentRoom(room);
            // The room may be null. A null room, or any room that is not outdoor, targets the
            // indoor blend of 0.
            if (room && room.Type == Room.RoomType.Outdoor)
            {
                outsideTarget = 1f;
            }
            else
            {
                outsideTarget = 0f;
            }
        }

        public override void InteractButtonDown(Character c, bool held = false)
        {
            // The detectable cooldown starts before the interacting character waves.
            SetOnDetectableCooldown();
            c.Wave();
        }

        public override void OnCharacterCollision(Collision col, CharacterColliderType colliderType)
        {
            //Stop the ability to be thrown long after getting up
            if (ragdoll.GetLastGotUpTime() + thrownAtCooldown > Time.time)
                return;
            // Only the owning client goes on to inspect the collider type. For a non-Main
            // collider, `neverGonnaTripYouUp` ends the handling early.
            if (phoView.IsMine)
            {
                if (colliderType != CharacterColliderType.Main)
                {
                    if (neverGonnaTripYouUp) return;
                }
            }
        }

        public bool CheckIfItemWasThrownByBaby(Collision col)
        {
            // The `Item` is looked up on the collider's attached rigidbody, so this requires that
            // the collider has one.
            Item tempItem = col.collider.attachedRigidbody.GetComponent<Item>();
            // True only for an item last held by a baby and dropped as `Thrown`, while the father
            // is not already ragdolled.
            if (tempItem != null && tempItem.lastCharacter && tempItem.lastCharacter.characterType == CharacterType.Baby && tempItem.GetDropType() == Item.DropType.Thrown && ragdoll.GetRagdollState() == Ragdoll.RagdollState.NONE)
            {
                return true;
            }
            return false;
        }
        #region Hold Batman!
        public void StartHold(Baby baby)
        {
            StartCoroutine(StartHoldIE(baby));
        }


        public IEnumerator StartHoldIE(Baby baby)
        {
            // Network transform sync and physics are switched off for both characters so the
            // scripted moves below stick. The father's are restored after the drop wait, and the
            // baby's 5 seconds later.
            SetTransformSyncState(false);
            baby.SetTransformSyncState(false);
            SetKinematic(true);
            baby.SetKinematic(true);

            baby.animController.SetTrigger("FeedBabyStart");

            float timer = 0f;

            // The baby's hips position is captured once here and used as the target for lifting
            // the baby from its root position.
            Vector3 pelvicPose = baby.animController.GetBone(HumanBodyBones.Hips).position;
            Vector3 startBabyPos = baby.transform.position;

            while (timer < 1f)
            {
                yield return null;
                // The timer gains 10 per second, so this lift takes about 0.1 s.
                timer += Time.deltaTime * 10f;
                baby.transform.position = Vector3.Lerp(startBabyPos, pelvicPose, timer);
            }

            // The baby's position is flattened to the father's height, so the baby turns
            // horizontally to face straight away from the father.
            Vector3 babyGroundPos = new Vector3(baby.transform.position.x, transform.position.y, baby.transform.position.z);
            baby.transform.rotation = Quaternion.LookRotation(babyGroundPos - transform.position);

            baby.transform.position = pelvicPose;
            animController.SetFloat("GrabBabyHeight", baby.transform.position.y - 0.1f);

            float enterTimer = 0;
            Vector3 startPos = transform.position;
            // The target is 0.6 units behind the baby along its facing, which places it on the
            // line toward the father.
            Vector3 targetPos = babyGroundPos - baby.transform.forward * 0.6f;
            Quaternion startRot = transform.rotation;

            animController.SetInteger(StaticStrings.WALKING, 1);
            float startDis = Vector3.Distance(startPos, targetPos);
            while (enterTimer < 1f)
            {
                yield return null;
                // Dividing by the start distance makes the walk take about `startDis` seconds; for
                // example, 1.8 units takes about 1.8 s. A `startDis` of 0 makes the step infinite
                // and ends the loop after one frame.
                enterTimer += Time.deltaTime / startDis;
                transform.position = Vector3.Lerp(startPos, targetPos, enterTimer);
                // The father turns to the baby's rotation, which points away from him, so both end
                // up facing the same way.
                transform.rotation = Quaternion.Lerp(startRot, baby.transform.rotation, enterTimer);
            }

            animController.SetInteger(StaticStrings.WALKING, 0);
            transform.position = targetPos;
            transform.rotation = baby.transform.rotation;

            baby.cameras.GetMode();
            animController.SetTrigger("FeedBaby");
            baby.animController.SetTrigger("FeedBabyPlay");

            float startY = baby.transform.position.y;
            // The baby is placed 0.1 units in front of the father, but the next line restores its
            // raised height `startY`.
            baby.transform.position = transform.position + transform.forward * .1f;
            baby.transform.position = new Vector3(baby.transform.position.x, startY, baby.transform.position.z);
            baby.transform.rotation = transform.rotation;

            yield return new WaitForSeconds(1f);
            timer = 0;

            while (timer < 1f)
            {
                yield return null;
                // The timer gains 4 per second, lowering the baby from `startY` to the father's
                // height in about 0.25 s.
                timer += Time.deltaTime * 4f;
                float yPos = Mathf.Lerp(startY, transform.position.y,timer);
                baby.transform.position = new Vector3(baby.transform.position.x, yPos, baby.transform.position.z);
            }
            baby.transform.position = new Vector3(baby.transform.position.x, transform.position.y, baby.transform.position.z);
            baby.transform.position = transform.position + transform.forward * .1f;
            baby.transform.rotation = transform.rotation;
            yield return new WaitForSeconds(1.35f);
            
            SetTransformSyncState(true);
            SetKinematic(false);
            timer = 0f;
            // Waits 5 s of frame time before the baby is released.
            while(timer < 5f)
            {
                yield return null;
                timer += Time.deltaTime;
            }
            Debug.LogError("HERER");
            // The baby is reparented under `HierarchyManager.PlayerObjects` before its sync and
            // physics resume.
            baby.transform.parent = HierarchyManager.PlayerObjects;
            baby.SetTransformSyncState(true);
            baby.SetKinematic(false);
            animController.SetTrigger("DropBaby");
            baby.animController.SetTrigger("DropBaby");

        }
        #endregion
        public void SetNeverGonnaTripYouUp() 
        {
            neverGonnaTripYouUp = true;
        }


        public void SetEdibleByDaddy()
        {
            ediblebyDaddy = true;
        }


        public void SetStayAtHomeDaddy() 
        {
            stayAtHomeDaddy = true;
        }

        public bool GetPassedOut()
        {
            return passedOut;
        }

        public void SetPassedOut(bool toSet)
        {
            passedOut = toSet;
        }

        [PunRPC]
        public override void Death()
        {
            // After the base call, a father who is already dead or passed out goes no further.
            base.Death();
            if (dead || passedOut)
            {
                return;
            }
            // Outcomes in order: with `canDie`, true death. Otherwise, with `canPassOut`, the
            // father passes out. Otherwise, a 0.5 ragdoll plays and stats are restored after
            // `reviveTimeIfNoPassout` (0.1 s).
            if (canDie)
            {
                TrueDeath();
            }
            else if(canPassOut)
            {
                SetPassedOut(true);
                // The held item is dropped first, so the father is empty-handed while passed out.
                if(inventory.curItem != null)
                {

                    Item curItem = inventory.curItem;
                    curItem.Drop();
                }
                // The passed-out debuff lasts 9.5 s unless `SuccessBeat` shortens it.
                buffManager.Buff(passedOutDebuffPrefab, 9.5f);
            }
            else
            {
                ragdoll.Play(0.5f);
                StartCoroutine(WaitToRevive());
            }
        }
        public override void OnGameEnded()
        {
            base.OnGameEnded();
            StopMusic();
        }

        IEnumerator WaitToRevive()
        {
            // After 0.1 s, health, energy and oxygen go to 100 and sickness is capped at 25. For
            // example, 60 becomes 25, while 10 stays 10.
            yield return new WaitForSeconds(reviveTimeIfNoPassout);
            stats.health = 100f;
            stats.sickness = Mathf.Clamp(stats.sickness, 0, 25);
            stats.Energy = 100;
            stats.oxygen = 100;

        }
        public string[] GetPassedOutMessage()
        {
            return passedOutMessage;
        }
        public GameControlSprite.Control[] GetPassedOutControls()
        {
            return passedOutControls;
        }

        [PunRPC]
        public void SuccessBeat() 
        {
            // Each successful beat cuts 2.4 s from both the passed-out debuff and the ragdoll
            // timer, so four successes more than cover the debuff's 9.5 s.
            buffManager.GetPooledBuff(typeof(PassedOutDebuff)).AddToLifetime(-2.4f);
            ragdoll.AddToRagdollTimer(-2.4f);
        }

        [PunRPC]
        public void FailBeat() 
        {
            // Applies an impulse torque of 500 around the ragdoll root's local x axis.
            bodyParts.ragdollRoot.AddRelativeTorque((Vector3.right) * 500f, ForceMode.Impulse);
        }

        public void SetCanPassOut(bool canPassOut) 
        {
            this.canPassOut = canPassOut;
        }
        #region Music_And_Chase_Music
        private void Start_Music()
        {
            // Only the father with `playerId` 0 starts music; `MusicUpdate` uses the same guard.
            if(playerId != 0)
            {
                return;
            }
            // The game mode is found by a type test on `GameMode.instance`. In classic mode, the
            // first party member's audio save picks classic or default music.
            if((GameMode.instance as Classic_Gamemode) != null)
            {
                if (PartyManager.instance.PartyMembers[0].GameSaveData.AudioSave.ClassicMusic)
                {
                    SoundManager.PlaySound("Play_ClassicDaddyMusic");
                }
                else
                {
                    SoundManager.PlaySound(daddyMusicStart);
                }
            }
            else if((GameMode.instance as DaddysNightmare) != null)
            {
                SoundManager.PlaySound(DaddysNightMareEvents.DNMusic_Daddy_Gameplay_Start.ToString());
                SoundManager.PlaySound(DaddysNightMareEvents.DN_Daddy_Spawn.ToString());
            }
            else if((GameMode.instance as Mayhem_Gamemode) != null)
            {
                SoundManager.SetSwitch(pointPartySwitch, DaddyPointPartySwitch.Normal.ToString());
                SoundManager.SetSwitch(pointMusicTempo, MusicTempo.Daddy_Normal_Tempo.ToString());
                SoundManager.PlaySound(daddyPointPartyPlay);
                almostOver = false;
            }
            // The first baby scare cannot play until 10 s after the music starts.
            nextBabyScareTime = Time.time + 10;
        }

        private void StopMusic()
        {
            if ((GameMode.instance as DaddysNightmare) != null)
            {
                if (phoView.IsMine)
                {
                    PlaySound(daddyDeadNightmare);
                }
                PlaySound(DaddysNightMareEvents.DNMusic_Daddy_Gameplay_Stop.ToString());
                PlaySound(DaddysNightMareEvents.DNMusic_Daddy_Chase_Stop.ToString());
            }
            if ((GameMode.instance as Mayhem_Gamemode) != null)
            {
                PlaySound(daddyPointPartyStop);
            }
        }

        private void MusicUpdate()
        {
            if (playerId > 0)
            {
                return;
            }

            // Each mode method returns early unless its game mode is active, but `Update_Dancing`
            // runs in every mode.
            Update_ClassicMusic();
            Update_DaddysNightmareMusic();
            Update_PointParty();
            Update_Dancing();
        }


        private void Update_ClassicMusic()
        {
            if(((GameMode.instance as Classic_Gamemode) == null))
            {
                return;
            }
            SoundManager.SetRTPC(WELVEREN.Character.DaddySickness, stats.sickness);
            SoundManager.SetRTPC(WELVEREN.Character.DaddyHealth, stats.health);
            SoundManager.SetRTPC(WELVEREN.Character.DaddyDrowning, 100 - stats.oxygen);

            // Priority order is the sugar buff, then the last 60 s of time remaining, then fire
            // while not drowning, then sickness of 20 or more, then normal. `SetInteractiveState`
            // sends a switch only when the state changes.
            if (buffManager.ContainsBuff(typeof(SugarBuff)))
            {
                SetInteractiveState(Character.DaddyInteractiveState.Sugar);
            }
            else if (GameMode.instance.GetTimeRemaining() <= 60)
            {
                SetInteractiveState(Character.DaddyInteractiveState.Ending);
            }
            else if ((stats.IsBurning() || stats.IsOnFire()) && !stats.IsDrowning())
            {
                SetInteractiveState(Character.DaddyInteractiveState.Fire);
            }
            else if (stats.sickness >= 20)
            {
                SetInteractiveState(Character.DaddyInteractiveState.Sick);
            }
            else
            {
                SetInteractiveState(Character.DaddyInteractiveState.Normal);
            }
        }

        private void Update_DaddysNightmareMusic()
        {
            if (((GameMode.instance as DaddysNightmare) == null))
            {
                return;
            }
            // These flags are reset each frame and rebuilt from the active characters.
            // `closestBaby` is kept between frames and is replaced only by a baby nearer than it.
            pentaBabyAlive = false;
            babyInSameRoomAsDaddy = false;
            for (int i = 0; i < ActiveCharacters.Count; i++)
            {
                if (ActiveCharacters[i] != this && ActiveCharacters[i].characterType == CharacterType.Baby)
                {
                    Baby baby = ActiveCharacters[i] as Baby;
                    if (baby.IsPentaBaby && !ActiveCharacters[i].dead)
                    {
                        pentaBabyAlive = true;
                        SoundManager.SetRTPC(pentaBabyDistanceSwitch, Vector3.Distance(ActiveCharacters[i].transform.position, transform.position), gameObject);
                    }
                    
                    if(closestBaby == null)
                    {
                        closestBaby = ActiveCharacters[i].transform;
                    }
                    else
                    {
                        if(Vector3.Distance(ActiveCharacters[i].transform.position, transform.position) < Vector3.Distance(closestBaby.position,transform.position))
                        {
                            closestBaby = ActiveCharacters[i].transform;
                        }
                    }
                    if(closestBaby != null)
                    {
                        closestBabyDistance = Vector3.Distance(closestBaby.position, transform.position);
                    }
                    if (ActiveCharacters[i].CurrentRoom == this.CurrentRoom)
                    {
                        babyInSameRoomAsDaddy = true;
                    }
                }
            }
            SoundManager.SetRTPC(distanceSwitch, closestBabyDistance, gameObject);
            // Penta baby music takes priority; chase music is started or stopped only while no
            // live penta baby exists.
            if (!pentaBabyAlive)
            {
                if (playingPentaBabyMusic)
                {

                    PlaySound(stopPentaBabyMusic);
                    playingPentaBabyMusic = false;
                }
                if (babyInSameRoomAsDaddy)
                {
                    if (!playingChaseMusic)
                    {
                        PlaySound(DaddysNightMareEvents.DNMusic_Daddy_Chase_Start.ToString());
                        // The scare plays only as chase music starts and only after the cooldown.
                        // For example, after a scare at 20 s, a chase starting at 40 s is silent,
                        // while one at 55 s plays it.
                        if (Time.time > nextBabyScareTime)
                        {
                            PlaySound(DaddysNightMareEvents.DN_Baby_Scare.ToString());
                            nextBabyScareTime = Time.time + babyScareCooldown;
                        }
                        playingChaseMusic = true;
                    }
                }
                else if (playingChaseMusic)
                {
                    PlaySound(DaddysNightMareEvents.DNMusic_Daddy_Chase_Stop.ToString());
                    playingChaseMusic = false;
                }
            }
            else
            {
                if (!playingPentaBabyMusic)
                {
                    // When a live penta baby is first found, the health switch starts at Full;
                    // later frames follow the health ratio.
                    SoundManager.SetSwitch(dn_healthSwitch, HealthSwitchStates.Full.ToString(), gameObject);
                    SoundManager.SetSwitch(pentaRoomSwitch, pentaSameRoom, gameObject);
                    PlaySound(startPentaBabyMusic);
                    PlaySound(pentaBabySpawn);
                    playingPentaBabyMusic = true;
                }
                else
                {
                    SoundManager.SetSwitch(dn_healthSwitch, GetCurrentHealthSwitchState().ToString(), gameObject);
                }
            }
        }

        private void Update_PointParty()
        {
            if (((GameMode.instance as Mayhem_Gamemode) == null))
            {
                return;
            }
            SoundManager.SetRTPC(WELVEREN.Character.DaddyDrowning, 100 - stats.oxygen);
            // The tempo switch goes fast once and then stays fast, because `almostOver` blocks any
            // repeat.
            if (GameMode.AlmostOver && !almostOver)
            {
                SoundManager.SetSwitch(pointMusicTempo, MusicTempo.Daddy_Fast_Tempo.ToString());
                almostOver = true;
            }
            // Priority order is the sugar buff, then freezing while not drowning, then sickness of
            // 20 or more, then normal; this switch is sent every frame.
            if(buffManager.ContainsBuff(typeof(SugarBuff)))
            {
                SoundManager.SetSwitch(pointPartySwitch, DaddyPointPartySwitch.Sugar.ToString());
            }
            else if(stats.IsFreezing() && !stats.IsDrowning())
            {
                SoundManager.SetSwitch(pointPartySwitch, DaddyPointPartySwitch.Cold.ToString());
            }
            else if (stats.sickness >= 20)
            {
                SoundManager.SetSwitch(pointPartySwitch, DaddyPointPartySwitch.Sick.ToString());
            }
            else
            {
                SoundManager.SetSwitch(pointPartySwitch, DaddyPointPartySwitch.Normal.ToString());
            }
        }

        private void Update_Dancing()
        {
            if(movement.IsDancing)
            {
                SoundManager.SetSwitch(daddyInstrumentChangesSwitch, DaddyInstrumentState.Dance.ToString());
            }
            else
            {
                SoundManager.SetSwitch(daddyInstrumentChangesSwitch, DaddyInstrumentState.Normal.ToString());
            }
        }

        private HealthSwitchStates GetCurrentHealthSwitchState()
        {
            // Health ratio bands: above 0.75 gives Full, above 0.5 gives Seventyfive, above 0.25
            // gives Fifty, and anything else gives Twentyfive. For example, 60 of 100 gives 0.6
            // and Seventyfive, and exactly 75 also gives Seventyfive.
            if(stats.health/stats.maxHealth > .75f)
            {
                return HealthSwitchStates.Full;
            }
            if (stats.health / stats.maxHealth > .5f)
            {
                return HealthSwitchStates.Seventyfive;
            }
            if (stats.health / stats.maxHealth > .25f)
            {
                return HealthSwitchStates.Fifty;
            }
            return HealthSwitchStates.Twentyfive;
        }

        public override void OnEvent(EventData eventData)
        {
            base.OnEvent(eventData);
            // Only the client that is `mainOwner` of this father reacts. On team game over, the
            // father with `playerId` 0 plays the win or lose jingle.
            if(mainOwner != PhotonNetwork.LocalPlayer)
            {
                return;
            }
            else if (eventData.Code == PhotonEvents.TEAM_GAME_OVER)
            {
                // `CustomData` is an object array whose first entry is the winning team number.
                int winningTeam = (int)((object[])eventData.CustomData)[0];

                if(playerId == 0)
                {
                    if(winningTeam == Team)
                    {
                        SoundManager.PlaySound(daddyWinJingle);
                    }
                    else
                    {
                        SoundManager.PlaySound(loseJingle);
                    }
                }
            }
        }

        private void SetInteractiveState(DaddyInteractiveState newState)
        {
            // Repeated states are ignored, so the switch is sent only on a change.
            if (currentInteractiveState == newState)
            {
                return;
            }
            else
            {
                currentInteractiveState = newState;
                SoundManager.SetSwitch(daddyInteractiveSwitchGroup, currentInteractiveState.ToString());
            }
        }
        private void SetInstrumentState(DaddyInstrumentState newState)
        {
            SoundManager.SetSwitch(daddyInstrumentChangesSwitchGroup, DaddyInsrtumentStrings[(int)newState]);
        }
        #endregion
    }

    /// <summary>
    /// Stats holder linked to its father through `Initialize`, which `Daddy.Start` calls; the cast
    /// throws `InvalidCastException` for a character that is not a `Daddy`.
    /// </summary>
    [System.Serializable]
    public class DaddyStats
    {
        [HideInInspector]
        public Daddy daddy;
        [HideInInspector]
        public float initialStress;

        public void Initialize(Character c)
        {
            daddy = (Daddy)c;
        }

        public void StressReliefFromChore(Character c)
        {
          

        }

        public void Update()
        {
               
        }
    }

}
