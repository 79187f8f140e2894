/*
 * Base class for pooled effects. SetState switches the object on for Active, or switches it off
 * for Pooled and pushes it onto the EffectManager pool keyed by its runtime type, from which
 * SpawnEffect later pops and reactivates it.
 */
using UnityEngine;

namespace WELVEREN
{
    public abstract class Effect : MonoBehaviour
    {
        public enum EffectState
        {
            Active,
            Pooled
        }

        [SerializeField] private EffectState effectState;

        public void Activate()
        {
            SetState(EffectState.Active);
        }

        protected virtual void SetState(EffectState state)
        {
            effectState = state;
            switch(state)
            {
                case EffectState.Active:
                    gameObject.SetActive(true);
                break;
                case EffectState.Pooled:
                    gameObject.SetActive(false);
                    EffectManager.instance.AddToPool(this.GetType(), this);
                break;
            }
        }
    }
}
