/*
 * Base component for timed status effects on a Character. BuffManager clones or reuses it, calls
 * Initialize and then SetState(Active), which enables the object and runs ApplyBuff. Update then
 * counts currentLife down, refreshes the seconds label and calls DuringBuff each frame. When time
 * runs out, or a subclass or the manager sets Inactive, RemoveBuff runs, the object is disabled
 * and the manager takes it off the HUD. Subclasses hook into ApplyBuff, DuringBuff and RemoveBuff.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WELVEREN
{
    public class Buff : MonoBehaviour
    {
        [System.Serializable]
        public enum State
        {
            Active, Inactive
        }
        [SerializeField]
        [Tooltip("Set true to make buff permently attached to a character")]
        private bool unremoveable = false;

        [SerializeField]
        private State state = State.Inactive;
        public string buffName;
        public string buffDescription;
        public RectTransform myRect;
        public TextMeshProUGUI text;
        public Image icon;
        public bool allowMultiple;
        public bool allowAdditive;
       

        protected Character toBuff;
        public Character Character { get { return toBuff; } }
        public BuffManager myManager;


        [SerializeField]
        protected float lifeTime = 0f, currentLife = 0f;
        /// <summary>
        /// Last whole second written to the label, so the text is only rebuilt when the integer
        /// part changes.
        /// </summary>
        private int prevLife;

        protected virtual void Update()
        {
            if (state == State.Active)
            {
                
                // A non-negative currentLife counts down, while exactly -1 runs DuringBuff every
                // frame with an empty label. Example: at 0.005 left with a 0.016 frame, this frame
                // still runs DuringBuff at -0.011; the next frame falls to the else branch and
                // deactivates.
                if(currentLife >= 0f || currentLife.Equals(-1f))
                {
                    if (currentLife >= 0f)
                    {
                        currentLife -= Time.deltaTime;
                    }
                   

                    if(currentLife != -1)
                    {
                        // The cast truncates toward zero, so 2.7 seconds shows 2 and the final
                        // fraction of a second shows 0.
                        int actualTime = (int)currentLife;
                        if (prevLife != actualTime)
                        {
                            text.text = actualTime.ToString();
                            prevLife = actualTime;
                        }
                    } else
                    {
                        text.text = string.Empty;
                    }
                
                    DuringBuff();
                } else if(currentLife != -1 && currentLife <= 0)
                {
                    SetState(State.Inactive);
                }
            }
        }

        /// <summary>
        /// Requests for the current state return at once, so ApplyBuff and RemoveBuff run once per
        /// transition. An unremoveable buff still switches to Inactive, which stops Update's work,
        /// but skips RemoveBuff and stays enabled.
        /// </summary>
        public void SetState(State state)
        {
            if (this.state == state)
            {
                return;
            }
            this.state = state;

            if (state == State.Active)
            {
                this.gameObject.SetActive(true);
                ApplyBuff();
            }
            else if (state == State.Inactive)
            {
                if (!unremoveable)
                {
                    RemoveBuff();
                    this.gameObject.SetActive(false);
                    // BuffManager.Remove calls SetState(Inactive) again, which returns early
                    // because state was already set above; only its HUD removal takes effect.
                    myManager.Remove(this);
                } 
            }
        }

        public State GetState()
        {
            return this.state;
        }

        /// <summary>
        /// Must run before activation, because ApplyBuff and subclasses read toBuff.
        /// </summary>
        public void Initialize(Character toBuff, float lifeTime)
        {
            this.toBuff = toBuff;
            this.lifeTime = lifeTime;
            this.currentLife = lifeTime;
        }

        public void ChangeLifetime(float lifeTime)
        {
            this.lifeTime = lifeTime;
            this.currentLife = lifeTime;
        }

        /// <summary>
        /// Example: currentLife 2, lifeTime 5 and amount 4 give currentLife 6, which raises
        /// lifeTime to 6.
        /// </summary>
        public void AddToLifetime(float amount)
        {
            this.currentLife += amount;

            if (currentLife > lifeTime) // Sets the total time so that buff time UI GFX shows correct buff time
                lifeTime = currentLife;
        }

        public float GetTotalLifeTime()
        {
            return lifeTime;
        }

        public float GetCurrentLife()
        {
            return currentLife;
        }

        protected virtual void DuringBuff()
        {
            
        }

        /// <summary>
        /// The base only resets both timers to the new value; subclasses such as FlourBuff extend
        /// it to redo their effect on refresh.
        /// </summary>
        public virtual void ReApplyBuff(float newLifetime)
        {
            ChangeLifetime(newLifetime);
        }
        /// <summary>
        /// With a plague mask, only lifeTime, the total shown, is scaled; currentLife keeps the
        /// value set by Initialize.
        /// </summary>
        protected virtual void ApplyBuff()
        {
            if (toBuff.plagueMask)
            {
                lifeTime *= toBuff.GetBuffMultiplier();
            }
        }

        protected virtual void RemoveBuff()
        {

        }
    }
}
