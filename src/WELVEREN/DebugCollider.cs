/*
 * Logs whether the collider on this object is enabled or disabled in FixedUpdate, Update and
 * LateUpdate, each flag choosing which state gets logged, so a change can be traced to the loop
 * that first sees it; enabling and disabling the object are logged too.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DebugCollider : MonoBehaviour
    {
        [SerializeField] Collider c;
        [SerializeField] bool debugEnabled = false;
        [SerializeField] bool debugDisabled = false;

        private void Awake()
        {
            // Replaces any collider assigned in the inspector with the first one on this object.
            c = GetComponent<Collider>();
        }

        private void FixedUpdate()
        {
            if(c.enabled && debugEnabled)
            {
                Debug.Log("Collider is enabled");
                return;
            }

            if(!c.enabled && debugDisabled)
            {
                Debug.Log("Collider is disabled");
            }
        }

        private void Update()
        {
            if (c.enabled && debugEnabled)
            {
                Debug.Log("Collider is enabled");
                return;
            }

            if (!c.enabled && debugDisabled)
            {
                Debug.Log("Collider is disabled");
            }
        }

        private void LateUpdate()
        {
            if (c.enabled && debugEnabled)
            {
                Debug.Log("Collider is enabled");
                return;
            }

            if (!c.enabled && debugDisabled)
            {
                Debug.Log("Collider is disabled");
            }
        }

        private void OnEnable()
        {
            Debug.Log("Collider gameobject enabled");
        }

        private void OnDisable()
        {
            Debug.Log("Collider gameobject disabled");
        }
    }
}
