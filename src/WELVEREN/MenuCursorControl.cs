/*
 * Each frame, hides and locks the cursor while PartyManager reports controller use, and shows and
 * unlocks it otherwise.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MenuCursorControl : MonoBehaviour
    {
        void Update()
        {
            if(PartyManager.UsingController)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }
    }
}
