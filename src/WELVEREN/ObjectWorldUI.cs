/*
 * A pooled world-space prompt for a WELVERENObject and one character. SetTarget sets the target
 * and starts Showing, which places heightControl at the target's UI position. Update grows the
 * prompt, or shrinks it when hiding, and Pool returns it to myPool and disables it.
 */
using UnityEngine;
namespace WELVEREN
{
    public class ObjectWorldUI : MonoBehaviour
    {
        public enum State { Showing = 0, Hiding = 1, Pool = 2, }
        [HideInInspector]
        public Controls.Type lastControlType = Controls.Type.NONE;
        [SerializeField]
        private State state = State.Pool;
        public Transform heightControl;
        public Transform pingPongControl;
        public Transform rotateToCamera;
        public Transform rotateOnlyY;
        public SpriteRenderer buttonRenderer;
        [HideInInspector]
        public ComponentPool<ObjectWorldUI> myPool;
        [HideInInspector]
        public WELVERENObject target;
        [HideInInspector]
        public Transform customTarget;
        [HideInInspector]
        public bool buttonRendererSet = false;
        [SerializeField]
        private Character targetCharacter;
        /// <summary>
        /// Progress from 0 to 1; at twice the frame time, growing or shrinking takes about 0.5 s.
        /// </summary>
        private float timer = 0;
        public virtual void SetPool(ComponentPool<ObjectWorldUI> pool)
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
            if (timer < 1)
            {
                timer += Time.deltaTime * 2;
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, timer);
            }
            // With no character the prompt goes straight to the pool. If the character is dead it
            // starts hiding instead.
            if (targetCharacter == null)
            {
                SetState(State.Pool);
                return;
            }
            if (targetCharacter.dead == true)
            {
                SetState(State.Hiding);
            }
        }
        protected virtual void Hide()
        {
            if (timer > 0)
            {
                // Lerps from the current scale toward zero with a falling t, so the prompt shrinks
                // faster as the timer nears zero.
                transform.localScale = Vector3.Lerp(Vector3.zero, transform.localScale, timer);
                timer -= Time.deltaTime * 2;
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
                        // Needs target to be set first, as SetTarget does.
                        heightControl.localPosition = target.GetUIPosition();
                        break;
                    }
                case State.Pool:
                    {
                        myPool.AddToPool(this);
                        gameObject.SetActive(false);
                        timer = 0;
                        break;
                    }
                case State.Hiding:
                    {
                        // The cap means hiding after a long show still starts from full.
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
        public void SetTarget(WELVERENObject newTarget, Character newCharacter)
        {
            target = newTarget;
            targetCharacter = newCharacter;
            SetState(State.Showing);
        }
        public void SetCustomTarget(Transform newCustomTarget)
        {
            // Only stored; nothing in this class reads it.
            customTarget = newCustomTarget;
        }
    }
}
