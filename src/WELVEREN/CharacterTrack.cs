/*
 * Plays a list of track actions on one character as coroutines. Start enables the character and
 * its physics, then launches the action at currentAction. StartNextAction only runs the action at
 * the current index and does not advance it. Each action receives this track, so it can call back
 * into it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class CharacterTrack : MonoBehaviour
    {
        public Character character;

        public int currentAction;

        public List<TrackAction> trackAction = new List<TrackAction>();

        void Start()
        {
            character.enabled = true;

            character.GetComponent<Rigidbody>().isKinematic = false;

            StartNextAction();
        }

        public void StartNextAction()
        {
            // Once currentAction reaches the list count, nothing more is started.
            if(currentAction < trackAction.Count)
            {
                StartCoroutine(trackAction[currentAction].DoAction(character, this));
            }
        }
    }
}
