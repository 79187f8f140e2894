/*
 * Holds references for a crowd-control widget; SetUp stores the character, passes it to the
 * control sprite and enables this behaviour.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

namespace WELVEREN
{
    public class CrowdControlUI : MonoBehaviour
    {
        private Character character;

        public GameObject holder;
        public GameControlSprite control;
        public Text text;
        public Image fill;

        public void SetUp(Character character)
        {
            this.character = character;
            control.SetCharacter(character);
            this.enabled = true;
        }

        void Update()
        {
        }
    }
}
