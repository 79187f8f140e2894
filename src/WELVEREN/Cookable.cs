/*
 * Turns an edible item into food that cooks, burns and spoils according to the temperature zones
 * it is registered with. Each frame ItemUpdate first lets UpdateCookState choose a CookState from
 * the zones, then advances the timers for that state. When a timer passes its limit,
 * SetCookedState applies the next CookedState's effect powers, textures and name, and it may call
 * SetCookState in turn. Burnt and Spoiled are final: once either is set, SetCookState ignores
 * every later call. Zones are added and removed from outside through AddTemperatureZone and
 * RemoveTemperatureZone.
 */
using System.Collections.Generic;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class Cookable : Edible
    {
        //Event called when this Item first successfully gets cooked.
        public delegate void OnSuccessfulCook(Character cooker);

        //This is used to call Actions when a monkey manages to cook this item.
        public OnSuccessfulCook onSuccessfulCook;

        /// <summary>
        /// Shader property names: _Blend fades between the two textures, _MainTex and _MainTex2
        /// hold the current and next stage textures, and _Color tints spoiled food.
        /// </summary>
        private const string TextureBlend = "_Blend";
        private const string mainTex = "_MainTex";
        private const string secondText = "_MainTex2";
        private const string colorVar = "_Color";

        //The color this Item fades to once it has spoiled
        [SerializeField][Foldout("Debug", false)] private Color spoiledColor = Color.green;

        /// <summary>
        /// Stages in cooking order; the last entry counts as fully cooked, and reaching it starts
        /// burning.
        /// </summary>
        [SerializeField]
        [Foldout("Cook Properties", false)]
        public CookedState[] cookedStates;

        /// <summary>
        /// Applied once Burning runs past the last cooked stage's cookTime; its texture also fills
        /// the second slot while the food burns.
        /// </summary>
        [Foldout("Cook Properties", false)]
        public CookedState burntState;

        /// <summary>
        /// Applied after the item has lain Spoiling for this state's cookTime; only its effect
        /// powers, name and cookTime are used.
        /// </summary>
        [Foldout("Cook Properties", false)]
        public CookedState spoiledState;

        [SerializeField][Foldout("Debug", false)] 	
        private CookState cookState;

        [SerializeField][Foldout("Debug", false)] 	
        private List<TemperatureZone> temperatureZones;
                
        //Should we count the first time someone cooks this item towards the player
        private bool firstSuccessfullCook = true;

        [Foldout("Debug", false)]
        [SerializeField]
        private CookedState current;

        /// <summary>
        /// Index of the current entry in cookedStates; it only ever moves forward.
        /// </summary>
        private int currentStateId = 0;

        //Tracks how long we cooked this object
        private float timer = 0f;

        /// <summary>
        /// Counts spoiling time while unheld, then counts the tint fade once Spoiled; every
        /// SetCookState call sets it back to zero.
        /// </summary>
        [SerializeField]
        [Foldout("Debug", false)]
        private float spoilTimer;

        [Foldout("Point Party", false)]
        [SerializeField]
        private int cookedPoints = 50;

        [Foldout("Point Party", false)]
        [SerializeField]
        private string cookedMessage = "Cooked ";

        [System.Serializable]
        public class CookedState
        {
            public string stateName;
            public Texture targetTexture;
            public int newHealthEffectPower;
            public int newSicknessEffectPower;
            public int newEnergyEffectPower;
            //How long it takes for this Item to Cook
            public float cookTime = 5f;
        }

        public enum CookState
        {
            None,
            Cooking,
            Spoiling,
            Cooked,
            Burning,
            Spoiled,
            Burnt
        }

        private string startSizzle = "FoodSizzle";
        private string stopSizzle = "FoodSizzleStop";

        /// <summary>
        /// Starts at the first stage so the effect powers, textures and name match raw food;
        /// cookedStates must hold at least one entry.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            enabledDuringDetectable = true;

            temperatureZones = new List<TemperatureZone>();

            SetCookedState(cookedStates[0]);
        }

        /// <summary>
        /// Re-enables the component when the item is picked up.
        /// </summary>
        protected override void EnterHeldState()
        {
            base.EnterHeldState();
            enabled = true;
        }

        /// <summary>
        /// Also plays the start sizzle sound for Cooking or Burning and the stop sound for every
        /// other state, so it sounds even when the state has not changed.
        /// </summary>
        protected virtual void SetCookState(CookState cookState)
        {
            //Can't unmess up something that is messed up.
            if (this.cookState == CookState.Burnt || this.cookState == CookState.Spoiled)
                return;

            this.cookState = cookState;

            if (cookState == CookState.Cooking || cookState == CookState.Burning)
            {
                PlaySound(startSizzle);
            }
            else
            {
                PlaySound(stopSizzle);
            }


            // The success event fires only the first time the item becomes Cooked, with the
            // holding character as the cooker.
            if (cookState == CookState.Cooked && firstSuccessfullCook)
            {
                firstSuccessfullCook = false;
                if (onSuccessfulCook != null)
                    onSuccessfulCook(GetCharacter());
            }

            #region This is Stupid
            //This is a stupid fucking hack.
            //We need to go from cooking to cooked if there's no more cooked states.
            if (cookState == CookState.Cooking && (current == cookedStates[cookedStates.Length - 1]))
            {
                // A Cooking request while already on the last stage would have no further stage to
                // reach, so it goes straight to Cooked instead.
                SetCookState(CookState.Cooked);
            }
            #endregion
            spoilTimer = 0f;
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            // The state is settled from the zones before the timers run, so a zone added or
            // removed this frame takes effect in the same frame.
            UpdateCookState();

            //Do the actual cooking.
            if (cookState == CookState.Cooking)
            {
                timer = timer + Time.deltaTime;

                // SetCookedState resets timer, so each stage times out on its own; for example,
                // with stages of cookTime 5 and 3, the second stage begins 5 seconds after the
                // first.
                if (timer > current.cookTime)
                {
                    currentStateId++;
                    SetCookedState(cookedStates[currentStateId]);
                }

                for ( int i = 0; i < meshControl.Meshes.Count; i++ )
                {
                    // Mathf.Lerp clamps its third argument, so with a cookTime of 5 and timer at
                    // 2.5 the blend is 0.5, and it stays at 1 once it has passed.
                    meshControl.Meshes[i].material.SetFloat(TextureBlend, Mathf.Lerp(0, 1, timer / current.cookTime));
                }
            }
            else if (cookState == CookState.Spoiling)
            {
                // Food held by a character does not spoil, and its spoil progress restarts.
                if (myCharacter == null)
                {
                    spoilTimer += Time.deltaTime;

                    if (spoilTimer > spoiledState.cookTime)
                    {
                        SetCookedState(spoiledState);
                    }
                }
                else
                {
                    spoilTimer = 0f;
                }
            }
            else if (cookState == CookState.Burning)
            {
                timer = timer + Time.deltaTime;

                // Burning reuses the last cooked stage's cookTime, because current still points to
                // that stage.
                if(timer > current.cookTime)
                {
                    SetCookedState(burntState);
                }

                for (int i = 0; i < meshControl.Meshes.Count; i++)
                {
                    meshControl.Meshes[i].material.SetFloat(TextureBlend, Mathf.Lerp(0, 1, timer / current.cookTime));
                }
            }


        }

        private void SetCookedState(CookedState cookedState)
        {
            // Effect powers change on every stage change, including burnt and spoiled.
            healthEffectPower = cookedState.newHealthEffectPower;
            sicknessEffectPower = cookedState.newSicknessEffectPower;
            energyEffectPower = cookedState.newEnergyEffectPower;

            if (cookedState == spoiledState)
            {
                SetCookState(CookState.Spoiled);
            }
            else if (cookedState == burntState)
            {
                SetCookState(CookState.Burnt);
                for (int i = 0; i < meshControl.Meshes.Count; i++)
                {
                    meshControl.Meshes[i].material.SetTexture(mainTex, burntState.targetTexture);
                    meshControl.Meshes[i].material.SetTexture(secondText, burntState.targetTexture);
                }
            }
            else if (cookedState == cookedStates[cookedStates.Length - 1])
            {
                GameMode.ScorePointPartyPoints(lastCharacter, cookedPoints, cookedMessage);

                // Reaching the last stage awards its points, then moves to Burning; the second
                // texture becomes the burnt one so the blend fades towards it.
                SetCookState(CookState.Burning);
                for (int i = 0; i < meshControl.Meshes.Count; i++)
                {
                    meshControl.Meshes[i].material.SetTexture(mainTex, cookedStates[cookedStates.Length - 1].targetTexture);
                    meshControl.Meshes[i].material.SetTexture(secondText, burntState.targetTexture);
                }
            }
            else
            {
                for ( int i = 0; i < meshControl.Meshes.Count; i++ )
                {
                    // Intermediate stage: blend from this stage's texture towards the next one,
                    // which exists because this is not the last stage.
                    meshControl.Meshes[i].material.SetTexture(mainTex, cookedStates[currentStateId].targetTexture);
                    meshControl.Meshes[i].material.SetTexture(secondText, cookedStates[currentStateId + 1].targetTexture);
                }
            }

            // current is set only after SetCookState runs above, so SetCookState still sees the
            // previous stage.
            current = cookedState;

            SetWELVERENName(cookedState.stateName);

            timer = 0f;
        }

        //Checks to see if our lists are empty or not.
        private void UpdateCookState()
        {
            if (cookState == CookState.Burnt)
                return;

            if (cookState == CookState.Spoiled)
            {
                spoilTimer += Time.deltaTime;
                for (int i = 0; i < meshControl.Meshes.Count; i++)
                {
                    // Color.Lerp clamps, so the tint reaches spoiledColor about one second after
                    // Spoiled begins.
                    meshControl.Meshes[i].material.SetColor(colorVar, Color.Lerp(Color.white, spoiledColor, spoilTimer));
                }
            }

            if (cookState == CookState.Cooking)
            {
                // With no zones at all, food that was cooking starts to spoil; zones that are
                // present but add no heat only stop the cooking.
                if ( temperatureZones.Count == 0 )
                {
                    SetCookState( CookState.Spoiling );
                    return;
                }

                for ( int i = 0; i < temperatureZones.Count; i++ )
                {
                    if ( temperatureZones[i].temperatureToAdd > 0f )
                    {
                        return;
                    }
                }

                SetCookState(CookState.None);
            }
            else if (cookState == CookState.Spoiling)
            {
                // Any zone that adds heat resumes cooking; zones that are present but add no heat
                // leave the item in None.
                for (int i = 0; i < temperatureZones.Count; i++)
                {
                    //If we're cooking then Set Cooking
                    if (temperatureZones[i].temperatureToAdd > 0f)
                    {
                        SetCookState(CookState.Cooking);
                        return;
                    }
                    else
                    {
                        SetCookState(CookState.None);
                    }
                }
            }
            else if (cookState == CookState.None)
            {
                // With no zones, idle food starts spoiling; a heated zone starts cooking.
                if (temperatureZones.Count == 0)
                {
                    SetCookState(CookState.Spoiling);
                    return;
                }

                for (int i = 0; i < temperatureZones.Count; i++)
                {
                    //If we're cooking then Set Cooking
                    if (temperatureZones[i].temperatureToAdd > 0f)
                    {
                        if (cookState != CookState.Cooked)
                        {
                            SetCookState(CookState.Cooking);
                        }
                        return;
                    }
                }
            }
            else if (cookState == CookState.Cooked)
            {
                // Heat applied to fully cooked food starts burning, and timer carries on from
                // where the last burn stopped.
                for ( int i = 0; i < temperatureZones.Count; i++ )
                {
                    if ( temperatureZones[i].temperatureToAdd > 0f )
                    {
                        SetCookState( CookState.Burning );
                        return;
                    }
                }
            }
            else if (cookState == CookState.Burning)
            {
                // Taking the food off every heated zone while it burns returns it to Cooked, which
                // is also how it first reaches Cooked.
                for ( int i = 0; i < temperatureZones.Count; i++ )
                {
                    if ( temperatureZones[i].temperatureToAdd > 0f )
                    {
                        return;
                    }
                }

                SetCookState( CookState.Cooked );
            }
        }

        /// <summary>
        /// Each zone is stored once even if it is reported more than once.
        /// </summary>
        public void AddTemperatureZone(TemperatureZone tmp)
        {
            if (!temperatureZones.Contains(tmp))
            {
                temperatureZones.Add(tmp);
            }
        }

        public void RemoveTemperatureZone(TemperatureZone tmp)
        {
            if (temperatureZones.Contains(tmp))
            {
                temperatureZones.Remove(tmp);
            }
        }
    }
}
