/*
 * A drawer that runs its normal Drawer update and then, whenever its linked door is closed, forces
 * itself shut on that same frame.
 */
using UnityEngine;

namespace WELVEREN
{
    public class FridgeDrawer : Drawer
    {
        public Door door;

        protected override void Update()
        {
            base.Update();
            if (door.GetDoorState() == Door.DoorState.Closed)
            {
                ForceClose();
            }
        }
    }
}
