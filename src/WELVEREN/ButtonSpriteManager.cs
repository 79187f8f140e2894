/*
 * Keeps one shared instance holding a keyboard sprite list and a controller sprite list. It sets a
 * world UI's button sprite to the icon for whatever input is bound to "Interact", taking the
 * sprite from the list that matches the current control type and recording that type on the
 * ObjectWorldUI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELVEREN
{
    public class ButtonSpriteManager : MonoBehaviour
    {
        public static ButtonSpriteManager instance;

        public KeyboardSpriteList keyboardSpriteList;
        public ControllerSpriteList controllerSpriteList;

        /// <summary>
        /// The first instance to wake becomes the shared one. Any later one removes only this
        /// component and leaves its GameObject in place.
        /// </summary>
        public void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        private void UnloadUnusedTextures()
        {
        }

        public void LoadButtonTexture()
        {
        }

        public void SetInteractButtonSprite(Controls controls, ObjectWorldUI objectWorldUI)
        {
            var type = controls.GetControlType();

            // Unity's Object-to-bool conversion is false for an unassigned or destroyed renderer,
            // and then the sprite and lastControlType stay unchanged.
            bool hasRenderer = objectWorldUI.buttonRenderer;

            switch (type)
            {
                case Controls.Type.Keyboard:

                    if (hasRenderer)
                    {
                        objectWorldUI.buttonRenderer.sprite = keyboardSpriteList.GetSprite(controls.GetControlButtonName("Interact"));

                        objectWorldUI.lastControlType = Controls.Type.Keyboard;
                    }

                    break;

                case Controls.Type.Joystick:

                    if (hasRenderer)
                    {
                        objectWorldUI.buttonRenderer.sprite = controllerSpriteList.GetSprite(controls.GetControlButtonName("Interact"));

                        objectWorldUI.lastControlType = Controls.Type.Joystick;
                    }

                    break;
            }
        }
    }
}
