/*
 * Radial note picker for a wind instrument, shown only while its item is being used. Setup, run
 * from the component's context menu, builds one NoteButton and one divider per configured note
 * under a circular layout. Each frame, joystick look input beyond a dead zone selects the button
 * nearest the stick direction on the circle, and clicking a button asks the instrument to play its
 * note. Selection lives in one field that buttons also set through the Selected property, which
 * deselects the previous button first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class MusicNoteUI : ItemUI
    {
        [SerializeField]
        [Homebrew.FoldoutAttribute("Setup", false)]
        private List<string> musicNotes;
        [Homebrew.FoldoutAttribute("Setup", false)] [SerializeField]
        private NoteButton noteButtonPrefab;
        [SerializeField]
        [Homebrew.FoldoutAttribute("Setup", false)]
        private NoteElementDivider divider;
        [SerializeField] [Homebrew.FoldoutAttribute("Setup", false)]
        private CircularLayout layout;
        /// <summary>
        /// Tint applied every frame to the selected button; Deselect on the button restores its
        /// original color.
        /// </summary>
        [SerializeField] private Color playingColor;

        [SerializeField] private List<NoteButton> noteButtons = new List<NoteButton>();
        /// <summary>
        /// Compared with the raw stick length, so it is on a 0 to 1 scale.
        /// </summary>
        [SerializeField] private float deadZone = 0.9f;
        private WindInstrument instrument;
        private NoteButton prevSelected;
        
        public WindInstrument Instrument => instrument;
        /// <summary>
        /// Setting this deselects the old button before storing the new one; NoteButton.Select sets
        /// it.
        /// </summary>
        public NoteButton Selected { 
            get { return prevSelected; }
            set { if(prevSelected != null)
                    prevSelected.Deselect();
                  prevSelected = value;
            }
        }
        private void Awake()
        {
            // Hidden at start; Update shows it again while the item is being used.
            main.gameObject.SetActive(false);
        }

        public void SetWindInstrument(WindInstrument instrument)
        {
            this.instrument = instrument;
        }

        [ContextMenu("Setup")]
        private void Setup()
        {
            // Children are gathered first and destroyed afterwards, so the destroying does not
            // shift the indices of the loop; inactive children and any whose name contains Prefab
            // are kept.
            List<GameObject> gameObjects = new List<GameObject>();
            for(int i = 0; i < layout.transform.childCount; i++)
            {
                if (layout.transform.GetChild(i).gameObject.activeSelf && !layout.transform.GetChild(i).gameObject.name.Contains("Prefab"))
                    gameObjects.Add(layout.transform.GetChild(i).gameObject);
            }
            for(int i = 0; i < gameObjects.Count; i++)
            {
                DestroyImmediate(gameObjects[i]);
            }
            noteButtons.Clear();

            for(int i = 0; i < musicNotes.Count; i++)
            {
                NoteButton noteButton = Instantiate(noteButtonPrefab, layout.transform);
                NoteElementDivider noteDivider = Instantiate(divider, layout.transform);
                noteButton.gameObject.name = musicNotes[i] + " Button";
                noteButton.gameObject.SetActive(true);
                noteDivider.gameObject.SetActive(true);
                noteDivider.gameObject.name = "divider_" + i;
                noteButton.AddDivider(noteDivider);
                noteButton.SetNote(musicNotes[i]);
                noteButtons.Add(noteButton);
            }
            // Lets the layout position the newly created children.
            layout.Setup();
        }

        protected override void Update()
        {
            base.Update();
            // Visibility follows the item state every frame.
            main.gameObject.SetActive(item.CurrentItemState == Item.ItemState.BeingUsed);
            if (prevSelected != null)
                prevSelected.image.color = playingColor;

            // Only joystick players steer the selection here; other control types leave selection
            // to the buttons themselves.
            if (item.myCharacter && main.gameObject.activeSelf && item.myCharacter.controls.GetControlType() == Controls.Type.Joystick)
            {
                Debug.Log("Up in here tho");
                Vector2 unitCirclePoint = item.myCharacter.controls.LookDirection; //joystick input
                // The raw stick length is compared with deadZone, so small nudges or drift
                // select nothing; the direction is normalized only when choosing a button.
                if (unitCirclePoint.magnitude > deadZone)
                {
                    NoteButton closestButton = GetClosestButton(unitCirclePoint.normalized);
                    if (closestButton != null && closestButton != prevSelected)
                    {
                        prevSelected?.Deselect();
                        closestButton.Select();
                        prevSelected = closestButton;
                    }
                }
                else
                {
                    // Releasing the stick clears the selection.
                    prevSelected?.Deselect();
                    prevSelected = null;
                }
            }
        }

        /// <summary>
        /// The direction is scaled by the layout radius and compared with each button's anchored
        /// position; for example, radius 100 and a stick pointing right give (100, 0), and the
        /// nearest button wins, with the earlier one kept on ties.
        /// </summary>
        private NoteButton GetClosestButton(Vector2 unitCirclePoint)
        {
            // No buttons yields null, which Update skips.
            if (noteButtons.Count == 0) return null;
            unitCirclePoint = unitCirclePoint * layout.Radius;
            NoteButton closestButton = noteButtons[0];
            float distance = Vector2.Distance(closestButton.Rect.anchoredPosition, unitCirclePoint);
            for (int i = 1; i < noteButtons.Count; i++)
            {
                float newDistance = Vector2.Distance(noteButtons[i].Rect.anchoredPosition, unitCirclePoint);
                if (newDistance < distance)
                {
                    closestButton = noteButtons[i];
                    distance = newDistance;
                }
            }
            return closestButton;
        }

        /// <summary>
        /// Called from NoteButton.Click, and needs SetWindInstrument to have run first.
        /// </summary>
        public void NoteClicked(NoteButton button)
        {
            instrument.PlayNote(button);
        }
    }
}
