/*
 * Parses text from the assigned input field, clamps it into the min to max range and writes the
 * result back, with a whole-number variant and a decimal variant.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClampInputFieldValue : MonoBehaviour
{
    public float min = 1f;
    public float max = 99f;
    public InputField field;

    public void ClampValue(string s)
    {
        int val = 1;
        
        if (int.TryParse(s, out val))
        {
            // min and max are truncated to int, so a min of 1.9 acts as 1. For example, "150" with
            // max 99 becomes "99".
            val = Mathf.Clamp(val, (int)min, (int)max);
        }
        else
        {
            // Text that won't parse, including empty text, resets to 1 whatever min is set to.
            val = 1;
        }

        field.text = "" + val;
    }

    public void ClampDecValue(string s)
    {
        float val = 1f;

        if(float.TryParse(s, out val))
        {
            val = Mathf.Clamp(val, min, max);
        }
        else
        {
            val = 1f;
        }

        field.text = "" + val;
    }
}
