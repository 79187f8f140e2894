/*
 * Stores a color as four floats so it can be serialized, and converts implicitly to and from
 * Color. The Color property caches the value built from those floats.
 */
using UnityEngine;

[System.Serializable]
public class SerializableColor {
    /// <summary>
    /// Defaults to opaque white.
    /// </summary>
    public float[] colorStore = new float[4]
    {
        1f,
        1f,
        1f,
        1f,
    };

    public Color Color {
        get {
            // The cache is rebuilt from colorStore while it equals Color.clear, so a stored
            // transparent black is rebuilt on every read.
            if(c == Color.clear) {
                c = new Color(colorStore[0], colorStore[1], colorStore[2], colorStore[3]);
            }
            return c;
        }
        set {
            colorStore = new float[4]{
                value.r,
                value.g,
                value.b,
                value.a
            };
            c = new Color(colorStore[0], colorStore[1], colorStore[2], colorStore[3]);
        }
    }

    private Color c = Color.clear;

    public static implicit operator Color(SerializableColor instance) {
        return instance.Color;
    }

    public static implicit operator SerializableColor(Color color) {
        // Goes through the setter, so colorStore and the cache are both filled.
        return new SerializableColor() { Color = color };
    }
}
