/*
 * Adds a GetLength extension for ActionAnimation values. Stab maps to 1.5, and None or any other
 * value maps to 0.
 */
using UnityEngine;

namespace WELVEREN
{
    public static class GlobalEnums
    {
        /* Action Animations*/
        public static float GetLength(this ActionAnimation actionAnimation)
        {
            switch (actionAnimation)
            {
                default:
                case ActionAnimation.None: return 0;
                case ActionAnimation.Stab: return 1.5f;
            }
        }
    }
}
