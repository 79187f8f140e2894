/*
 * Turns a non-Daddy character into a Pentababy; Daddy characters are switched off straight after
 * the base apply. On the owning client it shows the organ stats panel, lets the character get sick
 * and lose energy and health, though not health through sickness, and raises sickness by 100. It
 * then spawns the networked Pentababy vehicle and hands it the character's view ID.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class PentababyBuff : Buff
    {
        Pentababy currentPentaBaby;
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            if(toBuff.characterType == CharacterType.Daddy)
            {
                SetState(State.Inactive);
                return;
            }
        
            if(toBuff.phoView.IsMine)
            {
                toBuff.PlayerHUD?.OrganStats.gameObject.SetActive(true);
                toBuff.SetCanGetSick(true);
                toBuff.SetCanLoseEnergy(true);
                toBuff.SetCanLoseHealth(true);
                toBuff.CanLoseHealthViaSickess = false;
                toBuff.ChangeSickness(100f);
                currentPentaBaby = PhotonNetwork.Instantiate("HiddenVehicles/Pentababy/Pentababy", toBuff.transform.position, toBuff.transform.rotation).GetComponent<Pentababy>();
                currentPentaBaby.InteractRPC(toBuff.phoView.ViewID);
            }
        }
        protected override void DuringBuff()
        {
            base.DuringBuff();
            
        }

        protected override void RemoveBuff()
        {
        }
    }
}
