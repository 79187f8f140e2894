/*
 * After the normal eating runs, this resolves the eater from its Photon view ID, stores it as
 * myCharacter and clears all of its buffs.
 */
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class Pills : Edible
    {
        [PunRPC]
        public override void Ate(int characterId)
        {
            base.Ate(characterId);
            Character eater = PhotonView.Find(characterId).GetComponent<Character>();
            myCharacter = eater;

            myCharacter.buffManager.RemoveAll();
        }
    }
}
