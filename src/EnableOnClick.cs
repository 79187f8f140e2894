/*
 * Switches sets of objects and components in one call: EnableStuff activates the listed
 * GameObjects and scripts, then turns off the disable lists.
 */
using UnityEngine;

public class EnableOnClick : MonoBehaviour
{
    public GameObject[] toEnable;
    public GameObject[] toDisable;
    public MonoBehaviour[] scriptsToEnable;
    public MonoBehaviour[] scriptsToDisable;

    public void EnableStuff()
    {
        for (int i = 0; i < toEnable.Length; i++)
        {
            toEnable[i].SetActive(true);
        }

        for (int i = 0; i < scriptsToEnable.Length; i++)
        {
            scriptsToEnable[i].enabled = true;
        }

        // Disabling runs after enabling, so an entry that appears in both an enable list and a
        // disable list ends up off.
        DisableStuff();
    }

    private void DisableStuff()
    {
        for (int i = 0; i < toDisable.Length; i++)
        {
            toDisable[i].SetActive(false);
        }

        for (int i = 0; i < scriptsToDisable.Length; i++)
        {
            scriptsToDisable[i].enabled = false;
        }
    }
}
