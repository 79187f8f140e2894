/*
 * Keeps a list of the colliders inside this trigger and passes each enter and exit to the parent
 * object. When disabled, it reports an exit for each collider still listed and then clears the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
namespace WELVEREN
{
    /// <summary>
    /// Forwards a child trigger's enter and exit events to the parent WELVERENObject.
    /// </summary>
    public class ObjectTrigger : MonoBehaviour
    {
        [HideInInspector]
        public WELVERENObject myObject;
        /// <summary>
        /// List.Add allows duplicates, and Remove takes out only the first match.
        /// </summary>
        private List<Collider> collidersEntered;
        public void Awake()
        {
            myObject = GetComponentInParent<WELVERENObject>();
            collidersEntered = new List<Collider>();
        }
        public void OnTriggerEnter(Collider other)
        {
            collidersEntered.Add(other);
            myObject.TriggerEntered(other, this.gameObject);
        }
        public void OnTriggerExit(Collider other)
        {
            collidersEntered.Remove(other);
            myObject.TriggerExited(other, this.gameObject);
        }
        /// <summary>
        /// Gives the parent a matching exit for every collider still recorded when this trigger is
        /// switched off.
        /// </summary>
        private void OnDisable()
        {
            for (int i = 0; i < collidersEntered.Count; i++)
            {
                myObject.TriggerExited(collidersEntered[i], gameObject);
            }
            collidersEntered.Clear();
        }
    }
}
