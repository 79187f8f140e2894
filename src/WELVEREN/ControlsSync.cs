/*
 * Syncs the run button and move axes over Photon. The owner sends its controls. Remote copies
 * write the received values into their character's controls and into serialized fields they can be
 * seen in.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class ControlsSync : MonoBehaviour, IPunObservable {

        public Character myCharacter = null;

        [SerializeField]
        bool runButton;

        [SerializeField]
        float moveHorizontal;

        [SerializeField]
        float moveVertical;

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(myCharacter.controls.runButton);
                stream.SendNext(myCharacter.controls.moveHorizontal);
                stream.SendNext(myCharacter.controls.moveVertical);
                return;
            }
            else if (stream.IsReading)
            {
                // Must read in the order used for writing (run, horizontal, vertical), because the
                // stream has no keys.
                runButton = myCharacter.controls.runButton = (bool)stream.ReceiveNext();
                moveHorizontal = myCharacter.controls.moveHorizontal = (float)stream.ReceiveNext();
                moveVertical = myCharacter.controls.moveVertical = (float)stream.ReceiveNext();
            }
        }
    }
}
