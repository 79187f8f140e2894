/*
 * Fills one prompt row: the control the sprite shows, the label text, and the character whose
 * bindings the sprite uses.
 */
using UnityEngine;
using TMPro;

namespace WELVEREN {
    public class OnScreenControl : MonoBehaviour {
        public TextMeshProUGUI info;
        public GameControlSprite sprite;

        public void Setup(GameControlSprite.Control control, string message, Character myCharacter) {
            sprite.control = control;
            info.text = message;
            sprite.SetCharacter(myCharacter);
        }
    }
}
