/*
 * On Awake, instantiates the managers prefab if no GameManager instance exists yet.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ManagersSpawner : MonoBehaviour {

        public GameObject managers;

        void Awake () {
            if(GameManager.instance == null)
    		    Instantiate(managers.gameObject);
        }
    }
}
