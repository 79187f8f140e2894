/*
 * On start, opens the mobile controls editor, creating the overlay in edit mode or switching an
 * existing overlay into it.
 */
using UnityEngine;

namespace WELVEREN
{
    public class SpawnMobileControlsTest : MonoBehaviour
    {
        private void Start()
        {
            SpawnControlsForEdit();
        }

        public void SpawnControlsForEdit()
        {
            if (MobileControls.instance == null)
            {
                MobileControls.CreateEditMode();
                return;
            }

            MobileControls.instance.SetInEditMode();
        }
    }
}
