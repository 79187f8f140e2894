/*
 * Lamp item implementing the Electronic interface. It reports and sets its power state by swapping
 * the bulb material, and once exploded via RPC it stays unpowered. Start moves the cable transform
 * under the visual-joints parent.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class Lamp : Item, Electronic
    {
        [SerializeField]
        [Homebrew.Foldout("Lamp Setup", false)]
        public MeshRenderer lightBulb;

        [SerializeField]
        [Homebrew.Foldout("Lamp Setup", false)]
        Material lightOn;

        [SerializeField]
        [Homebrew.Foldout("Lamp Setup", false)]
        Material lightOff;


        [Homebrew.Foldout("Lamp Setup", false)]
        [SerializeField]
        public LampSwitch lampSwitch;

        [Homebrew.Foldout("Electronic", false)]
        [SerializeField]
        PowerPlug myPlug;

        [SerializeField]
        [Homebrew.Foldout("Electronic", false)]
        Explosion toSpawn;

        [SerializeField]
        [Homebrew.Foldout("Electronic", false)]
        bool poweredOn;

        [SerializeField]
        [Homebrew.Foldout("Electronic", false)]
        bool exploded;

        [Homebrew.Foldout("Electronic Properties", false)]
        public Transform cable;

        protected override void Start()
        {
            base.Start();
            cable.parent = HierarchyManager.VisualJoints;
        }

        public bool IsPoweredOn()
        {
            return poweredOn;
        }

        public void SetPower(bool power)
        {
            // After an explosion any power request is forced to off, so the bulb can't be relit.
            if (exploded)
            {
                power = false;
            }
            poweredOn = power;
            if (power == true)
            {
                lightBulb.material = lightOn;
            }
            else
            {
                lightBulb.material = lightOff;
            }
        }

        public bool IsExploded()
        {
            return exploded;
        }

        /// <summary>
        /// Runs on each client that receives the RPC, so each one spawns its own local explosion
        /// instance.
        /// </summary>
        [PunRPC]
        public void Explode()
        {
            Instantiate(toSpawn, transform.position, transform.rotation);
            exploded = true;
            // exploded is set first so that SetPower(false) keeps the lamp off, and later
            // SetPower(true) calls are overridden as well.
            SetPower(false);
        }

        public PowerPlug GetPlug()
        {
            return myPlug;
        }
    }
}
