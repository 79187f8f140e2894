/*
 * Holds lists of Photon players with their experience, level and points. Update calls UpdateList
 * roughly once per accumulated second, and UpdateList does no work.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Realtime;

namespace WELVEREN
{
    public class PhotonPlayerProperties : MonoBehaviour
    {
        public List<Player> players;
        public List<int> experience = new List<int>();
        public List<int> lvl = new List<int>();
        public List<int> points = new List<int>();


        private float updateTimer;
        private int updatePerSec = 1;
        public void Update()
        {
            if (updateTimer > 1f)
            {
                UpdateList();
                updateTimer = 0f;
            }
            else
            {
                // updatePerSec scales how fast the timer fills; at 1 the timer passes 1 after
                // about one second and then resets to zero.
                updateTimer += Time.deltaTime * updatePerSec;
            }
        }

        public void UpdateList()
        {
        }
    }
}
