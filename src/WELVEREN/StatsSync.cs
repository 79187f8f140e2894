/*
 * Syncs a character's stats over Photon. The owner sends sickness, health, energy, temperature,
 * oxygen and running health lost. Remote copies read all six into locals in that same order and
 * only then assign them. Sender and receiver must keep the same order, because the stream carries
 * bare values.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class StatsSync : MonoBehaviour, IPunObservable
    {
        public Character myCharacter = null;

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(myCharacter.stats.sickness);
                stream.SendNext(myCharacter.stats.health);
                stream.SendNext(myCharacter.stats.Energy);
                stream.SendNext(myCharacter.stats.temperature);
                stream.SendNext(myCharacter.stats.oxygen);
                stream.SendNext(myCharacter.runningHealthLost);
                return;
            }

            else if (stream.IsReading)
            {
                float sickness = (float)stream.ReceiveNext();
                float health = (float)stream.ReceiveNext();
                float Energy = (float)stream.ReceiveNext();
                float temperature = (float)stream.ReceiveNext();
                float oxygen = (float)stream.ReceiveNext();
                float runningHealthLost = (float)stream.ReceiveNext();

                myCharacter.stats.sickness = sickness;
                myCharacter.stats.health = health;
                myCharacter.stats.Energy = Energy;
                myCharacter.stats.temperature = temperature;
                myCharacter.stats.oxygen = oxygen;
                myCharacter.runningHealthLost = runningHealthLost;

            }
        }
    }
}
