/*
 * Menu button that party members drive either by pointer or by calls from controller code. Pressed
 * fires the wrapped UI Button's onClick and a PartyMemberEvent, while Click fires only the event,
 * and both then play a click sound. Select and Deselect move the EventSystem selection, fire
 * matching events, and Select plays a hover sound. Pointer events are always credited to party
 * member 0. Helper methods set text, icon sprites and colors across arrays filled in the inspector
 * or by FindTexts.
 */
using System;
using System.Collections.Generic;
using Homebrew;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WELVEREN
{
    public class WELVERENButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private string p_tooltipTitle;
        [SerializeField]
        private string p_tooltipDescription;

        /// <summary>
        /// An empty string means no sound; by default clicks play "Click" and hovering plays
        /// nothing.
        /// </summary>
        [SerializeField] string clickSound_s = "Click";
        [SerializeField] string hoverSound_s = "";

        [SerializeField]
        [Foldout("Optional")]
        private Image[] icon;

        [Foldout("Optional")]
        [SerializeField]
        private TextMeshProUGUI[] texts;

        [SerializeField]
        [Foldout("Optional")]
        private Image[] toRecolor;

        [SerializeField] UnityEngine.UI.Button button;


        /// <summary>
        /// A concrete subclass of UnityEvent&lt;PartyMember&gt;, because Unity's serializer handles
        /// non-generic UnityEvent subclasses rather than the generic type itself.
        /// </summary>
        [System.Serializable]
        public class PartyMemberEvent : UnityEvent<PartyMember>
        {
        }
        [SerializeField]
        public PartyMemberEvent onPartyMemberClicked;

        
        public PartyMemberEvent onSelected;
        public PartyMemberEvent onDeselected;

        public string TooltipTitle { get { return p_tooltipTitle; } set { p_tooltipTitle = value; } }
        public string TooltipDescription { get { return p_tooltipDescription; } set { p_tooltipDescription = value; } }
     
        public Button Button { get { return button; } }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling the
        /// references automatically.
        /// </summary>
        protected virtual void Reset()
        {
            button = GetComponent<UnityEngine.UI.Button>();
            FindTexts();
        
        }

        /// <summary>
        /// Keeps only child texts whose GameObject is named exactly "Text"; decrementing i after
        /// RemoveAt re-checks the item that shifted into the removed slot. For example, names
        /// [Text, Label, Text] become [Text, Text], because after Label is removed index 1 is
        /// checked again.
        /// </summary>
        [ContextMenu("Find Texts")]
        void FindTexts()
        {
            List<TextMeshProUGUI> potentialTexts = new List<TextMeshProUGUI>();
            GetComponentsInChildren<TextMeshProUGUI>(potentialTexts);

            for(int i = 0; i < potentialTexts.Count; i++)
            {
                if(potentialTexts[i].gameObject.name != "Text")
                {
                    potentialTexts.RemoveAt(i);
                    i--;
                }
            }

            texts = new TextMeshProUGUI[potentialTexts.Count];
            for(int i = 0; i < potentialTexts.Count; i++)
            {
                texts[i] = potentialTexts[i];
            }
        }

        /// <summary>
        /// Does nothing with no texts, and skips null entries.
        /// </summary>
        public void SetText(string message)
        {
            if(texts == null || texts.Length == 0)
            {
                return;
            }
            for(int i = 0; i < texts.Length; i++)
            {
                if(texts[i] == null)
                {
                    continue;
                }
                texts[i].text = message;
            }
        }

        /// <summary>
        /// A null sprite hides every icon image, and a non-null one shows them all.
        /// </summary>
        public void SetIcon(Sprite icon)
        {
            for(int i = 0; i < this.icon.Length; i++)
            {
                this.icon[i].sprite = icon;
                this.icon[i].enabled = icon != null;
            }

        }

        public void SetColor(Color color)
        {
            for(int i = 0; i < toRecolor.Length; i++)
            {
                toRecolor[i].color = color;
            }
        }

        /// <summary>
        /// Fetches the Button on this GameObject at runtime, replacing the serialized reference
        /// (null if there is none).
        /// </summary>
        private void Awake()
        {
            button = GetComponent<UnityEngine.UI.Button>();
           
        }

        /// <summary>
        /// Pointer-down path: a null member becomes party member 0, and unlike Pressed it does not
        /// invoke button.onClick.
        /// </summary>
        protected virtual void Click(PartyMember clicked)
        {
            if (clicked == null) clicked = PartyManager.instance.PartyMembers[0];
            onPartyMemberClicked?.Invoke(clicked);
            PlaySound();
        }

        /// <summary>
        /// Ignores the press when the presser's last active controller was a keyboard and an input
        /// field is selected, so keys typed into the field don't also press the button. A null
        /// presser skips this check and the event receives null, since only Click maps null to
        /// member 0.
        /// </summary>
        public virtual void Pressed(PartyMember presser = null)
        {
            if (presser && presser.RewiredPlayer.controllers.GetLastActiveController().type == ControllerType.Keyboard && EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<TMP_InputField>())
            {
                return;
            }

            if(button != null)
            {
                button.onClick?.Invoke();
            }
            onPartyMemberClicked?.Invoke(presser);
            PlaySound();
        }

        protected virtual void PlaySound()
        {
        
            if (!string.IsNullOrEmpty(clickSound_s))
                SoundManager.PlaySound(clickSound_s);
            
        }

        void PlayHoverSound()
        {

            if (!string.IsNullOrEmpty(hoverSound_s))
                SoundManager.PlaySound(hoverSound_s);

        }


        /// <summary>
        /// Selects the wrapped Button's GameObject, so button must be set.
        /// </summary>
        public virtual void Select(PartyMember selector)
        {
            EventSystem.current.SetSelectedGameObject(button.gameObject);
            onSelected?.Invoke(selector);
            PlayHoverSound();
        }

        public virtual void Deselect(PartyMember selector)
        {
            EventSystem.current.SetSelectedGameObject(null);
            onDeselected?.Invoke(selector);
        }

        /// <summary>
        /// Mouse input has no owning member, so pointer events act as party member 0.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Click(PartyManager.instance.PartyMembers[0]);

        }

        public void OnPointerEnter(PointerEventData evntData)
        {
            Select(PartyManager.instance.PartyMembers[0]);
        }

        public void OnPointerExit(PointerEventData evntData)
        {
            Deselect(PartyManager.instance.PartyMembers[0]);
        }
    }
}
