/*
 * Toggle built on WELVERENButton. A click or press runs the base handler and then Toggle, which
 * flips isOn, plays a transition animation and an on or off sound, refreshes the label and raises
 * onToggleChanged. Start snaps the animator to the steady state matching isOn without a
 * transition. SetToggleSilent sets the state, the steady animation and the label, with no sound
 * and no event.
 */
using Homebrew;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

namespace WELVEREN
{
    /// <summary>
    /// Toggle built on WELVERENButton; isOn is the current state and the animator must have states named
    /// by the four strings below.
    /// </summary>
    public class WELVERENToggle : WELVERENButton
    {
        /// <summary>
        /// The transition states play on user toggles; On and Off are the steady states used by
        /// Start and SetToggleSilent.
        /// </summary>
        private string onTransition = "Toggle On";
        private string offTransition = "Toggle Off";
        private string on = "On";
        private string off = "Off";

        [SerializeField]
        private bool isOn;

        [SerializeField]
        [Foldout("Setup", false)]
        private Animator toggle_anim;

        public bool IsOn
        {
            get
            {
                return isOn;
            }
        }

        [Header("EVENT")]
        public UnityEvent<bool> onToggleChanged;

        [SerializeField]
        private TextMeshProUGUI onOffText;

        /// <summary>
        /// Only the animator is set here; the label keeps its authored text until Toggle or
        /// SetToggleSilent runs.
        /// </summary>
        private void Start()
        {
            if (isOn)
            {
                toggle_anim.Play(on);
            }
            else
            {
                toggle_anim.Play(off);
            }
        }

        /// <summary>
        /// Sound names passed to SoundManager when the toggle turns on or off.
        /// </summary>
        [SerializeField]
        private string toggleOn_s = "Settings_On";

        [SerializeField]
        private string toggleOff_s = "Settings_Off";

        /// <summary>
        /// Left empty; audible feedback for this control comes from the on and off sounds played in
        /// Toggle.
        /// </summary>
        protected override void PlaySound()
        {
        }

        protected override void Click(PartyMember clicked)
        {
            // Toggles after the base click handling has run.
            base.Click(clicked);
            Toggle();
        }

        public override void Pressed(PartyMember presser)
        {
            // Toggles after the base press handling has run.
            base.Pressed(presser);
            Toggle();
        }

        private void UpdateText()
        {
            onOffText.text = isOn ? "On" : "Off";
        }

        /// <summary>
        /// Sets the state without a transition animation, sound or onToggleChanged.
        /// </summary>
        public void SetToggleSilent(bool isOn)
        {
            this.isOn = isOn;
            toggle_anim.Play(isOn ? on : off);
            UpdateText();
        }

        public void Toggle()
        {
            if (isOn)
            {
                toggle_anim.Play(offTransition);
                isOn = false;

                SoundManager.PlaySound(toggleOff_s);
            }
            else
            {
                toggle_anim.Play(onTransition);
                isOn = true;

                SoundManager.PlaySound(toggleOn_s);
            }

            UpdateText();

            // Raised after isOn and the label are updated, so listeners see the new state through
            // IsOn as well as through the argument.
            onToggleChanged?.Invoke(isOn);
        }
    }
}
