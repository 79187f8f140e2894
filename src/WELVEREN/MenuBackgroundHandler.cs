/*
 * Controls the menu background animator through its RoomChange integer and opens or closes doors
 * on the active map. Moves are requested by writing a path id to RoomChange. The instant and reset
 * methods also play a named state directly. The door methods check Map.instance and do nothing
 * when no map exists.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MenuBackgroundHandler : MonoBehaviour
    {
        /// <summary>
        /// Values written to the animator's RoomChange integer.
        /// </summary>
        private const int RESET = -1;
        private const int TO_TV = 0;
        private const int TO_ONLINE = 2;

        public Animator anim;
        public Camera backgroundCamera;
        public GameObject clickToSkip;

        private int MAIN = 1;

        private void Update()
        {
        }

        public void SetAtComputer()
        {
        }

        public void ToComputerInstant()
        {
            // Writing the parameter as well as playing the state directly leaves RoomChange
            // matching the online menu state.
            anim.SetInteger("RoomChange", TO_ONLINE);
            anim.Play("OnlineMenu");
            SetAtComputer();
        }

        public void SetAtTV()
        {
        }

        public void ChangeScreen(int id)
        {
        }

        public void OpenLivingRoomKitchenDoor()
        {
            if (Map.instance != null)
            {
                // Only Map.instance is checked, so doorController must be set whenever a map
                // exists.
                Map.instance.doorController.OpenLivingRoomKitchenDoor();
            }
        }

        public void CloseLivingRoomKitchenDoor()
        {
            if (Map.instance != null)
            {
                Map.instance.doorController.CloseLivingRoomKitchenDoor();
            }
        }

        public void OpenOfficeDoor()
        {
            if (Map.instance != null)
            {
                Map.instance.doorController.OpenOfficeDoor();
            }
        }

        public void CloseOfficeDoor()
        {
            if (Map.instance != null)
            {
                Map.instance.doorController.CloseOfficeDoor();
            }
        }

        /// <summary>
        /// Writes RESET and jumps straight to the KitchenCameraShots state.
        /// </summary>
        public void ResetToIdle()
        {
            anim.SetInteger("RoomChange", RESET);
            anim.Play("KitchenCameraShots");
        }

        /// <summary>
        /// pathId is written unchanged, so callers may pass any path id, including the TO_TV and
        /// TO_ONLINE values.
        /// </summary>
        public void RoomChange(int pathId)
        {
            anim.SetInteger("RoomChange", pathId);
        }
    }
}
