/*
 * An edible router that adds itself to a static list on Awake and removes itself on destroy.
 * WifiIsOn uses that list to report whether any registered router's plug is plugged in. Its plug
 * calls SetPower, which lights or darkens the emission colour.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Router : Edible, Electronic
    {
  
        static List<Router> routers = new List<Router>();
        public System.Collections.ObjectModel.ReadOnlyCollection<Router> Routers;

		/// <summary>
		/// Returns true at the first router whose plug is plugged in; it returns false if there is
		/// none or the list is empty.
		/// </summary>
		public static bool WifiIsOn
		{
			get
			{
				for (int i = 0; i < routers.Count; i++)
				{
					if (routers[i].IsPoweredOn())
					{
						return true;
					}
				}

				return false;
			}
		}

		[SerializeField]
        private MeshRenderer routerWithEmission;


        

        private bool poweredOn;
        private bool exploded;

        [SerializeField]
        private PowerPlug powerPlug;
        


        [PunRPC]
        public void Explode()
        {
            exploded = true;
        }

        

        public PowerPlug GetPlug()
        {
            return powerPlug;
        }

        public bool IsExploded()
        {
            return exploded;
        }


		public bool IsPoweredOn()
        {
            // Reads the plug's state rather than the poweredOn field.
            return GetPlug().PluggedIn;
        }

        public void SetPower(bool turnOn)
        {
            poweredOn = turnOn;
            if(poweredOn)
            {
				routerWithEmission.material.SetColor("_EmissionColor", Color.white);
			}
            else
            {
				routerWithEmission.material.SetColor("_EmissionColor", Color.clear);
			}
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();
        }

        protected override void Awake()
        {
			base.Awake();

			if (Routers == null)
			{
				// The read-only wrapper views the static list, so it reflects routers added or
				// removed later.
				Routers = new System.Collections.ObjectModel.ReadOnlyCollection<Router>(routers);
			}
			routers.Add(this);
        }
		protected override void OnDestroy()
		{
			base.OnDestroy();
			routers.Remove(this);
		}

	}
}
