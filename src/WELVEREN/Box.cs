/*
 * A Chair variant that awards boxPoints party points, labelled with sinkValveString, on the first
 * controlled entry into each box.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class Box : Chair
    {
        /// <summary>
        /// Set after scoring so re-entering the same box gives no further points.
        /// </summary>
        bool usedBox = false;
        public string sinkValveString = "Got Into Box";

        int boxPoints = 25;

        protected override void EnterControllingState()
        {
            base.EnterControllingState();
            if (!usedBox)
            {
                GameMode.ScorePointPartyPoints(myCharacter, boxPoints, sinkValveString);
                usedBox = true;
            }

        }

      

        public void RemoveLid()
        {
            Debug.Log("Shouldve removed");
        }

    
    }
}
