/*
 * Names Unity physics layer indices so code can refer to layers by name; each value must match the
 * project's layer settings. Indices 3, 6 and 7 have no entry.
 */
using UnityEngine;

namespace WELVEREN
{
    public class StaticProperties
    {
        public enum UnityLayers
        {
            /// <summary>
            /// Cast a member to int for a layer index; 1 shifted left by that index gives its
            /// LayerMask bit.
            /// </summary>
            Default = 0,
            TransparentFX = 1,
            IgnoreRaycast = 2,
            Water = 4,
            UI = 5,
            Outline = 8,
            MoveCamera = 9,
            UndetactableItem = 10,
            Furniture = 11,
            Ragdoll = 12,
            HideFromPlayer1 = 13,
            HideFromPlayer2 = 14,
            HideFromPlayer3 = 15,
            HideFromPlayer4 = 16,
            ItemOnly = 17,
            ItemANDCharacterOnly = 18,
            PhoneMenu = 19,
            Item = 20,
            Character = 21,
            ThrownItem = 22,
            IgnoreAll = 23,
            InteractableTrigger = 24,
            CharacterOnly = 25,
            IgnoreRagdoll = 26,
            IgnoreItem = 27,
            Shard = 28,
            Trigger = 29,
            ItemAndCharacterAndRagdollOnly = 30,
            Overlay = 31
        }
    }
}
