/*
 * A held instrument played through a note-selection UI. In the BeingUsed state, the action button
 * plays the selected note by setting a sound switch and posting the play event. Releasing action,
 * hiding the UI or losing the holder posts the stop event. Each note played scores party points,
 * limited by scoreCooldown. The playing flag and the current note travel over the Photon stream so
 * other clients start and stop the same sound. The throw button runs the base action and the drop
 * button runs the base throw.
 */
using Homebrew;
using UnityEngine;
using WELVEREN;
using Photon.Pun;

namespace WELVEREN
{
    public class WindInstrument : Drinkable
    {
        public bool Playing => playing;

        public NoteButton LastPlayed { get; private set; }

        [SerializeField]
        [Foldout("WindInstrument Properties", true)]
        private string instrumentSwitchName = "Trumpet";

        [SerializeField]
        [Foldout("WindInstrument Properties", true)]
        private string instrumentPlayEvent = "Trumpet_Play";

        [SerializeField]
        [Foldout("WindInstrument Properties", true)]
        private string instrumentStopEvent = "Trumpet_Stop";

        [SerializeField]
        private ControlVisual held_Controls = new ControlVisual(new string[] { "Notes", "Throw" }, new GameControlSprite.Control[] { GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });

        [SerializeField]
        private ControlVisual beingUsed_Controls = new ControlVisual(new string[] { "Play Note" }, new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction });
        [SerializeField]
        [Foldout("WindInstrument Properties", true)]
        private Transform leftHandPlayingTarget;

        /// <summary>
        /// ScorePlaying scores at most once per 0.4615 s.
        /// </summary>
        private float scoreCooldown = 0.4615f;

        /// <summary>
        /// This is the prefix of the score label, followed by the instrument's name.
        /// </summary>
        [SerializeField]
        private string onSwitch = "Playing ";
        [SerializeField]
        private int playPoints = 10;

        private float canScoreNextTime = 0f;

        Animator animator;

        [SerializeField]
        [Foldout("Debug", false)]
        private bool playing = false;
        private string lastSound = null;
        protected override void Start()
        {
            base.Start();

            animator = GetComponentInChildren<Animator>();
        }

        public void ScorePlaying()
        {
            if (Time.time < canScoreNextTime)
                return;

            GameMode.ScorePointPartyPoints(myCharacter, playPoints, onSwitch + GetWELVERENName());
            canScoreNextTime = Time.time + scoreCooldown;
        }

        protected override void ItemUpdate()
        {
            base.ItemUpdate();

            // Control hints are reapplied every frame to match whether notes are being played.
            if (GetItemState() == ItemState.BeingUsed)
            {
                SetItemControlMessages(beingUsed_Controls.GetMessages());
                SetItemControls(beingUsed_Controls.GetSprites());
                return;
            }

            SetItemControlMessages(held_Controls.GetMessages());
            SetItemControls(held_Controls.GetSprites());
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(held_Controls.GetMessages());
            SetItemControls(held_Controls.GetSprites());
        }

        protected override void EnterHeldState()
        {
            base.EnterHeldState();
            StopSound();
        }

        protected override void EnterBeingUsedState()
        {
            // This does not call the base. It frees the cursor, stops mouse look and moves the
            // left hand to its playing target, and ExitBeingUsedState undoes all three.
            myCharacter.ShowCursor = true;
            myCharacter.mLook.AllowInput = false;
            leftHandTarget = leftHandPlayingTarget;
        }

        public override void ActionDown()
        {
            if (CurrentItemState == ItemState.BeingUsed)
            {
                // Pressing action again on the note that is already playing does nothing. These
                // casts require activeItemUI to be a MusicNoteUI.
                if (playing && LastPlayed == ((MusicNoteUI)activeItemUI).Selected)
                    return;

                PlayNote(((MusicNoteUI)activeItemUI).Selected);
            }
        }

        public override void PickUp(int characterId)
        {
            base.PickUp(characterId);

            if (activeItemUI)
            {
                ((MusicNoteUI)activeItemUI).SetWindInstrument(this);
            }
        }

        public override void ThrowButtonDown()
        {
            if (CurrentItemState != ItemState.BeingUsed)
            {
                // This calls the base ActionDown, bypassing this class's note-playing override,
                // and only outside note mode. The drop button below likewise runs the base throw,
                // which matches held_Controls labelling Throw as Notes and Drop as Throw.
                base.ActionDown();
            }
        }

        public override void DropButtonDown()
        {
            base.ThrowButtonDown();
        }

        protected override bool ExitBeingUsedStateCondition()
        {
            // Note mode lasts while the throw button is held.
            return !myCharacter.controls.throwButtonHeld;
        }

        protected override void UpdateBeingUsedState()
        {
#pragma warning disable CS0618
            rightHandTarget = GetCharacter().iKController.commonHandTargets.drinkTarget;
#pragma warning restore CS0618

            if (!activeItemUI.IsActive)
            {
                StopSound();
            }

            if (myCharacter.controls.actionUp)
            {
                StopSound();
            }

            // With a keyboard, the cursor is unlocked and shown every frame while playing.
            if (myCharacter.controls.GetControlType() == Controls.Type.Keyboard)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        protected override void ExitBeingUsedState()
        {
            leftHandTarget = null;
            myCharacter.mLook.AllowInput = true;
            myCharacter.ShowCursor = false;
        }

        public void PlayNote(NoteButton button)
        {
            // A null selection plays nothing but still attempts to score.
            if (button == null)
            {
                ScorePlaying();
                return;
            }

            if (playing)
            {
                StopSound();
            }

            LastPlayed = button;

            PlayTrumpetSound(button.Note);
        }

        private void PlayTrumpetSound(string toPlay)
        {
            Debug.Log("Playing");
            // A repeat of the last note is ignored. StopSound clears lastSound, so the same note
            // can start again after a stop.
            if (lastSound == toPlay)
                return;

            lastSound = toPlay;

            // An empty note is recorded as the last sound but plays nothing.
            if (toPlay == string.Empty)
                return;

            Debug.Log("Playing: " + toPlay);

            ScorePlaying();

            playing = true;
            // The switch is set before the play event is posted, so the event picks up the chosen
            // note.
            SoundManager.SetSwitch(instrumentSwitchName, toPlay, gameObject);
            PlaySound(instrumentPlayEvent);

            animator.SetTrigger("PlayNote");
        }

        protected override void SetCharacter(Character myCharacter)
        {
            base.SetCharacter(myCharacter);
            if (myCharacter == null)
            {
                StopSound();
            }
        }

        public void StopSound()
        {
            if (!playing)
                return;

            lastSound = "";
            playing = false;

            PlaySound(instrumentStopEvent);
        }

        protected override void WriteStream(PhotonStream stream)
        {
            base.WriteStream(stream);
            stream.SendNext(playing);

            // The note is sent only when playing is true, and ReadStream reads it under the same
            // condition, so the two must stay in step.
            if (playing)
            {
                stream.SendNext(LastPlayed.Note);
            }
        }

        protected override void ReadStream(PhotonStream stream)
        {
            base.ReadStream(stream);

            object data = stream.ReceiveNext();
            Debug.Log(data.ToString());
            if ((bool)data)
            {
                string toPlay = (string)stream.ReceiveNext();

                // A different note stops the current one first. The same note falls through to
                // PlayTrumpetSound, which ignores it.
                if (toPlay != lastSound)
                {
                    StopSound();
                }

                PlayTrumpetSound(toPlay);
            }
            else
            {
                StopSound();
            }
        }
    }
}
