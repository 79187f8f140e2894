/*
 * Hides the cursor and cycles through character skins. Only one parent's skinned meshes are shown
 * at a time, and the display moves to the next parent every changeRate seconds.
 */
using UnityEngine;

public class SkinRevolver : MonoBehaviour
{
    public Transform[] skinParents;
    public float changeRate = .25f;

    float timer;
    int curModel;
    
    void Update()
    {
        Cursor.visible = false;
         timer += Time.deltaTime;

        if( timer >= changeRate)
        {
            SwapModels();
            // Resetting to zero instead of subtracting drops any overshoot, so a frame spike does
            // not shorten the next interval.
            timer = 0;
        }
    }

    void SwapModels()
    {
        // The index is advanced before use, so the first swap shows index 1; with three parents
        // the order is 1, 2, 0, 1.
        curModel++;

        if (curModel >= skinParents.Length)
        {
            curModel = 0;
        }

        for (int i = 0; i < skinParents.Length; i++)
        {
            ActivateSkinnedMeshRenderers(skinParents[i], i == curModel);
        }
    }

     void ActivateSkinnedMeshRenderers(Transform skinParent, bool activate)
    {
        SkinnedMeshRenderer[] skinnedMeshRenderers = skinParent.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers)
        {
            skinnedMeshRenderer.enabled = activate;
        }
    }
}
