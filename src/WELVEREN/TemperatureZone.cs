/*
 * Zone that keeps characters inside it, including characters riding vehicles in it, flagged as
 * burning or freezing each frame depending on whether it is hot or cold. Leaving clears the flag
 * for the zone's current type. ChangeToHot and ChangeToCold switch the type at runtime and first
 * clear the old flag on everyone inside. Cookable items register with the zone on entry and
 * unregister on exit. A cold zone may play a sound when a baby enters.
 */
using Homebrew;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class TemperatureZone : EffectZone
    {
        public enum Type { Hot, Cold }

        private List<Cookable> cookables = new List<Cookable>();

        public Door temperatureDoor;
        public float temperatureToAdd = 1;
        public Type type;
        public string ambientSound = "";
        public string coldBaby = "Cold_Baby";

        protected virtual void Start()
        {
            // Ambient sound plays only when a game mode is running.
            if (GameMode.instance != null)
            {
                SoundManager.PlaySound(ambientSound, this.gameObject);
            }
        }

        public void ChangeToCold()
        {
            // Already cold: nothing to clear or change.
            if (type == Type.Cold) return;

            // Stop heating characters
            foreach (Character character in inTheZone)
            {
                character.stats.SetBurning(false);
            }
            foreach (Vehicle vehicle in vehiclesInTheZone)
            {
                if (vehicle.GetCharacter())
                {
                    vehicle.GetCharacter().stats.SetBurning(false);
                }
            }

            type = Type.Cold;
            // Keeps the sign of temperatureToAdd matching the type, as OnValidate expects.
            temperatureToAdd = -1;
        }

        public void ChangeToHot()
        {
            // Already hot: nothing to clear or change.
            if (type == Type.Hot) return;

            // Stop cooling characters
            foreach (Character character in inTheZone)
            {
                character.stats.SetFreezing(false);
            }
            foreach (Vehicle vehicle in vehiclesInTheZone)
            {
                if (vehicle.GetCharacter())
                {
                    vehicle.GetCharacter().stats.SetFreezing(false);
                }
            }

            type = Type.Hot;
            temperatureToAdd = 1;
        }

        protected override void Update()
        {
            base.Update();

            // Flags are set again every frame, so anyone inside stays affected until they exit.
            foreach (Character character in inTheZone)
            {
                if (type == Type.Hot)
                {
                    character.stats.SetBurning(true);
                }
                else if (type == Type.Cold)
                {
                    character.stats.SetFreezing(true);
                }
            }

            // Vehicles with no character are skipped.
            foreach (Vehicle vehicle in vehiclesInTheZone)
            {
                if (vehicle.GetCharacter() != null)
                {
                    if (type == Type.Hot)
                    {
                        vehicle.GetCharacter().stats.SetBurning(true);
                    }
                    else if (type == Type.Cold)
                    {
                        vehicle.GetCharacter().stats.SetFreezing(true);
                    }
                }
            }
        }

        protected override void OnVehicleExited(Vehicle exited)
        {
            base.OnVehicleExited(exited);

            // A driver is treated as leaving with the vehicle so their flag is cleared.
            if (exited.GetCharacter() != null)
            {
                OnCharacterExited(exited.GetCharacter());
            }
            else if (exited is Swimming)
            {
                // A Swimming vehicle without a character passes its swimmer instead.
                OnCharacterExited((exited as Swimming).Swimmer);
            }
        }

        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);

            // Random.value is in 0 to 1, so a baby entering a cold zone has about a 30% chance of
            // the sound.
            if (entered.characterType == CharacterType.Baby && type == Type.Cold && UnityEngine.Random.value <= 0.3)
            {
                SoundManager.PlaySound(coldBaby, entered.gameObject);
            }
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);

            // Only the flag for the zone's current type is cleared.
            if (type == Type.Hot)
            {
                exited.stats.SetBurning(false);
            }
            else if (type == Type.Cold)
            {
                exited.stats.SetFreezing(false);
            }
        }

        protected override void OnItemEntered(Item entered)
        {
            base.OnItemEntered(entered);

            // Cookables track which zones they are in; exit must remove the same zone.
            if (entered is Cookable)
            {
                (entered as Cookable).AddTemperatureZone(this);
            }
        }

        protected override void OnItemExited(Item exited)
        {
            base.OnItemExited(exited);

            if (exited is Cookable)
            {
                (exited as Cookable).RemoveTemperatureZone(this);
            }
        }

        private void OnValidate()
        {
            // Type follows the sign of temperatureToAdd; 0 or below counts as cold.
            if (temperatureToAdd > 0)
            {
                type = Type.Hot;
            }
            else
            {
                type = Type.Cold;
            }
        }

        protected void OnDrawGizmos()
        {
            if (type == Type.Hot)
            {
                // Icon names the zone's type in the editor view.
                Gizmos.DrawIcon(transform.position, "HotZone");
            }
            else
            {
                Gizmos.DrawIcon(transform.position, "ColdZone");
            }
        }
    }
}
