/*
 * A PlatformHandler whose Authenticate override has an empty body; every other member uses the
 * base defaults.
 */
using UnityEngine;

namespace WELVEREN
{
    public class iOSHandler : PlatformHandler
    {
        public override void Authenticate()
        {
        }
    }
}
