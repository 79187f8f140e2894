/*
 * Numeric selector that treats currentSelection itself as the value instead of an index into
 * options. It steps by incrementAmount between min and max and wraps at the ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WELVEREN;
using UnityEngine.Events;

public class IntSelection : ArrowSelection<int>
{
    public int min = 0;
    public int max = 999;
    public int incrementAmount = 1;
    public bool zeroIsInfinity = true;

    public override void NextOption()
    {
        // An overshoot wraps to min instead of carrying the remainder. With max 10, step 3 and
        // value 9, Next gives 12, which becomes min.
        currentSelection += incrementAmount;
        if (currentSelection > max)
        {
            currentSelection = min;
        }

        UpdateSelection(currentSelection);
    }

    public override void PreviousOption()
    {
        // An undershoot likewise jumps straight to max.
        currentSelection -= incrementAmount;
        if (currentSelection < min)
        {
            currentSelection = max;
        }

        UpdateSelection(currentSelection);
    }

    public override void SetSelection(int toSelect)
    {
        currentSelection = toSelect;
        // Out-of-range input is clamped instead of wrapped. With the defaults, 1200 becomes 999
        // and -5 becomes 0.
        currentSelection = Mathf.Clamp(currentSelection, min, max);
        UpdateSelection(currentSelection);
    }

    public override void SetSelectionSilent(int toSelect)
    {
        currentSelection = toSelect;
        currentSelection = Mathf.Clamp(currentSelection, min, max);
        selected_item_text.text = GetDisplayString(currentSelection);
    }

    protected override string GetDisplayString(int selection)
    {
        // Zero always shows as "Infinite"; other values use their plain number.
        if (selection == 0)
            return "Infinite";
        return base.GetDisplayString(selection);
    }

    public override int GetCurrentSelection()
    {
        // Returns the stored number directly, since the options list plays no part here.
        return currentSelection;
    }
}
