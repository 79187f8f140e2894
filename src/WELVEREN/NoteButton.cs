/*
 * One note entry in the radial picker: it shows a note name, highlights its dividers when selected
 * and forwards clicks to its MusicNoteUI. While the instrument is still playing the note it last
 * played through this button, a jiggle animation runs; otherwise the jiggle is off and the
 * rotation is reset.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class NoteButton : WELVERENButton
    {
        [SerializeField] private TextMeshProUGUI noteText;
        [SerializeField] private List<NoteElementDivider> dividers;
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        public Image image;
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
        [SerializeField] private MusicNoteUI noteUI;
        [SerializeField] private FIMSpace.Jiggling.FJiggling_Active activeJiggle;


        private RectTransform rect;
        private Color original;

        public string Note => noteText.text;
        public RectTransform Rect => rect;

        protected void Awake()
        {
            rect = GetComponent<RectTransform>();
            // The starting color is stored so Deselect can undo the playing tint that MusicNoteUI
            // applies.
            original = image.color;
        }

        protected void Update()
        {
            if (noteUI.Instrument != null)
            {
                // Jiggles only the button whose note the instrument last played, and only while it
                // is still playing.
                activeJiggle.enabled = noteUI.Instrument.LastPlayed == this && noteUI.Instrument.Playing;
                if (!activeJiggle.enabled)
                {
                    // Reset so the stopped jiggle leaves no leftover tilt.
                    transform.localRotation = Quaternion.identity;
                }
            }
        }

        protected void OnDisable()
        {
            activeJiggle.enabled = false;
        }

        public void SetNote(string noteName)
        {
            noteText.text = noteName;
        }

        public override void Select(PartyMember selector = null)
        {
            base.Select(selector);
            for (int i = 0; i < dividers.Count; i++)
            {
                dividers[i].SetSelected(true);
            }
            // Registering through Selected deselects whichever button was selected before.
            noteUI.Selected = this;
        }

        public override void Deselect(PartyMember deselector = null)
        {
            base.Deselect(deselector);
            for (int i = 0; i < dividers.Count; i++)
            {
                dividers[i].SetSelected(false);
            }
            image.color = original;
        }

        public void AddDivider(NoteElementDivider divider)
        {
            // Created on first use when no list was serialized.
            if (dividers == null) dividers = new List<NoteElementDivider>();
            dividers.Add(divider);
        }

		protected override void Click(PartyMember clicked)
		{
			base.Click(clicked);
            noteUI.NoteClicked(this);
        }
	}
}
