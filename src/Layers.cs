/*
 * Names the project's layer indices from 0 to 31 so code can refer to them. They are indices, not
 * masks: assign them to gameObject.layer directly, or shift them as in 1 << Layers.Item to build a
 * mask.
 */
using UnityEngine;

public static class Layers
{
     /// <summary>
     /// These are plain static fields, not constants, so any code can reassign one and change every
     /// later lookup.
     /// </summary>
     public static int Default = 0;
     public static int TransparentFX = 1;
     public static int IgnoreRaycast = 2;
     public static int Water = 4;
     public static int UI = 5;
     public static int Outline = 8;
     public static int MoveCamera = 9;
     public static int Terrain = 10;
     public static int Furniture = 11;
     public static int Ragdoll = 12;
     public static int HideFromPlayer1FPS = 13;
     public static int HideFromPlayer2FPS = 14;
     public static int HideFromPlayer3FPS = 15;
     public static int HideFromPlayer4FPS = 16;
     public static int ItemOnly = 17;
     public static int ItemandCharacterOnly = 18;
     public static int PhoneMenu = 19;
     public static int Item = 20;
     public static int Character = 21;
     public static int ThrownItem = 22;
     public static int Ignoreall = 23;
     public static int UndetactableTrigger = 24;
     public static int CharacterOnly = 25;
     public static int IgnoreRagdoll = 26;
     public static int IgnoreItem = 27;
     public static int Shard = 28;
     public static int Trigger = 29;
     public static int ItemandCharacterandRagdoll = 30;
     public static int Overlay = 31;
}
