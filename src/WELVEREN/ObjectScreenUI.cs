/*
 * A pooled screen-space label that follows a world object on a character's HUD canvas. SetTarget
 * parents it under the reticle's parent at zero scale and starts Showing. Update then grows it and
 * keeps it over the target. Hiding shrinks it at the position captured when hiding began, and Pool
 * returns it to its pool and disables it. SetPool must run first, since entering Pool uses myPool.
 */
using UnityEngine;
using UnityEngine.UI;
namespace WELVEREN
{
    public class ObjectScreenUI : MonoBehaviour
    {
        public enum State { Showing = 0, Hiding = 1, Pool = 2, }
        [HideInInspector]
        public Controls.Type lastControlType = Controls.Type.NONE;
        [SerializeField]
        private State state = State.Pool;
        public RectTransform myRect;
        public Text info;
        public GameControlSprite controlSprite;
        private ComponentPool<ObjectScreenUI> myPool;
        private Character targetCharacter;
        private WELVERENObject targetObject;
        [HideInInspector]
        public bool buttonRendererSet = false;
        /// <summary>
        /// Progress from 0 to 1, shared by the grow and shrink animations.
        /// </summary>
        private float timer = 0;
        private Vector3 startScale;
        private Vector3 worldPos;
        private Vector2 targetPos;
        public virtual void SetPool(ComponentPool<ObjectScreenUI> pool)
        {
            myPool = pool;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            switch (state)
            {
                case State.Showing:
                    {
                        Show();
                        break;
                    }
                case State.Hiding:
                    {
                        Hide();
                        break;
                    }
                default:
                    break;
            }
        }
        protected virtual void Show()
        {
            // A destroyed target sends the label straight back to the pool.
            if (targetObject == null) { SetState(State.Pool); return; }
            SetRectTransformPosition();
            if (timer < 1)
            {
                // Rising at twice the frame time, it reaches 1 in about 0.5 s. Lerping from the
                // current scale makes the growth ease in.
                timer += Time.deltaTime * 2;
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, timer);
            }
            if (targetCharacter == null) { SetState(State.Pool); return; }
            if (targetCharacter.dead == true)
            {
                SetState(State.Hiding);
            }
        }
        protected virtual void Hide()
        {
            if (timer > 0)
            {
                // Uses the world point stored when hiding began, so the label stays put while it
                // shrinks.
                SetRectTransformPosition(worldPos);
                // At four times the frame time, shrinking from 1 ends after about 0.25 s.
                timer -= Time.deltaTime * 4;
                transform.localScale = Vector3.Lerp(Vector3.zero, startScale, timer);
            }
            else
            {
                SetState(State.Pool);
            }
        }
        public void SetState(State state)
        {
            this.state = state;
            switch (state)
            {
                case State.Showing:
                    {
                        gameObject.SetActive(true);
                        break;
                    }
                case State.Pool:
                    {
                        // Returns the label to the pool, disables it and resets the timer so the
                        // next Show starts from zero.
                        AddToPool();
                        gameObject.SetActive(false);
                        timer = 0;
                        break;
                    }
                case State.Hiding:
                    {
                        startScale = transform.localScale;
                        // Stores the target's world center of mass for Hide and needs targetObject
                        // to be present. The timer is capped at 1 so the shrink starts from full.
                        worldPos = targetObject.transform.TransformPoint(targetObject.GetRigidbody().centerOfMass);
                        if (timer > 1)
                        {
                            timer = 1;
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        public void AddToPool()
        {
            myPool.AddToPool(this);
        }
        public void SetTarget(WELVERENObject target, Character targetCharacter, string infoDisplay, string control = "")
        {
            targetObject = target;
            controlSprite.SetCharacter(targetCharacter);
            this.targetCharacter = targetCharacter;
            myRect.transform.SetParent(targetCharacter.PlayerHUD.reticle.transform.parent);
            myRect.transform.localPosition = Vector3.zero;
            myRect.transform.localRotation = Quaternion.identity;
            // Zero scale, so Show grows it in.
            myRect.transform.localScale = Vector3.zero;
            info.text = infoDisplay;
            SetState(State.Showing);
        }

        /// <summary>
        /// A viewport point from 0 to 1 is scaled by the canvas size. For example, (0.5, 0.25) on a
        /// 1920×1080 canvas gives (960, 270). Without UITargetPos the point is 0.2 above the center
        /// of mass.
        /// </summary>
        private void SetRectTransformPosition()
        {
            if(targetObject.UITargetPos == null)
            {
                targetPos = targetCharacter.cameras.WorldToViewportPoint(targetObject.transform.TransformPoint(targetObject.GetRigidbody().centerOfMass) + Vector3.up * 0.2f);
            }
            else
            {
                targetPos = targetCharacter.cameras.WorldToViewportPoint(targetObject.UITargetPos.position);
            }
            targetPos.x *= targetCharacter.PlayerHUD.CanvasRect.rect.width;
            targetPos.y *= targetCharacter.PlayerHUD.CanvasRect.rect.height;
            myRect.anchoredPosition = targetPos;
        }
        private void SetRectTransformPosition(Vector3 worldPos)
        {
            if (targetObject.UITargetPos == null)
            {
                targetPos = targetCharacter.cameras.WorldToViewportPoint(worldPos + Vector3.up * 0.2f);
            }
            else
            {
                targetPos = targetCharacter.cameras.WorldToViewportPoint(targetObject.UITargetPos.position);
            }
            targetPos.x *= targetCharacter.PlayerHUD.CanvasRect.rect.width;
            targetPos.y *= targetCharacter.PlayerHUD.CanvasRect.rect.height;
            myRect.anchoredPosition = targetPos;
        }
        public ObjectScreenUI GetScreenUI()
        {
            return this;
        }
        public WELVERENObject GetTarget()
        {
            return targetObject;
        }
    }
}
