/*
 * Spins this object about the world forward axis at fanSpeed degrees per second and eases that
 * speed toward `on` while powerSwitch is set, or toward `off` while it is clear. soundOn makes
 * each start or stop sound play once per switch change rather than every frame.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class BathroomFan : WELVERENObject
    {

        [Foldout("Fan Properties", false)]
        public bool powerSwitch;

        [Foldout("Fan Properties", false)]
        public float spinupRate = .01f, on = 3f, off = 0f, fanSpeed;

        [Foldout("Fan Properties", false)]
        public string bathroomFanStop = "", bathroomFanStart = "";

        bool soundOn;

        void Update()
        {
            if (powerSwitch)
            {
                if (!soundOn)
                {
                    PlaySound("Bathroom_Vent_On");
                    soundOn = true;
                }
                if (fanSpeed < on)
                {
                    // spinupRate is a change per second, so with the defaults (.01, target 3) a
                    // stopped fan needs 3 / .01 = 300 seconds to reach full speed.
                    fanSpeed += spinupRate * Time.deltaTime;
                }
                if (fanSpeed > on)
                {
                    fanSpeed -= spinupRate * Time.deltaTime;
                }
                this.transform.Rotate(Vector3.forward, Time.deltaTime * fanSpeed, Space.World);
            }
            if (!powerSwitch)
            {
                if (soundOn)
                {
                    PlaySound("Bathroom_Vent_Off");
                    soundOn = false;
                }
                if (fanSpeed > off)
                {
                    fanSpeed -= spinupRate * Time.deltaTime;
                }
                // The floor is zero, not `off`, so this only matters when a step passes below
                // zero.
                if (fanSpeed < 0)
                {
                    fanSpeed = 0;
                }
                this.transform.Rotate(Vector3.forward, Time.deltaTime * fanSpeed, Space.World);
            }
        }
    }
}
