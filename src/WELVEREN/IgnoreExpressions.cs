/*
 * While enabled, caches the first party member's save whenever a player joins.
 * IgnoreFaceExpressions sets a flag, and for Daddy shows the lips and sets blend shape 3 to 100.
 * It also sets animator layer 14's weight to 1. Update clears only the flag again once a save is
 * cached.
 */
using UnityEngine;

namespace WELVEREN
{
    public class IgnoreExpressions : MonoBehaviour
    {
        public SkinnedMeshRenderer headMesh;
        public bool ignoreExpressions = false;
        public SkinnedMeshRenderer lips;
        public CharacterType characterType;

        GameSaveData mainSave;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps disabled objects from
            // receiving join callbacks.
            PartyManager.onPlayerAdded += CheckSave;
        }

        private void OnDisable()
        {
            PartyManager.onPlayerAdded -= CheckSave;
        }

        public void CheckSave(PartyMember p)
        {
            // Uses member 0 regardless of p, so the party must not be empty.
            mainSave = PartyManager.instance.PartyMembers[0].GameSaveData;
        }
        
        private void Update()
        {
            // if main save is null, dont check
            if (mainSave == null)
                return;

            if (ignoreExpressions)
            {
                // Blend shape, lips and layer weight stay as IgnoreFaceExpressions left them.
                StopIgnore();
                return;
            }
        }

        public void IgnoreFaceExpressions()
        {
            ignoreExpressions = true;
            if (characterType == CharacterType.Daddy)
            {
                lips.gameObject.SetActive(true);
                headMesh.SetBlendShapeWeight(3, 100);
            }
            // The Animator is looked up among the children on each call.
            GetComponentInChildren<Animator>().SetLayerWeight(14, 1.0f);
        }
        
        public void StopIgnore()
        {
            ignoreExpressions = false;
        }
    }
}
