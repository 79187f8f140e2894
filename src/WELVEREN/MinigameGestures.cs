/*
 * Defines on-screen gesture prompts for minigames. NewGesture holds one prompt per input kind,
 * shows only the one for the character's current control type, and runs its animation as a
 * coroutine on the character; Init must give it the character before Play or Stop. SlideGesture
 * adds a looping slide animation and reports success when the look axis is fully pushed in its
 * direction. Play and Stop do nothing for bots.
 */
using System.Collections;
using System.Collections.Generic;
using Homebrew;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

namespace WELVEREN
{
    [System.Serializable]
    public class NewGesture
    {
        [Foldout("ControllerTypes")]public RectTransform keyboard;
        [Foldout("ControllerTypes")]public RectTransform joystick;
        [Foldout("ControllerTypes")]public RectTransform touch;
        protected Character myCharacter;
        private Coroutine animation;
        private bool isPlaying;
        
        public void Init(Character character)
        {
            this.myCharacter = character;
        }

        public virtual void Play()
        {
            if (myCharacter.IsBot()) return;
            SetActive(true);
            isPlaying = true;
            // The null check stops repeated Play calls from starting a second animation; Stop
            // clears it so the next Play starts a new one.
            if (animation == null)
            {
                // NewGesture is a plain serializable class, not a MonoBehaviour, so the coroutine
                // is started on the character.
                animation = myCharacter.StartCoroutine(GestureAnimation());
            }
        }

        protected virtual IEnumerator GestureAnimation()
        {
            yield return null;
        }

        public virtual void Stop()
        {
            if (myCharacter.IsBot()) return;

            SetActive(false);
            isPlaying = false;
            if (animation != null)
            {
                myCharacter.StopCoroutine(animation);
                animation = null;
            }
        }
        
        public bool IsPlaying()
        {
            return isPlaying;
        }


        public virtual bool Success()
        {
            return false;
        }

        protected virtual void SetActive(bool state)
        {
            Controls.Type currentType = myCharacter.controls.GetControlType();
            // Control type is read only when Play or Stop calls this, so a change of input shows
            // up on the next call.
            keyboard.gameObject.SetActive(currentType == Controls.Type.Keyboard && state);
            joystick.gameObject.SetActive(currentType == Controls.Type.Joystick && state);
            touch.gameObject.SetActive(currentType == Controls.Type.MOBILE && state);
        }
    }

    [System.Serializable]
    public class SlideGesture : NewGesture
    {
        public enum Direction { up, down, left, right}
        public RectTransform targetAnimPos;
        public GameObject joystickArrow;
        public Image mouse, finger;

        public Direction dir;

        private Vector2 startPos = Vector2.zero;
        Color alphaSetter;

        public override void Play()
        {
            // startPos is taken from the keyboard prompt on the first Play; zero also means "not
            // yet taken", so a prompt placed at (0,0) is read again each Play.
            if (startPos == Vector2.zero)
            {
                startPos = keyboard.anchoredPosition;
                Debug.Log(startPos);
            }

            base.Play();
        }

        public override bool Success()
        {
            // Returns false unless playing; the axis must reach full deflection, e.g.,
            // lookVertical 0.99 does not count as up, and left is the fallback for any other
            // direction.
            if (!IsPlaying()) return false;

            if (dir == Direction.up)
            {
                return myCharacter.controls.lookVertical >= 1f;
            }
            else if (dir == Direction.down)
            {
                return myCharacter.controls.lookVertical <= -1f ;
            }
            else if (dir == Direction.right)
            {
                return myCharacter.controls.lookHorizontal >= 1f;
            }
            else
            {
                return myCharacter.controls.lookHorizontal <= -1f;
            }
        }

        protected override IEnumerator GestureAnimation()
        {
            float timer = 0;
            while (true)
            {
                timer += Time.deltaTime;
                alphaSetter = mouse.color;
                // Each second, the mouse and finger icons fade from opaque to clear while the
                // keyboard and touch prompts slide from startPos to targetAnimPos. The timer then
                // restarts and the joystick arrow toggles, so it blinks with a two-second period.
                // The finger takes the mouse's whole colour, not only its alpha.
                alphaSetter.a = Mathf.Lerp(1f, 0f, timer);
                mouse.color = finger.color = alphaSetter;

                keyboard.anchoredPosition = touch.anchoredPosition = Vector2.Lerp(startPos, targetAnimPos.anchoredPosition, timer);
                yield return null;
                if(timer > 1f)
                {
                    timer = 0f;
                    joystickArrow.SetActive(!joystickArrow.activeSelf);
                }
            }
        }
    }
}
