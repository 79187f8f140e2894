/*
 * Hides its items until it lands. Each frame it deactivates them and pins them to its own
 * position. The first non-kinematic collision reactivates them near the launch point, plays an
 * impact sound and the open animation, and empties the list. DroneDelivery fills it while it is
 * kinematic and carried.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class DeliveryBox : MonoBehaviour
    {
        public Rigidbody Rigidbody => rb;
        
        [SerializeField] private List<Item> inBox = new List<Item>();

        [SerializeField] private Rigidbody rb;
        [SerializeField] private Animator anim;
        [SerializeField] private Transform itemLaunchPoint;
        private string cardboardboxImpact = "Cardboard_Box_Impact";

        public void AddItem(Item toAdd)
        {
            inBox.Add(toAdd);
        }
        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < inBox.Count; i++)
            {
                inBox[i].gameObject.SetActive(false);
                inBox[i].transform.position = transform.position;
            }
        }
        
        void OnCollisionEnter(Collision collision)
        {
            // Contacts are ignored while the box is carried, and the empty-list check means only
            // the first landing opens it.
            if (Rigidbody.isKinematic)
            {
                return;
            }

            if (inBox.Count == 0)
            {
                return;
            }
            
            SoundManager.PlaySound(cardboardboxImpact, gameObject);
            for (int i = 0; i < inBox.Count; i++)
            {
                
                inBox[i].gameObject.SetActive(true);
                // A jitter of up to 0.1 on each axis keeps the released items from starting at
                // exactly the same point.
                inBox[i].transform.position = itemLaunchPoint.position + new Vector3(Random.RandomRange(-.1f, .1f), Random .RandomRange(-.1f, .1f), Random .RandomRange(-.1f, .1f));
            }
            
            anim.Play("Open");
            inBox.Clear();
        }
    }
}
