/*
 * Generic UI selector that steps through a serialized list of options with next and previous
 * arrows, wrapping at both ends, and shows the current option in a TextMeshPro label.
 * currentSelection is the index into options that every method shares. Stepping and SetSelection
 * go through UpdateSelection, which refreshes the label and raises OnOptionSelected.
 * SetSelectionSilent only refreshes the label. Subclasses change how an option is shown by
 * overriding GetDisplayString, and some also override the stepping methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WELVEREN;
using UnityEngine.Events;
using Homebrew;

public class ArrowSelection<T> : MonoBehaviour
{
    public UnityEvent<T> OnOptionSelected;

    [Foldout("Selection options",false)]
    public List<T> options;

    [Foldout("Selection options", false)]
    public int currentSelection = 0;

    public TextMeshProUGUI selected_item_text;

    protected int currentionOption = 0;
    private T selected;

    protected virtual void OnEnable()
    {
        
    }

    private void Reset()
    {
        // Editor Reset callback that assigns the first TextMeshPro label found in the children, so
        // the field is filled when the component is added.
        selected_item_text = GetComponentInChildren<TextMeshProUGUI>();
    }

    public virtual void NextOption()
    {
        currentSelection++;
        // Wraps past the last option back to index 0. With three options, index 2 followed by Next
        // gives 0.
        if (currentSelection >= options.Count)
        {
            currentSelection = 0;
        }
        UpdateSelection(options[currentSelection]);
    }

    public virtual void PreviousOption()
    {
        currentSelection--;
        // Wraps below zero to the last index. With three options, Previous from 0 gives 2.
        if (currentSelection < 0)
        {
            currentSelection = options.Count - 1;
        }
        UpdateSelection(options[currentSelection]);
    }

    public virtual void SetSelection(T toSelect)
    {
        for (int i = 0; i < options.Count; i++)
        {
            // Matches with Equals, so the first equal option wins. If none matches, the index, the
            // label and the event all stay unchanged.
            if(options[i].Equals(toSelect))
            {
                currentSelection = i;
                UpdateSelection(options[currentSelection]);
                break;
            }
        }
    }

    public virtual void SetSelectionSilent(T toSelect)
    {
        for (int i = 0; i < options.Count; i++)
        {
            if (options[i].Equals(toSelect))
            {
                currentSelection = i;
                // Updates only the label and skips OnOptionSelected, so the displayed value can be
                // set without notifying listeners.
                selected_item_text.text = GetDisplayString(toSelect);
                break;
            }
        }
    }

    protected virtual void UpdateSelection(T selection)
    {
        selected_item_text.text = GetDisplayString(selection);
        //Update Selection.
        OnOptionSelected?.Invoke(selection);
    }

    /// <summary>
    /// Override this if you need a custom string output for the particular type. Could be used for localisation.
    /// </summary>
    protected virtual string GetDisplayString(T selection)
    {
        return selection.ToString();
    }

    public virtual T GetCurrentSelection()
    {
        // Reads the option at the stored index, so options must be non-empty and currentSelection
        // must be in range.
        return options[currentSelection];
    }

    public void SetOptions(List<T> newOptions)
    {
        // Replaces the list reference but keeps the old index and label, even if that index lies
        // beyond the new list.
        options = newOptions;
    }
}
