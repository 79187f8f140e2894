/*
 * Arrow selector over integer anti-aliasing sample counts. Zero is shown as "Off" and any other
 * value gets an "x" suffix, so 4 reads "4x".
 */
using UnityEngine;
using UnityEngine.UI;

public class AntiAliasingSelect : ArrowSelection<int>
{
    protected override string GetDisplayString(int selection)
    {
        switch (selection)
        {
            default:
                return selection.ToString() + "x";
            case 0:
                return "Off";
        }
    }
}
