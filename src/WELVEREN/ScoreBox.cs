/*
 * Trigger volume that registers itself with its ScoreBoxChore and looks up the Item on each
 * rigidbody entering or leaving.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ScoreBox : MonoBehaviour
    {
        public ScoreBoxChore myChore = null;


        void Awake()
        {
            // The Ignore Raycast layer keeps raycasts from hitting the box volume.
            gameObject.layer = Layers.IgnoreRaycast;
            // myChore and its list must already exist; the check keeps a box from being listed
            // twice.
            if (!myChore.scoreBoxes.Contains(this))
            {
                myChore.scoreBoxes.Add(this);
            }
        }

        object[] optionsHelp = new object[1] ;

        void OnTriggerEnter(Collider other)
        {
            Item item = other.attachedRigidbody.GetComponent<Item>();
            if(item != null)
            {
            }
        }
        void OnTriggerExit(Collider other)
        {
            Item item = other.attachedRigidbody.GetComponent<Item>();
            if(item != null)
            {
            }
        }
    }
}
