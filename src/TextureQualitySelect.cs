/*
 * Integer selector that labels texture levels 0 to 3 as 100%, 50%, 25% and 12.5%, each half the
 * one before. Any other value shows an empty label.
 */
using UnityEngine;

public class TextureQualitySelect : ArrowSelection<int>
{
    protected override string GetDisplayString(int selection)
    {
        if (selection == 0)
        {
            return "100%";
        }
        if (selection == 1)
        {
            return "50%";
        }
        if (selection == 2)
        {
            return "25%";
        }
        if (selection == 3)
        {
            return "12.5%";
        }
        return string.Empty;
    }
}
