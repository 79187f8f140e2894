/*
 * Shows a health display that follows a character on screen for a fixed time. Activate binds the
 * character and owning HUD, restarts the timer and shows the object. Each LateUpdate then moves it
 * over the character's screen position and hides it once display_length seconds pass. Awake hides
 * it at start, so it appears only through Activate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

namespace WELVEREN
{
    public class CharacterHealthUI : MonoBehaviour
    {
        /// <summary>
        /// Seconds the display stays visible after each Activate call, which restarts the count.
        /// </summary>
        [SerializeField] private float display_length = 4f;

        protected CharacterUI hud;
        protected Character character;

        private RectTransform rect;
        protected Vector2 positionHelper;

        private float timer;

        [SerializeField] private BabyLiquidUIStat health;

        public CharacterUI HUD { get { return hud; } }

        public Character Character { get { return character; } }

        protected void Awake()
        {
            rect = GetComponent<RectTransform>();
            gameObject.SetActive(false);
            positionHelper = new Vector2();
        }

        public void Activate(Character c, CharacterUI hud)
        {
            this.hud = hud;
            health.SetCharacter(c);
            character = c;
            timer = 0f;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the position uses the character's position for
        /// this frame.
        /// </summary>
        protected virtual void LateUpdate()
        {
            //---Position above the characters's head
            UpdatePosition();

            //---Deactivate when timer is up
            timer += Time.deltaTime;
            // Hiding the object stops LateUpdate, so the timer stays where it is until Activate
            // sets it back to zero.
            if (timer >= display_length)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The viewport point runs 0..1 per axis and is scaled by the canvas size; e.g., (0.5,
        /// 0.75) on an 800x600 canvas gives (400, 450). The camera comes from the HUD's character,
        /// while the tracked position comes from this component's character.
        /// </summary>
        protected virtual void UpdatePosition()
        {
            //---Convert our camera viewport position to anchored position (based on resolution)
            Vector3 viewportPosition = HUD.Character.cameras.WorldToViewportPoint(character.transform.position);

            //---Get the UI viewport position (0,0 -> 1,1)
            positionHelper.Set(viewportPosition.x * hud.CanvasRect.rect.width, viewportPosition.y * hud.CanvasRect.rect.height);

            //---Set the rect positon to the converter position
            rect.anchoredPosition = positionHelper;
        }
    }
}
