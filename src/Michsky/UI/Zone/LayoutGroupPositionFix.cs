/*
 * Waits a hundredth of a second after start, then turns the GameObject off and on again and
 * removes this component, so the toggle happens only once.
 */
using System.Collections;
using UnityEngine;

namespace Michsky.UI.Zone
{
    public class LayoutGroupPositionFix : MonoBehaviour
    {
        private void Start()
        {
            StartCoroutine(ExecuteAfterTime(0.01f));
        }

        IEnumerator ExecuteAfterTime(float time)
        {
            yield return new WaitForSeconds(time); 

            // The off-then-on cycle runs the object's OnDisable and OnEnable callbacks and those
            // of its children.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            StopCoroutine(ExecuteAfterTime(0.01f));
            // Only this component is destroyed; the GameObject stays.
            Destroy(this);
        }
    }
}
