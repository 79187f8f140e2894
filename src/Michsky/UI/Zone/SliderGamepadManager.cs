/*
 * Nudges a Slider from a named input axis, but only at full deflection of exactly 1 or -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.Zone
{
    public class SliderGamepadManager : MonoBehaviour
    {
        [Header("SLIDER")]
        public Slider sliderObject;
        public float changeValue = 0.5f;

        [Header("INPUT")]
        public string horizontalAxis = "Xbox Right Stick Horizontal";

        void Update()
        {
            float axis = Input.GetAxis(horizontalAxis);

            // The step is not scaled by frame time, so at full deflection the slider moves 0.5
            // every frame.
            if (axis == 1) { sliderObject.value += changeValue; }
            else if (axis == -1) { sliderObject.value -= changeValue; }
        }
    }
}
