/*
 * Panel that follows a baby on screen, feeding its BabyLiquidUIStat gauges while the owner's
 * detection reports the baby or until the baby dies. SetDaddy and SetBaby configure it from a
 * pool, and ClearBaby detaches the gauges and returns the panel to the pool. LateUpdate then
 * shrinks it over prevBaby and deactivates it.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class BabyWorldUI : MonoBehaviour
    {
        protected Character myDaddy;
        [SerializeField] [Foldout("Debug", false)] protected Baby myBaby;
        protected Baby prevBaby;

        public RectTransform rect;
        public Transform yOffset;

        public BabyLiquidUIStat[] uiStats;

        private ComponentPool<BabyWorldUI> myPool;

        protected Vector2 positionHelper;

        protected void Awake()
        {
            gameObject.SetActive(false);
            positionHelper = Vector2.zero;
        }

        protected virtual void LateUpdate()
        {
            // Without an owner there is no camera to project through, so the panel clears and
            // hides.
            if (myDaddy == null)
            {
                ClearBaby();
                gameObject.SetActive(false);
                return;
            }

            if (myBaby != null)
            {
                UpdatePosition(myBaby);
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 4);

                if (ClearMe())
                {
                    ClearBaby();
                }
            }
            else if (prevBaby != null)
            {
                UpdatePosition(prevBaby);

                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 4);
                if (transform.localScale.x < 0.1f)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                ClearBaby();
                gameObject.SetActive(false);
            }
        }

        protected virtual void UpdatePosition(Baby myBaby)
        {
            Vector3 position = myDaddy.cameras.WorldToViewportPoint(myBaby.transform.position + Vector3.up * 0.25f);
            // Viewport point times canvas size gives canvas units: viewport (0.5, 0.25) on a 1920
            // by 1080 canvas becomes (960, 270).
            positionHelper.Set(position.x * myDaddy.PlayerHUD.CanvasRect.rect.width, position.y * myDaddy.PlayerHUD.CanvasRect.rect.height);
            rect.anchoredPosition = positionHelper;
        }

        public void SetDaddy(Character myDaddy)
        {
            this.myDaddy = myDaddy;
        }

        public void SetBaby(Baby newBaby, ComponentPool<BabyWorldUI> myPool)
        {
            myBaby = newBaby;
            gameObject.SetActive(true);
            for (int i = 0; i < uiStats.Length; i++)
            {
                // Each gauge reads this baby's stats from now on; Baby is passed as a Character.
                uiStats[i].SetCharacter(newBaby);
            }
            this.myPool = myPool;
        }

        public void ClearBaby()
        {
            Debug.Log("Clearing");
            prevBaby = myBaby;
            myBaby = null;
            for (int i = 0; i < uiStats.Length; i++)
            {
                // Gauges stop reading stats until the next SetBaby.
                uiStats[i].SetCharacter(null);
            }
            myPool.AddToPool(this);
        }

        public Baby GetBaby()
        {
            return myBaby;
        }

        protected bool ClearMe()
        {
            // And binds tighter than or, so a dead baby always clears, even while still detected.
            return !myDaddy.detection.curDetectedObjects.Contains(myBaby) && myDaddy.detection.CurrentDetectedObject != myBaby || myBaby.dead;
        }

        private void OnDisable()
        {
            // Only a panel handed out by the pool clears itself on disable.
            if (myPool != null)
            {
                ClearBaby();
                gameObject.SetActive(false);
            }
        }
    }
}
