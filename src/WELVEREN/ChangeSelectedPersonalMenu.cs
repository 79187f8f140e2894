/*
 * Holds a character and a target menu reference, and its Awake does nothing.
 */
using UnityEngine;

namespace WELVEREN
{
    public class ChangeSelectedPersonalMenu : MonoBehaviour
    {
        public Character myCharacter;
        public Menu targetMenu;

        private void Awake()
        {
        }
    }
}
