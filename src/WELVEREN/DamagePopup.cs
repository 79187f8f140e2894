/*
 * Shows a short-lived damage number on a UI canvas and reuses instances through one static list
 * shared by every popup. PlayPopup takes a pooled instance or instantiates the Resources prefab,
 * then Play parents and fills it and sets the state to Playing. Update returns it to the list once
 * the play clip's length has elapsed. Cancel switches it to Canceling, so LateUpdate fades the
 * text out before pooling it. OnDestroy drops destroyed instances from the list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class DamagePopup : MonoBehaviour
    {
        /// <summary>
        /// Loaded from Resources the first time an instance must be created, then kept for later
        /// ones.
        /// </summary>
        static DamagePopup prefab;
        private static string Resource_Path = "HUD/DamagePopup/DamagePopup";
        /// <summary>
        /// Inactive popups waiting for reuse; they are taken from the front and added at the back.
        /// </summary>
        static List<DamagePopup> pool = new List<DamagePopup>();
        public enum PopupState { Pooled, Playing, Canceling }
        private const string PLUS = "+";
        private const string PERCENT = "%";

        [SerializeField] RectTransform rect;
        [SerializeField] RectTransform messageRect;
        [SerializeField] AnimationClip play;
        [SerializeField] Animator anim;
        [SerializeField] TextMeshProUGUI message;

        [SerializeField, Homebrew.Foldout("Debug", false)]
        PopupState state;

        readonly string playBool = "Play";
        /// <summary>
        /// Fade progress per second; at 2 the cancel fade takes half a second.
        /// </summary>
        float cancelSpeed = 2.0f;
        Color cancelStartColor;
        Color cancelFinishColor;
        float cancelTimer;
        Vector2 cancelPosition;
        /// <summary>
        /// Seconds since Play, compared with the clip length in Update.
        /// </summary>
        float timer;

        public static DamagePopup PlayPopup(RectTransform canvasRect, Vector2 anchoredPosition, Color positiveColor, Color negativeColor, int damage)
        {
            DamagePopup ret = GetPooledPopup();
            ret.Play(canvasRect, anchoredPosition, positiveColor, negativeColor, damage);
            return ret;
        }

        static DamagePopup GetPooledPopup()
        {
            if (pool.Count > 0)
            {
                DamagePopup ret = pool[0];
                pool.RemoveAt(0);
                return ret;
            }
            else
            {
                if (prefab == null)
                {
                    prefab = Resources.Load<DamagePopup>(Resource_Path);
                }
                return Instantiate(prefab);
            }
        }

        void Play(RectTransform canvasRect, Vector2 anchoredPosition, Color positiveColor, Color negativeColor, int damage)
        {
            // The popup is parented without keeping its world position, then drawn last among its
            // siblings. Scale, position and rotation are reset because a pooled instance keeps
            // whatever it had from its last use.
            rect.SetParent(canvasRect, false);
            rect.SetAsLastSibling();
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            rect.localRotation = Quaternion.identity;

            // Set the position of the popup
            rect.anchoredPosition = anchoredPosition;
            // The animation and Cancel both move the message, so it is put back at the popup's
            // origin.
            messageRect.anchoredPosition = Vector2.zero;

            // Make sure the damage looks right
            message.text = damage.ToString();
            // For example, 25 shows +25% in the positive color and -10 shows -10% in the negative
            // color. Zero stays as 0 and keeps the text's current color.
            if (damage > 0)
            {
                message.text = PLUS + message.text + PERCENT;
                message.color = positiveColor;
            } 
            else if (damage < 0)
            {
                message.text = message.text + PERCENT;
                message.color = negativeColor;
            }

            // Enable game object and play anim
            gameObject.SetActive(true);
            anim.SetBool(playBool, true);

            // Set times and state
            timer = 0.0f;
            state = PopupState.Playing;
        }

        public void Cancel()
        {
            // Only a playing popup can be canceled, so a second call or a call on a pooled popup
            // does nothing.
            if (state != PopupState.Playing)
            {
                return;
            }
            // The fade runs from the current color to the same color with zero alpha.
            cancelFinishColor = cancelStartColor = message.color;
            cancelFinishColor.a = 0.0f;

            cancelTimer = 0.0f;
            // Saved so LateUpdate can hold the message where it was when the cancel began.
            cancelPosition = messageRect.anchoredPosition;
            anim.SetBool(playBool, false);
            state = PopupState.Canceling;
        }

        void OnDestroy()
        {
            // Keeps a destroyed instance from being handed out again by GetPooledPopup.
            pool.Remove(this);
        }

        void Pool()
        {
            pool.Add(this);
            gameObject.SetActive(false);
            state = PopupState.Pooled;
        }

        // Pool after play is done
        private void Update()
        {
            if (state == PopupState.Playing)
            {
                timer += Time.deltaTime;

                // Pool
                if (timer >= play.length)
                {
                    Pool();
                }
            }
        }

        // Text color stuff
        private void LateUpdate()
        {
            if (state == PopupState.Canceling)
            {
                // This runs after animation is applied for the frame, so setting the position here
                // overrides any movement the animator still writes. The lerp factor passes 1 after
                // half a second, which finishes the fade and pools the popup.
                cancelTimer += Time.deltaTime * cancelSpeed;

                // Lock
                messageRect.anchoredPosition = cancelPosition;

                // Do the lerp
                message.color = Color.Lerp(cancelStartColor, cancelFinishColor, cancelTimer);

                // Done?
                if (cancelTimer >= 1.0f)
                {
                    Pool();
                }
            }
        }
    }
}
