/*
 * Breaks a window when a fast non-trigger rigidbody enters its trigger, then awards points to the
 * baby involved.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class WindowCollider : MonoBehaviour
    {
        [SerializeField] private bool broken;
        public bool Broken { get { return broken; } }
        public string windowBreakSound;
        public GameObject brokenWindow;
        public GameObject disableOnBreak;
        /// <summary>
        /// Minimum speed, in units per second, that an entering rigidbody needs to break the
        /// window.
        /// </summary>
        [SerializeField] private float velocityMagnitudeNeeded = 2;

        [SerializeField] private Room[] connectedRooms;

        [SerializeField][Foldout("Point Party")]
        private int points = 25;
        [SerializeField]
        private string message = "Broke a window";

        private bool disabled;

        private void OnTriggerEnter(Collider collider)
        {
            // If any connected room is Disabled, the window ignores all contacts.
            for(int i = 0; i < connectedRooms.Length;i++)
            {
                if(connectedRooms[i]._RoomState == Room.RoomState.Disabled)
                {
                    return;
                }
            }

            if (disabled)
                return;

            if (broken)
                return;

            if (collider.isTrigger)
                return;

            Rigidbody r = collider.attachedRigidbody;
            if(r)
            {
                // Rigidbodies tagged as Character never break the window.
                if (r.tag == Tags.Character)
                    return;

                // With the default of 2, a body entering at 1.5 returns here, while one at 3
                // breaks the window.
                if (r.velocity.magnitude < velocityMagnitudeNeeded) return;
                BreakWindow();
            }

            // Scoring is reached only after BreakWindow. Without a rigidbody it is skipped, and a
            // slow body has already returned above.
            if (r && r.TryGetComponent(out Item item))
            {
                Character c;
                // A thrown item is credited to its lastCharacter, while a character hitting the
                // window is credited to itself. Points go only when that character is a Baby.
                if (item is Character)
                    c = item as Character;
                else
                    c = item.lastCharacter;

                if (c && c.characterType == CharacterType.Baby)
                {
                    GameMode.ScorePointPartyPoints(c, points, message);
                }
            }

        }

        [ContextMenu("Break")]
        void BreakWindow()
        {
            // Broken is set first, so later trigger entries return early and the window cannot
            // break twice.
            broken = true;
            if (brokenWindow) brokenWindow.SetActive(true);
            if (disableOnBreak) disableOnBreak.SetActive(false);
            SoundManager.PlaySound(windowBreakSound, gameObject);
        }
    }
}
