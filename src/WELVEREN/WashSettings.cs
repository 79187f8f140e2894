/*
 * Serializable wash flag and wash duration, defaulting to true and 5.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    [Serializable]
    public class WashSettings
    {
        public bool washed = true;
        public float washTime = 5f;
    }
}
