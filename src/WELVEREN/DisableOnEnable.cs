/*
 * Hides every object in toDisable while this component is enabled and reactivates them all when it
 * is disabled; DisableSmartControls is declared alongside with no members.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DisableOnEnable : MonoBehaviour
    {
        public GameObject[] toDisable;

        private void OnEnable()
        {
            for (int i = 0; i < toDisable.Length; i++) 
            {
                toDisable[i].SetActive(false);
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < toDisable.Length; i++) 
            {
                toDisable[i].SetActive(true);
            }
        }
    }

    public class DisableSmartControls : MonoBehaviour
    {
    }
}
