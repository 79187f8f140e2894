/*
 * Arrow selector over five shadow quality levels. VeryHigh is shown as "Very High" and every other
 * level by its enum name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowSelect : ArrowSelection<ShadowSelect.WELVERENShadow>
{
    public enum WELVERENShadow { VeryHigh, High, Medium, Low, Off }

    protected override string GetDisplayString(WELVERENShadow selection)
    {
        if (selection == WELVERENShadow.VeryHigh)
        {
            return ("Very High");
        }
        return base.GetDisplayString(selection);
    }

}
