// Stand-in for the HSBColor utility: a hue/saturation/brightness colour converted to RGB with the standard formula.
using UnityEngine;

public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        a = 1f;
    }

    public static Color ToColor(HSBColor hsb)
    {
        float h = Mathf.Repeat(hsb.h, 1f) * 6f, s = Mathf.Clamp01(hsb.s), v = Mathf.Clamp01(hsb.b);
        int sector = Mathf.FloorToInt(h) % 6;
        float f = h - Mathf.Floor(h), p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p, hsb.a);
            case 1: return new Color(q, v, p, hsb.a);
            case 2: return new Color(p, v, t, hsb.a);
            case 3: return new Color(p, q, v, hsb.a);
            case 4: return new Color(t, p, v, hsb.a);
            default: return new Color(v, p, q, hsb.a);
        }
    }
}
