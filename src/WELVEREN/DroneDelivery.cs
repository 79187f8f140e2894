/*
 * Runs the delivery drone locally on every client. The MakeDelivery RPC builds a kinematic box
 * under the drone, fills it with the items named by view ids, sets the state to Delivering and
 * fires a map-specific animation. DropPackage releases the box to physics and returns the state to
 * None, which DadMart reads to end the delivery. While the state is None, Update counts to
 * flyAwayTime, plays a stop sound and disables the component.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class DroneDelivery : MonoBehaviour
    {
        public enum Delivery
        {
            None,
            Delivering
        }

        public Delivery DeliveryState => p_delivery;

        [FoldoutAttribute("Debug")] [SerializeField]
        private Delivery p_delivery;

        [SerializeField] private Animator anim;
        [SerializeField] public Drone Drone;
        [SerializeField][FoldoutAttribute("Debug")] private DeliveryBox currentBox;
        [SerializeField] private DeliveryBox box_prefab;

        public PhotonView phoView;
        
        private float flyAwayTime = 5;
        private float timer;

        private void Update()
        {
            switch (p_delivery)
            {
                case Delivery.None:
                {
                    timer += Time.deltaTime;
                    if (timer > flyAwayTime)
                    {
                        SoundManager.PlaySound("Drone_Stop", Drone.gameObject);
                        enabled = false;
                    }
                    break;
                }
            }
        }

        [PunRPC]
        public void MakeDelivery(int[] itemIds)
        {
            SoundManager.PlaySound("Drone_Start", Drone.gameObject);
            // The box is parented to the carry point and kept kinematic, so it follows the drone
            // and its collisions do not open it.
            currentBox = Instantiate(box_prefab, Drone.CarryPoint);
            currentBox.Rigidbody.isKinematic = true;
            for (int i = 0; i < itemIds.Length; i++)
            {
              // The ids are PhotonView ids sent by the master, and each must resolve here to an
              // object that has an Item component.
              Item it = PhotonView.Find(itemIds[i]).GetComponent<Item>();
              currentBox.AddItem(it);
            }

            p_delivery = Delivery.Delivering;
            // The trigger name is the map name plus "_Delivery", so the animator needs one such
            // trigger for each map.
            var animstring = Map.instance.mapInfo.mapName + "_Delivery";
            anim.SetTrigger(animstring);
            timer = 0;
            enabled = true;
        }
        

        public void DropPackage()
        {
            SoundManager.PlaySound("Drone_Speak", Drone.gameObject);
            p_delivery = Delivery.None;
            // Detaching the box and turning kinematic off lets it fall, and its first collision
            // then opens it.
            currentBox.transform.parent = null;
            currentBox.Rigidbody.isKinematic = false;
            currentBox = null;
            enabled = false;
        }
    }
}
