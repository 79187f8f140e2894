/*
 * Button that, when pressed, runs the normal button behavior and then moves EventSystem focus to
 * its child TMP_InputField for typing.
 */
using UnityEngine;
using Rewired;
using Homebrew;
using TMPro;
using UnityEngine.EventSystems;

namespace WELVEREN
{
    public class WELVERENInputField : WELVERENButton
    {
        [SerializeField]
        private string title;

        [SerializeField]
        private string description;

        [SerializeField] private TMP_InputField inputField;




        void Awake()
        {
         
        }
       

        protected override void Reset()
        {
            base.Reset();
            inputField = GetComponentInChildren<TMP_InputField>();
        }

        /// <summary>
        /// The base runs first, so the click event and sound come before focus moves; even when the
        /// base returns early for keyboard typing, focus still moves here.
        /// </summary>
        public override void Pressed(PartyMember presser)
        {
            base.Pressed(presser);
            EventSystem.current.SetSelectedGameObject(inputField.gameObject);
            inputField.Select();
        }
    }
}
