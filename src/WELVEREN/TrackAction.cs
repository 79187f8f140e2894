/*
 * Defines one scripted step of a character track that drives a character through its control
 * inputs. Start resolves the target's Item or Interactable component for the chosen type; DoAction
 * is a coroutine that performs the step and then asks the track to start its next action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class TrackAction : MonoBehaviour
    {
        public Type type;

        public Transform targetPosition;
        public GameObject targetObject;
        public GameObject objectToInteractWith;

        public Item welverenTargetObject;
        public Interactable welverenObjectToInteractWith;

        public void Start()
        {
            switch (type)
            {
                case Type.GrabItem:
                    welverenTargetObject = targetObject.GetComponent<Item>();
                    break;
                case Type.InteractWithObject:
                    welverenObjectToInteractWith = objectToInteractWith.GetComponent<Interactable>();
                    break;
            }
        }

        public IEnumerator DoAction(Character character, CharacterTrack track)
        {
            // The track's counter is advanced before the step runs, so it already points past this
            // action while the step is in progress.
            track.currentAction++;
            switch (type)
            {
                case Type.Move:
                    // Distance is measured in 3D, so the height difference also counts toward the
                    // 1 unit stop range.
                    while(Vector3.Distance(targetPosition.position, character.transform.position) > 1)
                    {
                        Vector3 vec = targetPosition.position - character.transform.position;
                        // The offset is negated and not normalized: a target 5 units away along +x
                        // gives moveHorizontal = -5, and the input weakens as the character gets
                        // closer.
                        character.controls.moveVertical = -vec.z;
                        character.controls.moveHorizontal = -vec.x;
                        yield return null;
                    }
                    character.controls.moveVertical = 0;
                    character.controls.moveHorizontal = 0;
                    break;
                case Type.InteractWithObject:
                    // Interact is held for 4.5 seconds, then released with interactUp raised for
                    // exactly one frame.
                    character.controls.interactDown = true;
                    Debug.Log(welverenObjectToInteractWith);
                    Debug.Log(character);
                    yield return new WaitForSeconds(4.5f);
                    character.controls.interactDown = false;
                    character.controls.interactUp = true;
                    yield return null;
                    character.controls.interactUp = false;
                    
                    break;
            }

            // Types without a case, such as GrabItem, reach this line at once and go straight to
            // the next action.
            track.StartNextAction();
        }

        public enum Type
        {
            Move, GrabItem, InteractWithObject
        }
    }
}
