/*
 * Builds a countdown on top of a temperature zone: each ApplyEffect raises characters' sickness
 * and advances a timer. After 3 seconds with a metal item inside, it disables and hides every
 * contained item and explodes the parent Microwave; otherwise the Microwave explodes after 9.9
 * seconds. Metal items are tracked by their ColliderMaterialType, and their presence alone keeps
 * the zone occupied. Either path deactivates the zone, and OnEnable resets the timer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class MicrowaveZone : TemperatureZone
    {
        [SerializeField] private List<ColliderMaterialType> metals = new List<ColliderMaterialType>();

        Microwave myMicrowave;

        float explodeTime = 9.9f;
        float explodeMetalTime = 3f;
        /// <summary>
        /// Advances only while ApplyEffect runs and is reset only in OnEnable; for example, 5
        /// occupied seconds, an empty spell, then re-occupation resumes from 5.
        /// </summary>
        float microTimer;

        protected override void Start()
        {
            base.Start();
            myMicrowave = GetComponentInParent<Microwave>();
        }

        protected override bool IsOccupied()
        {
            return base.IsOccupied() || metals.Count > 0;
        }

        protected override void ApplyEffect()
        {
            base.ApplyEffect();

            for(int i = 0; i < inTheZone.Count; i++)
            {
                // Sickness rises 10 per second, scaled by frame time; a 0.016 s frame adds 0.16.
                inTheZone[i].ChangeSickness(10 * Time.deltaTime);
            }

            microTimer += Time.deltaTime;

            // The return stops the metal explosion and the timeout from both firing in the same
            // frame.
            if(metals.Count > 0 && microTimer > explodeMetalTime)
            {
                Explode();
                return;
            }

            if(microTimer > explodeTime)
            {
                myMicrowave.Explode();
                // Deactivating runs the base OnDisable, which reports exits and clears the lists
                // before the zone can be enabled again.
                gameObject.SetActive(false);
            }
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);

            Debug.Log("Exited");
        }

        void Explode()
        {
            for(int i = 0; i < itemsInTheZone.Count;i++)
            {
                itemsInTheZone[i].SetDisabled();
                itemsInTheZone[i].gameObject.SetActive(false);
            }

            // The base class doesn't track metals, so they are cleared here before deactivation.
            metals.Clear();

            myMicrowave.Explode();
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            microTimer = 0;
        }

        protected override void OnItemEntered(Item entered)
        {
            base.OnItemEntered(entered);

            // Only the first ColliderMaterialType in the item's hierarchy decides whether it
            // counts as metal.
            ColliderMaterialType materialType = entered.GetComponentInChildren<ColliderMaterialType>();

            if(materialType != null && materialType.MaterialType == ColliderMaterialType.Type.Metal)
            {
                if (!metals.Contains(materialType))
                {
                    metals.Add(materialType);
                }
            }
        }

        protected override void OnItemExited(Item exited)
        {
            base.OnItemExited(exited);

            ColliderMaterialType materialType = exited.GetComponentInChildren<ColliderMaterialType>();

            if (materialType != null && materialType.MaterialType == ColliderMaterialType.Type.Metal)
            {
                if (metals.Contains(materialType))
                {
                    metals.Remove(materialType);
                }
            }
        }
    }
}
