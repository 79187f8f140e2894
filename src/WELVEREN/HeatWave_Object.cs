/*
 * While enabled, applies a heat-wave buff each frame to living characters standing outdoors and
 * removes it from those indoors.
 */
using UnityEngine;

namespace WELVEREN
{
    public class HeatWave_Object : MonoBehaviour
    {
        [SerializeField] private HeatWave_Buff buff;

        private void Update()
        {
            for (int i = 0; i < Character.ActiveCharacters.Count; i++)
            {
                Character c = Character.ActiveCharacters[i];
                // Dead characters and characters without a room keep whatever buff state they
                // already had.
                if (c.dead || c.CurrentRoom == null) { continue; }

                // The type check stops the buff from stacking. Rooms of any type other than
                // Outdoor or Indoor leave the buff untouched.
                if (c.CurrentRoom.Type == Room.RoomType.Outdoor && !c.buffManager.ContainsBuff(buff.GetType()))
                {
                    c.buffManager.Buff(buff);
                }
                else if (c.CurrentRoom.Type == Room.RoomType.Indoor && c.buffManager.ContainsBuff(buff.GetType()))
                {
                    c.buffManager.Remove(buff.GetType());
                }
            }
        }
    }
}
