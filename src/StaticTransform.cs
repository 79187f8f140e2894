/*
 * Lazily creates one hidden GameObject and exposes its transform through static properties, so
 * every caller reads and writes the same shared transform state.
 */
using UnityEngine;

public class StaticTransform
{
    private static Transform m_transform;

    public static Transform transform
    {
        get
        {
            // Unity's bool conversion is false for destroyed objects, so the transform is
            // recreated after its GameObject is destroyed, such as on a scene unload.
            if (m_transform)
                return m_transform;

            m_transform = new GameObject("Static Transform").transform;
            // Hidden from the Hierarchy only; it is still created in the active scene.
            m_transform.gameObject.hideFlags = HideFlags.HideInHierarchy;

            return m_transform;
        }
    }

    public static Vector3 LocalPosition
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    public static Quaternion LocalRotation
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    public static Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public static Quaternion Rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public static Vector3 LocalScale
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    /// <summary>
    /// Reparenting affects every later user, since the shared transform then moves with its new
    /// parent.
    /// </summary>
    public static Transform Parent
    {
        get { return transform.parent; }
        set { transform.parent = value; }
    }
}
