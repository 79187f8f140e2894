/*
 * Game mode built on GameMode: on load it swaps the skybox and ambient lighting for values from a
 * data asset and disables scene lights, it sets up each handled character by type, and each frame
 * it drives random lightning flashes and a running-generators text. Generators and the pentababy
 * are registered from outside through AddGenerator and SetPentaBaby. CheckForWinner returns 1 once
 * every registered generator runs, 0 once all Daddy characters are dead, and -1 while neither
 * holds.
 */
using Homebrew;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace WELVEREN {
    public class DaddysNightmare : GameMode {
        [SerializeField] private string DataPath = "Gamemodes/DaddysNightmare/DaddysNightmare_Data";

        [SerializeField, FoldoutAttribute("Debug (In Game)", false)] private List<NightmareGenerator> generators;
        [SerializeField] private float lightningDuration = 0.05f;
        [SerializeField] private Vector2 lightningRange = new Vector2(1.0f, 10.0f);

        private bool lightning = false;
        private float nextLightningTime = -1.0f;
        private DaddysNightmare_Data data_use_Data_tho = null;
        /// <summary>
        /// Loads the data asset from Resources on first access and caches it; if the load returns
        /// null, it is tried again on the next access.
        /// </summary>
        private DaddysNightmare_Data Data {
            get {
                if(data_use_Data_tho == null) {
                    data_use_Data_tho = Resources.Load<DaddysNightmare_Data>(DataPath);
                }
                return data_use_Data_tho;
            }
        }
        private float curLightningDuration;

        [SerializeField, FoldoutAttribute("Debug (In Game)", false)] private Pentababy pentababy = null;

        private Material prevSkyBox;
        private DaddysNightmareObjectSpawner objectSpawner;

        /// <summary>
        /// Kept until the running count first differs from zero, so with 5 registered and none
        /// running it still reads 0/3.
        /// </summary>
        private string generator_status_text = "0/3";

        public bool Lightning => lightning;

        public Pentababy PENTABABY { get { return pentababy; } }



        protected override int GetTimeoutWinner() {
            return 1;
        }

        protected override int CheckForWinner() {
            bool checkGens = true;
            int deadDaddys;

            // No registered generators means no result yet, which also keeps an empty list from
            // counting as all running.
            if(generators.Count == 0) {
                return -1;
            }

            for(int i = 0; i < generators.Count; i++) {
                if(!generators[i].IsRunning) {
                    checkGens = false;
                }
            }

            if(checkGens) {
                return 1;
            }

            // Counts Daddies seen; any living Daddy ends the check with -1 at once.
            deadDaddys = 0;
            for(int i = 0; i < Character.ActiveCharacters.Count; i++) {
                if(Character.ActiveCharacters[i].characterType == CharacterType.Daddy) {
                    deadDaddys++;
                    if(!Character.ActiveCharacters[i].dead) {
                        return -1;
                    }
                }
            }

            // Without any Daddy character the round can't be decided here, so it logs a warning
            // and returns no winner.
            if(deadDaddys == 0) {
                Debug.Log("Warning. You are playing Daddys Nightmare with no daddies.");
                return -1;
            }
            
            return 0;
        }

        private static string DadHudPath = "Gamemodes/DaddysNightmare/HUD/DaddyHUD";
        protected override void HandleCharacter(Character c) {
            base.HandleCharacter(c);

            StartCoroutine(CharacterInitForDaddysNightmare(c));
        }

        private IEnumerator CharacterInitForDaddysNightmare(Character c) {
            yield return null;
            yield return null;
            if(c.characterType == CharacterType.Daddy) {
                c.AllowDeath(true);
                // Items and the Daddy HUD are created only on the instance that owns the
                // character's PhotonView.
                if(c.phoView.IsMine) {
                    c.SpawnItemIntoInventory(Data.daddyWand);
                    c.SpawnItemIntoInventory(Data.flashlight);

                    GameObject.Instantiate(Resources.Load(DadHudPath), c.PlayerHUD.daddyStuff.transform);
                }
            } else {
                // Non-Daddy characters lose their stat drains, can't be detected, used by Daddies
                // or destroyed, and their organ stats panel is hidden.
                c.SetCanGetSick(false);
                c.SetCanLoseEnergy(false);
                c.SetCanLoseHealth(false);
                c.SetCanLoseOxygen(false);

                c.isDetectable = false;
                c.DaddyUseable = false;
                c.CanBeDestroyed = false;

                c.PlayerHUD?.OrganStats.gameObject.SetActive(false);
                if(c.phoView.IsMine) {
                    // Random.Range with int arguments excludes the maximum, so with 4 items the
                    // index is 0 to 3.
                    c.SpawnItemIntoInventory(Data.babyItems.itemResourceData[Random.Range(0, Data.babyItems.itemResourceData.Count)]);
                }
            }
        }

        protected override void Update() {
            base.Update();

            Update_Lightning();

            UpdateGeneratorStatusText();
        }

        protected override void OnGameLoaded() {
            base.OnGameLoaded();

            prevSkyBox = RenderSettings.skybox;

            RenderSettings.skybox = Data.skyBox;
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = Data.skyColor;
            RenderSettings.ambientGroundColor = Data.groundColor;
            RenderSettings.ambientEquatorColor = Data.equatorColor;

            // Lights are found now but disabled a frame later, so a light created in between stays
            // on.
            StartCoroutine(TurnOffLights());

            // RespawnEvilBox uses this instance, so it needs OnGameLoaded to have run first.
            objectSpawner = GameObject.Instantiate<DaddysNightmareObjectSpawner>(Data.objectSpawner);
        }

        private IEnumerator TurnOffLights() {
            Light[] lights = GameObject.FindObjectsOfType<Light>();

            yield return null;

            for(int i = 0; i < lights.Length; i++) {
                lights[i].enabled = false;
            }
        }

        public void AddGenerator(NightmareGenerator generator) {
            // Creates the list when it is null, so registering works before any list exists.
            if(generators == null) {
                generators = new List<NightmareGenerator>();
            }

            generators.Add(generator);
        }

        public void SetPentaBaby(Pentababy pentababy) {
            this.pentababy = pentababy;
        }

        private void Update_Lightning() {
            // A negative time marks no flash scheduled; the first call only schedules one and
            // returns.
            if(nextLightningTime < 0) {
                SetNextLightningTime();
                return;
            }

            // Once Time.time passes the scheduled time the flash turns on, accumulates frame time,
            // and turns off after exceeding lightningDuration (0.05 seconds by default), then the
            // next flash is scheduled.
            if(!lightning) {
                if(Time.time > nextLightningTime) {
                    lightning = true;
                    curLightningDuration = 0.0f;
                }
            }

            if(lightning) {
                curLightningDuration += Time.deltaTime;

                if(curLightningDuration > lightningDuration) {
                    lightning = false;
                    SetNextLightningTime();
                }
            }
        }

        private void SetNextLightningTime() {
            // Float Random.Range can return either bound, so with the defaults the gap is 1 to 10
            // seconds.
            nextLightningTime = Time.time + Random.Range(lightningRange.x, lightningRange.y);
        }

        public void RespawnEvilBox() {
            objectSpawner.SpawnEvilBox();
        }



        public string Generator_Status_Text {
            get { return generator_status_text; }
        }

        private int lastGenerators = 0;
        /// <summary>
        /// Recounts running generators every frame but rebuilds the string only when that count
        /// changes, so 2 of 3 running gives "2/3".
        /// </summary>
        private void UpdateGeneratorStatusText() {
            int activeGens = 0;
            for(int i = 0; i < generators.Count; i++) {
                if(generators[i].IsRunning) {
                    activeGens++;
                }
            }

            if(activeGens != lastGenerators) {
                lastGenerators = activeGens;
                generator_status_text = activeGens.ToString() + "/" + generators.Count.ToString();
            }
        }
    }
}
