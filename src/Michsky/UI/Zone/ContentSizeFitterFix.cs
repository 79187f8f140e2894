/*
 * Forces one re-layout of a ContentSizeFitter on the same GameObject shortly after start by
 * turning it off and on again, then removes itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Michsky.UI.Zone
{
    public class ContentSizeFitterFix : MonoBehaviour
    {
        ContentSizeFitter ctf;

        void Start()
        {
            // Needs a ContentSizeFitter on this GameObject; without one, ctf stays null and the
            // toggle throws.
            ctf = gameObject.GetComponent<ContentSizeFitter>();
            StartCoroutine(ExecuteAfterTime(0.01f));
        }

        // Reload ContentSizeFitter component
        IEnumerator ExecuteAfterTime(float time)
        {
            yield return new WaitForSeconds(time);
            ctf.enabled = false;
            ctf.enabled = true;
            StopCoroutine(ExecuteAfterTime(0.01f));
            // Destroys only this component, so the fitter and the GameObject stay.
            Destroy(this);
        }
    }
}
