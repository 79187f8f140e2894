using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELVEREN
{
    // all CCs should inherit from this. will be useful for other CC changes.
    public class CrowdControl : MonoBehaviour
    {
        public enum StabState
        {
            None,
            Stabbed,
        }

        [SerializeField]
        StabState stabState = StabState.None;

        [Homebrew.Foldout("StabState", false)]
        [SerializeField]
        List<StabbedBuff> stabbings = null;

        protected Character myCharacter;

        /// <summary>
        /// Must be called before subclasses use myCharacter.
        /// </summary>
        public void Set(Character myCharacter)
        {
            this.myCharacter = myCharacter;
        }

        public virtual bool IsCCed()
        {
            // most CC do not incapacitate you, so return false by default.
            return false;
        }

        protected virtual void Update()
        {
        }

        public virtual Transform GetThirdPersonCamPoint()
        {
            // subclasses that have alternative third person cam points should override this.
            return null;
        }
    }
}
