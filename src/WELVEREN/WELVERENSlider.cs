/*
 * Button that, when pressed, enters a slide mode in which the presser's horizontal input steps the
 * wrapped Slider. While sliding, Update locks the presser's cursor, or the shared cursor, through
 * denyInput and pins it to the slider handle. An A up or A down input, or disabling the component,
 * ends the mode and unlocks the cursor.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using Homebrew;
using TMPro;

namespace WELVEREN
{
    public class WELVERENSlider : WELVERENButton
    {
        [SerializeField]
        private Slider p_slider;

        [SerializeField]
        private TextMeshProUGUI title;

        public Slider Slider { get { return p_slider; } }

        [SerializeField]
        public float ControllerIncrementRate = 1;

        [SerializeField, Foldout("Debug")]
        private PartyMember sliding;

        [SerializeField, Foldout("Debug")]
        private bool isSliding;

        /// <summary>
        /// Minimum seconds between steps while the stick is held.
        /// </summary>
        private float slide_cooldown = .15f;
        private float timer = 0;


        WELVERENCursor toLock;

        private void OnDisable()
        {
            CancelSlide();
        }

        /// <summary>
        /// Set by Slide so that Update skips one pass, so the A input that started sliding is not
        /// also read as the one that ends it.
        /// </summary>
        bool yield = false;

        private void Update()
        {
            if (isSliding && !yield)
            {


                toLock.denyInput = true;
                if (sliding.MenuControls.A_up ||sliding.MenuControls.A_down)
                {
                    CancelSlide();
                    return;

                }

                float axis = sliding.MenuControls.MoveHorizontal;


                toLock.transform.position = Slider.handleRect.position;
                timer += Time.deltaTime;
                // Steps go by the axis sign only: with ControllerIncrementRate 1, a held axis of
                // 0.3 or 1.0 both change the value by 1 every 0.15 s, about six or seven steps a
                // second, and Slider clamps the value to its range.
                if (timer >= slide_cooldown)
                {

                    if (axis != 0)
                    {
                        Slider.value += Mathf.Sign(axis) * ControllerIncrementRate;
                    }
                    timer = 0;

                }
            }
            // Cleared every frame, whether or not a slide is active.
            yield = false;
        }

        /// <summary>
        /// The null check lets this run from OnDisable when no slide is active.
        /// </summary>
        void CancelSlide()
        {
            if (toLock) toLock.denyInput = false;
            toLock = null;
            isSliding = false;
        }
       

        protected override void Reset()
        {
            base.Reset();
            p_slider = GetComponentInChildren<Slider>();
        }

        public void SetTitle(string text)
        {
            title.text = text;
        }

        public override void Pressed(PartyMember presser)
        {
            base.Pressed(presser);
            Slide(presser);
        }

        /// <summary>
        /// A second press while sliding is ignored. Locks the presser's own cursor, looked up by
        /// GameId, when it exists and is active, and otherwise falls back to the shared cursor.
        /// </summary>
        void Slide(PartyMember slider)
        {
            if (isSliding) return;
           yield = true;
            isSliding = true;
            sliding = slider;
            if (WELVERENCursor.Cursors[slider.GameId] && WELVERENCursor.Cursors[slider.GameId].IsActive)
            {
                toLock = WELVERENCursor.Cursors[slider.GameId];
            }
            else
            {
                toLock = WELVERENCursor.SharedCursor;
            }
          
           
        }


        
    }
}
