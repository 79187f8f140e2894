/*
 * Marker that follows a detected baby on screen and shrinks away once it leaves detection. The
 * pool hands it out through SetDaddy and SetBaby. LateUpdate grows it while it tracks the baby.
 * ClearBaby stores the baby as prevBaby and returns the marker to the pool. The marker then
 * shrinks over prevBaby and deactivates.
 */
using UnityEngine;

namespace WELVEREN
{
    public class BabyDangerUI : MonoBehaviour
    {
        public float upOffset = 2f;
        public RectTransform rect;

        protected Character myDaddy;
        protected Baby myBaby;
        protected Baby prevBaby;

        protected Vector2 positionHelper;

        private ComponentPool<BabyDangerUI> myPool;

        protected void Awake()
        {
            // Starts hidden; SetBaby is what activates it.
            gameObject.SetActive(false);
            positionHelper = Vector2.zero;
        }

        protected void UpdatePosition(Baby myBaby)
        {
            // Viewport coordinates run 0 to 1 across the camera view and are assigned straight to
            // the anchored position, upOffset units above the baby.
            positionHelper = myDaddy.cameras.WorldToViewportPoint(myBaby.transform.position + Vector3.up * upOffset);
            rect.anchoredPosition =  positionHelper;
        }

        protected void LateUpdate()
        {
            if (myBaby != null)
            {
                UpdatePosition(myBaby);
                // Moves a share of the remaining distance each frame (about 7% at 60 fps), so
                // growth eases in.
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 4);

                if (ClearMe())
                {
                    ClearBaby();
                }
            }
            else
            {
                // Unity's null check is true for a destroyed baby while the reference is still
                // set; this plain reference check catches that case so the marker still goes back
                // to the pool.
                if ((object)myBaby != null)
                {
                    ClearBaby();
                }

                if (prevBaby != null)
                {
                    UpdatePosition(prevBaby);
                }

                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 4);
                // Hides once shrunk below a tenth of full scale.
                if (transform.localScale.x < 0.1f)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void SetBaby(Baby newBaby, ComponentPool<BabyDangerUI> myPool)
        {
            myBaby = newBaby;
            gameObject.SetActive(true);
            this.myPool = myPool;
        }

        public void SetDaddy(Character myDaddy)
        {
            this.myDaddy = myDaddy;
        }

        public void ClearBaby()
        {
            prevBaby = myBaby;
            myBaby = null;
            myPool.AddToPool(this);
        }

        protected bool ClearMe()
        {
            // Clears only when the baby is in neither the detected list nor the current detected
            // object.
            return !myDaddy.detection.curDetectedObjects.Contains(myBaby) &&
                myDaddy.detection.CurrentDetectedObject != myBaby;
        }

        public Baby GetBaby()
        {
            return myBaby;
        }
    }
}
