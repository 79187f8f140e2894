/*
 * A chore holding the score boxes, which each ScoreBox adds in its Awake, and completing through
 * the base RPC.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class ScoreBoxChore : Chore
    {
        /// <summary>
        /// Default 20 points.
        /// </summary>
        public int thrownPoints = 20;
        public List<Item> itemsInScoreBox;
        public List<ScoreBox> scoreBoxes;

        bool scoreBoxesActive = false;

        [PunRPC] protected override void CompleteChore(int completerId)
        {
            base.CompleteChore(completerId);
            List<Character> characters = new List<Character>();
        }

        public void ScoreBoxEntered(Item item)
        {

        }

        public void ScoreBoxExited(Item item)
        {
            
        }

        public void ActivateScoreBoxes(bool state)
        {
            // Takes the new state only while not yet active, so once true, later calls change
            // nothing.
            if (!scoreBoxesActive)
            {
                scoreBoxesActive = state;
                for (int i = 0; i < scoreBoxes.Count; i++)
                {
                }
            }
        }
    }
}
