/*
 * Forces a UI layout group to rebuild by switching it off and on across several frames. The
 * toggling runs as a coroutine hosted on the game manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class LayoutGroupRefresher : MonoBehaviour
{
    [SerializeField]
    LayoutGroup layout_group;

    private void OnEnable()
    {
        layout_group.enabled = true;
    }

    public void RefreshLayoutGroup()
    {
        // Because GameManager.instance hosts the coroutine, deactivating this object does not stop
        // the toggle sequence.
        GameManager.instance.StartCoroutine(Refresh());
    }

    IEnumerator Refresh()
    {
        layout_group.enabled = false;
        yield return null;
        layout_group.enabled = true;
        yield return null;
        layout_group.enabled = false;
        yield return null;
        layout_group.enabled = true;
        yield return null;
        layout_group.enabled = false;
        yield return null;
        layout_group.enabled = true;
    }
}
