/*
 * Fills and empties a shared body of water from a list of registered sink faucets, moving a water
 * visual between bottom and top transforms by a fill fraction. Faucets join through AddSink and
 * leave through RemoveSink. While any are registered, the level rises faster with each one; once
 * none remain, it falls until empty. The fraction also drives a Wwise level parameter and the rise
 * and stop sounds, and while a game mode exists the flood emitter moves to a locally owned
 * character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class GlobalWater : MonoBehaviour
    {
        /// <summary>
        /// Seconds for one faucet to fill from empty, and seconds to empty from full with no
        /// faucets.
        /// </summary>
        public float fillSpeed = 30.0f;
        public float emptySpeed = 3.0f;
        public UnderwaterBuff underwaterBuff;
        public Transform waterBottom;
        public Transform waterTop;
        public Transform waterVisual;

        public Transform floodEmitter;

        float fillPercentage = 0.0f;
        public bool fill;

        [SerializeField]
        List<SinkFaucet> faucets;

        Transform closestCharacter;

        [SerializeField]
        BuoyancyTrigger buoyTrigger;

        /// <summary>
        /// True from the first frame with a faucet until the level returns to zero, so an empty,
        /// idle body skips all work.
        /// </summary>
        bool filling = false;

        string waterLevel = "Water_Level";
        string waterRise = "Water_Rise";
        string waterRiseStop = "Water_Rise_Stop";

        void Awake()
        {
        }
        
        void Update()
        {
            if (faucets.Count > 0)
            {
                buoyTrigger.gameObject.SetActive(true);
                filling = true;
                // The rate scales with faucet count: two faucets at fillSpeed 30 add 2/30 per
                // second and fill in 15 seconds.
                fillPercentage += Time.deltaTime * (1 / fillSpeed) * faucets.Count;
            }
            else
            {
                buoyTrigger.gameObject.SetActive(false);
                // Returns early, skipping sound, visual and emitter updates, when no faucet is
                // active and the water is already empty.
                if (!filling)
                    return;
                fillPercentage += Time.deltaTime * -(1 / emptySpeed);
            }

            // Clamped to 0..1 so the Lerp below stays between the bottom and top points and the
            // sound parameter stays within 0..100.
            fillPercentage = Mathf.Clamp(fillPercentage, 0.0f, 1.0f);
            SoundManager.SetRTPC(waterLevel, fillPercentage * 100);

            // Fires once per emptying: this same frame clears filling, so the next idle frame
            // returns early.
            if(fillPercentage <= 0.0f)
                SoundManager.PlaySound(waterRiseStop, floodEmitter.gameObject);
            
            waterVisual.gameObject.SetActive(fillPercentage > 0.0f);
            waterVisual.position = Vector3.Lerp(waterBottom.position, waterTop.position, fillPercentage);

            CheckCharacters();

            if (fillPercentage == 0.0f && filling)
            {
                filling = false;
            }
        }

        public void CheckCharacters()
        {
            if(GameMode.instance == null) 
                return;

            SetWaterEmitterPosition();
        }

        void CheckCharacterHeights(Character[] characters)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i].animController.GetBone(HumanBodyBones.Head).transform.position.y < waterVisual.transform.position.y)
                {
                    if (!characters[i].buffManager.ContainsBuff(typeof(UnderwaterBuff)))
                    {
                        characters[i].buffManager.Buff(underwaterBuff, -1f);
                    }
                }
                else if (characters[i].transform.position.y > waterVisual.transform.position.y)
                {
                    characters[i].buffManager.Remove(typeof(UnderwaterBuff));
                }
            }
        }

        void SetWaterEmitterPosition()
        {   
            for (int i = 0; i < Character.ActiveCharacters.Count; i++)
            {
                // Only characters whose Photon view belongs to this client are considered.
                if(Character.ActiveCharacters[i].phoView.IsMine)
                {
                    if(closestCharacter == null)
                    {
                        closestCharacter = Character.ActiveCharacters[i].transform;
                    }
                    if(closestCharacter != Character.ActiveCharacters[i].transform)
                    {
                        if (Vector3.Distance(closestCharacter.position, floodEmitter.position) < Vector3.Distance(Character.ActiveCharacters[i].transform.position, floodEmitter.position))
                        {
                            closestCharacter = Character.ActiveCharacters[i].transform;
                        }
                    }
                }
            }

            // With no owned character found, the emitter stays where it is.
            if(closestCharacter)
            {
                floodEmitter.position = closestCharacter.position;
                floodEmitter.localPosition.RemoveZ(0);
            }
        }



        public float GetWaterHeight()
        {
            return waterVisual.transform.position.y;
        }

        public void AddSink(SinkFaucet sinkFaucet)
        {
            // Duplicate registrations are ignored, and the rise sound starts only when the first
            // faucet joins.
            if (!faucets.Contains(sinkFaucet))
            {
                faucets.Add(sinkFaucet);

                if (faucets.Count == 1)
                    SoundManager.PlaySound(waterRise, floodEmitter.gameObject);
            }
        }

        public void RemoveSink(SinkFaucet sinkFaucet)
        {
            // Removing a faucet that was never added does nothing; the stop sound comes from
            // Update once the level reaches zero.
            if (faucets.Contains(sinkFaucet))
            {
                faucets.Remove(sinkFaucet);
            }
        }
    }
}
