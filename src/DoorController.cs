/*
 * Opens and closes two physics doors by setting the target angular velocity on their
 * ConfigurableJoints. Opening makes each rigidbody non-kinematic so the joint can move it. Closing
 * only zeroes the target velocity and leaves the body non-kinematic.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public ConfigurableJoint livingRoomToKitchenDoor;
    public ConfigurableJoint livingRoomToOfficeDoor;

    public void OpenLivingRoomKitchenDoor()
    {
        livingRoomToKitchenDoor.GetComponent<Rigidbody>().WakeUp();
        livingRoomToKitchenDoor.GetComponent<Rigidbody>().isKinematic = false;

        livingRoomToKitchenDoor.targetAngularVelocity = new Vector3(0f, 0f, 25f);
        livingRoomToKitchenDoor.GetComponent<Rigidbody>().WakeUp();
        // An impulse torque about world up also starts the kitchen door swinging at once.
        livingRoomToKitchenDoor.GetComponent<Rigidbody>().AddTorque(Vector3.up * 50f, ForceMode.Impulse);
    }

    public void CloseLivingRoomKitchenDoor()
    {
        livingRoomToKitchenDoor.targetAngularVelocity = Vector3.zero;
    }

    public void OpenOfficeDoor()
    {
        livingRoomToOfficeDoor.GetComponent<Rigidbody>().isKinematic = false;
        livingRoomToOfficeDoor.targetAngularVelocity = new Vector3(0f, 0f, -5f);
    }

    public void CloseOfficeDoor()
    {
        livingRoomToOfficeDoor.targetAngularVelocity = Vector3.zero;
    }

}
