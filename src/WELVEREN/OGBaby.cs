/*
 * Multiplies the character's prone movement speed by 2.5 and, for the reversed variant, sets the
 * Skins sound switch to Reversed.
 */
using UnityEngine;
using Photon.Pun;
namespace WELVEREN
{
    public class OGBaby : SkinScript
    {
        /// <summary>
        /// Set per prefab in the inspector; when false the sound switch is left as it is.
        /// </summary>
        [SerializeField]
        private bool reversed = false;
        protected override void Apply()
        {
            base.Apply();
            myCharacter.SetProneMovementSpeedMultiplier(2.5f);
            
            if(reversed)
            {
                SoundManager.SetSwitch("Skins", "Reversed", myCharacter.gameObject);

            }
        }

        private void SetLipColor(Color color)
        {
            
        }
    }
}
