/*
 * Fades the music volume RTPC each frame toward zero while the news menu is open. Otherwise it
 * fades toward the first party member's music level, scaled by the master volume.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MenuMusicFader : MonoBehaviour
    {
        [SerializeField]
        private WELVERENMenu newsMenu;

        private string rtpc = "music_volume";

        /// <summary>
        /// -1 marks "not yet set", so the first computed target is applied at once instead of being
        /// faded to.
        /// </summary>
        private float curVolume = -1f;

        private float targetVolume;

        private void Update()
        {
            // With an empty party there is no member whose audio settings could be read.
            if (PartyManager.PartySize == 0)
            {
                return;
            }
            if (newsMenu.IsOpen)
            {
                targetVolume = 0f;
            } else
            {
                // Scaled by master, as AudioSave sends the music level.
                AudioSave audio = PartyManager.instance.PartyMembers[0].GameSaveData.AudioSave;
                // The master volume is treated as a percentage out of 100.
                targetVolume = audio.musicVolume * (audio.masterVolume / 100);
            }

            if (curVolume == -1f)
            {
                curVolume = targetVolume;
            } 

            // Each frame closes a deltaTime fraction of the gap, so the fade slows as it nears the
            // target.
            curVolume = Mathf.Lerp(curVolume, targetVolume, Time.deltaTime);
            SoundManager.SetRTPC(rtpc, curVolume);
        }
    }
}
