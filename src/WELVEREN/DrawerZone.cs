/*
 * Makes loose items ride along with a drawer, and hands them back to the room once they leave.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DrawerZone : ItemZone
    {
        protected override void ItemEntered(Item entered)
        {
            // Only items with no parent are taken, so items already parented elsewhere are left
            // alone; taken items move with the drawer and stop being driven by physics.
            if (entered.transform.parent == null)
            {
                entered.transform.SetParent(transform.parent);
                entered.GetRigidbody().isKinematic = true;
            }
        }

        protected override void ItemExited(Item exited)
        {
            // Only items still parented to the drawer's parent are released, so an item reparented
            // elsewhere meanwhile is not touched.
            if (transform.parent == exited.transform.parent)
            {
                exited.SetRoomAsParent();
            }
        }
    }
}
