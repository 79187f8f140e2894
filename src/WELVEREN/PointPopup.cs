/*
 * Shows a points value with a message on a UI parent for a fixed lifetime. PlayPopup reuses an
 * instance from the caller's stack when one is given and not empty, and otherwise instantiates the
 * Resources prefab under the parent. Play then fills and starts it. After lifetime seconds, Update
 * pushes it back onto that stack and deactivates it, or destroys it when no stack was given.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class PointPopup : MonoBehaviour
    {
        static PointPopup prefab;
        private static string Resource_Path = "HUD/PointPopup/PointPopup";
        private const string animation_state = "Play";
        [SerializeField] RectTransform rect;
        [SerializeField] Animator anim;
        [SerializeField] TextMeshProUGUI points_text;
        [SerializeField] TextMeshProUGUI message_text;
        [SerializeField] float lifetime = 1.0f;
        private const string PLUS = "+";
        private const string MINUS = "-";
        /// <summary>
        /// The stack this instance returns to; null means it is destroyed when done.
        /// </summary>
        Stack<PointPopup> pool;
        float timer;

        public static PointPopup PlayPopup (RectTransform parent, int points, Color color, string message, Stack<PointPopup> pool = null)
        {
            if (prefab == null)
            {
                prefab = Resources.Load<PointPopup>(Resource_Path);
            }
            PointPopup ret;
            if (pool != null && pool.Count > 0)
            {
                // A popped instance keeps its earlier parent; the parent argument is only used for
                // new instances.
                ret = pool.Pop();
            }
            else
            {
                ret = Instantiate(Resources.Load<PointPopup> (Resource_Path), parent);
            }
            ret.Play(points, color, message, pool);
            return ret;
        }

        
        void Play(int points, Color c, string message, Stack<PointPopup> pool)
        {
            gameObject.SetActive(true);
            this.message_text.color = c;
            this.message_text.text = message;
            this.points_text.color = c;
            // Positive values get a plus sign, so 5 shows +5.
            this.points_text.text = points > 0 ? PLUS + points.ToString() : MINUS + points.ToString();
            anim.Play(animation_state);
            this.pool = pool;
            this.timer = 0.0f;
        }

        void Update()
        {
            timer += Time.deltaTime;
            // Deactivating stops Update, so a pooled instance waits idle until Play reactivates it
            // and resets the timer.
            if (timer >= lifetime)
            {
                if (pool != null)
                {
                    pool.Push(this);
                    gameObject.SetActive(false);
                } else
                {
                    GameObject.Destroy(this.gameObject);
                }
            }
        }
    }
}
