/*
 * Selector over screen resolutions, stored as their full string form and labelled by the part
 * before the '@'. The list is filled once from Screen.resolutions, and entries whose labels match
 * are dropped, so the first entry for each label is the one kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionSelection : ArrowSelection<string>
{
    void FillList()
    {
        // Fills only an empty list, so options set in the inspector or by an earlier fill are
        // kept.
        if (options.Count > 0)
            return;
        var displayed = new List<string>();
        var res = Screen.resolutions;
        for (int i = 0; i < res.Length; i++)
        {
            var s = res[i].ToString();
            var converted = GetDisplayString(s);
            if (!displayed.Contains(converted))
            {
                displayed.Add(converted);
                options.Add(s);
            }
        }
    }

    public override void SetSelectionSilent(string toSelect)
    {
        // Fills first so the list exists even when this runs before OnEnable.
        FillList();
        base.SetSelectionSilent(toSelect);
        Debug.Log("Setting silent" + toSelect);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        FillList();
    }

    protected override string GetDisplayString(string selection)
    {
        // The label keeps only the text before the first '@', so a string "W x H @ R" shows as "W
        // x H ".
        selection = selection.Substring(0, selection.IndexOf('@'));
        return selection;
    }

    public override void SetSelection(string toSelect)
    {
        base.SetSelection(toSelect);

    }
}
