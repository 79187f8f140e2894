/*
 * Float arrow selector whose label comes from a displayNames array parallel to options. It also
 * raises an extra float event on every non-silent change.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVEREN;
using TMPro;

[Serializable] public class FloatEvent : UnityEngine.Events.UnityEvent<float>{}

public class FloatSelection : ArrowSelection<float>
{
    public string[] displayNames;
    public FloatEvent OnChanged;

    [ContextMenu("Fill Incrementally")]
    public void FillIncrementally()
    {
        // Editor helper that rewrites options to 0, 1, 2 and so on, keeping the list length, and
        // names each entry by its whole-number value.
        displayNames = new string[options.Count];
        for (int i = 0; i < options.Count; i++)
        {
            options[i] = i;
            displayNames[i] = ((int)options[i]).ToString();
        }
    }

    protected override void UpdateSelection(float selection)
    {
        base.UpdateSelection(selection);
        // Overwrites the label the base just set, so displayNames[currentSelection] wins over
        // GetDisplayString. The array needs an entry for every option index.
        selected_item_text.text = displayNames[currentSelection];
        OnChanged.Invoke(selection);
    }
}
