/*
 * A pool skimmer whose use drives the right hand toward a generated target placed a shaft length
 * behind the aimed point. The skim zone is active only during use. The scoop RPCs resolve a Photon
 * view id to a character or an item and hand it to the skim zone.
 */
using Homebrew;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class PoolSkimmer : Item
    {
       
        [SerializeField]
        private Vector3 rotationOffset = new Vector3();

        private Transform target;
        [SerializeField]
        [Foldout("Skimmer Setup", false)]
        private SkimZone skinZone;

        [SerializeField]
        private float shaftLength = 3f;
        protected override void EnterBeingUsedState()
        {
            base.EnterBeingUsedState();

            if (target == null)
            {
                // The hand target object is created on first use and reused on later uses.
                target = new GameObject("SkimmerHandTarget").transform;
            }
            rightHandTarget = target;
            skinZone.gameObject.SetActive(true);
            targetRotation = transform.rotation;

            var newPos = myCharacter.detection.GetRaycastPos(-1f);
            // Pulls the target shaftLength back along the camera's forward, so the hand stays that
            // far behind the aimed point.
            newPos -= myCharacter.cameras.forwardVector * shaftLength;
            target.position = newPos;
        }

        protected override void ExitBeingUsedState()
        {
            base.ExitBeingUsedState();

            rightHandTarget = null;
            skinZone.gameObject.SetActive(false);
        }

        private Quaternion targetRotation;
        protected override void UpdateBeingUsedState()
        {
            base.UpdateBeingUsedState();

            var newPos = myCharacter.detection.GetRaycastPos(-1f);
            newPos -= myCharacter.cameras.forwardVector * shaftLength;

            // Position eases at rate 4 and rotation at rate 8. rotationOffset is applied after the
            // eased value is copied, so it does not build up in targetRotation.
            target.position = Vector3.Lerp(target.position, newPos, Time.deltaTime * 4f);
            targetRotation = Quaternion.Lerp(targetRotation, Quaternion.LookRotation(myCharacter.cameras.forwardVector), Time.deltaTime * 8f);
            target.rotation = targetRotation;
            target.localRotation *= Quaternion.Euler(rotationOffset);
        }

        [PunRPC]
        public void ScoopCharacter(int characterId)
        {
            var character = PhotonView.Find(characterId).GetComponent<Character>();
            // Forwards the call only when the found view's object carries a Character.
            if(character)
            {
                skinZone.ScoopCharacter(character);
            }
        }


        [PunRPC]
        public void ScoopItem(int itemId, Vector3 localPosition)
        {
            var item = PhotonView.Find(itemId).GetComponent<Item>();
            if (item)
            {
                skinZone.ScoopItem(item, localPosition);
            }
        }
    }
}
