/*
 * Each frame, shows one of two objects depending on whether the party manager reports at least one
 * controller, and hides the other. Either object may be left unassigned.
 */
using UnityEngine;

namespace WELVEREN
{
    public class EnableDisableController : MonoBehaviour
    {
        public GameObject hasController, noController;

        private void OnEnable()
        {
            // On enable, refreshes immediately only when PartyManager.instance exists, so the
            // right object shows before the next frame.
            if (!PartyManager.instance)
                return;
            Update();
        }

        void Update()
        {
            bool hasAtLeastOneController = PartyManager.AtLeastOneController;
            if (hasController != null)
                hasController.gameObject.SetActive(hasAtLeastOneController);
            if (noController != null)
                noController.gameObject.SetActive(!hasAtLeastOneController);
        }
    }
}
