/*
 * Serializable holder that groups microwave settings and wash settings under one object.
 */
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class ExtraSettings
    {
        public MicrowaveSettings microwaveSettings;
        public WashSettings washSettings;
	}
}
