/*
 * Base for per-character components, with an active flag that is serialized for the inspector and
 * toggled by overridable Activate and Deactivate. In this base class the options accessors do
 * nothing, and GetOptions returns null.
 */
using System;
using UnityEngine;

namespace WELVEREN
{
    [Serializable]
    public class CharacterSubClass
    {
        [SerializeField] protected bool active;
        object[] options = null;

        public virtual void Deactivate()
        {
            active = false;
        }

        public virtual void Activate()
        {
            active = true;
        }

        public virtual object[] GetOptions()
        {
            return null;
        }

        public virtual void SetOptions(object options)
        { }

        public bool IsActive()
        {
            return active;
        }
    }
}
