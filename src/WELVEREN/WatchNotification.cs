/*
 * Animates one pooled notification card. Activate fills in the icon, colours and text, shows the
 * object and starts a coroutine that slides the card in, slides the text backing in, waits three
 * seconds, then slides both out. At the end it tells the manager the card is gone, hides itself
 * and returns to its pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace WELVEREN
{
    public class WatchNotification : MonoBehaviour
    {
        RectTransform rectTransform;
        public Image icon;
        public Image background;
        public Image textBg;
        public Text text;
        ComponentPool<WatchNotification> myPool;
        DadWatchNotificationManager manager;

        /// <summary>
        /// Caches the RectTransform that Animate moves, so it must run before Activate.
        /// </summary>
        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public void Activate(DadWatchNotificationManager manager, ComponentPool<WatchNotification> myPool, Sprite icon, Color background, Color foreground, string message)
        {
            this.manager = manager;
            this.myPool = myPool;
            this.icon.sprite = icon;
            this.icon.color = foreground;
            this.background.color = background;
            this.text.text = message;
            gameObject.SetActive(true);
            StartCoroutine(Animate());
        }
        public RectTransform MyRectum()
        {
            return rectTransform;
        }
        private IEnumerator Animate()
        {
            float timer = 0;
            // Each phase advances timer by deltaTime times its speed, so speed 4 takes about 0.25
            // s and speed 6 about 0.17 s; timer may overshoot 1, and Lerp clamps it.
            while (timer < 1f)
            {
                timer += Time.deltaTime * 4f;
                // Only x moves, from 100 to 0; the current y is kept.
                rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(100, 0, timer), rectTransform.anchoredPosition.y);
                yield return null;
            }
            timer = 0;
            while (timer < 1f)
            {
                timer += Time.deltaTime * 6f;
                textBg.rectTransform.anchoredPosition = Vector2.Lerp(Vector2.right * 400, Vector2.zero, timer);
                yield return null;
            }
            yield return new WaitForSeconds(3f);
            timer = 0;
            while (timer < 1f)
            {
                timer += Time.deltaTime * 6f;
                textBg.rectTransform.anchoredPosition = Vector2.Lerp(Vector2.zero, Vector2.right * 400, timer);
                yield return null;
            }
            timer = 0;
            while (timer < 1f)
            {
                timer += Time.deltaTime * 4f;
                rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(0, 500, timer), rectTransform.anchoredPosition.y);
                yield return null;
            }
            // The manager is notified before the object is deactivated and handed back to the pool
            // passed to Activate.
            manager.RemoveNotifcation();
            gameObject.SetActive(false);
            myPool.AddToPool(this);
        }
    }
}
