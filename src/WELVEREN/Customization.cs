/*
 * Applies or network-loads three Skin slots for one name. Each slot's key is the given name plus
 * "hat", "skin" or "glas", so "P1" yields "P1hat", "P1skin" and "P1glas".
 */
using UnityEngine;
using Photon.Realtime;

namespace WELVEREN
{
    [System.Serializable]
    public class Customization
    {
        public Skin skin;
        public Skin hat;
        public Skin glasses;

        public void Set(string newName)
        {
            hat.Set(newName + "hat");
            skin.Set(newName + "skin");
            glasses.Set(newName + "glas");
        }

        /// <summary>
        /// Uses the same three keys as Set and passes the Photon player along to each slot.
        /// </summary>
        public void NetworkLoad(string newName, Player player)
        {
            hat.NetworkLoad(newName + "hat", player);
            skin.NetworkLoad(newName + "skin", player);
            glasses.NetworkLoad(newName + "glas", player);
        }
    }
}
