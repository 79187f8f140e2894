/*
 * Marks a collider's object with a material kind set in the inspector and exposes it read-only.
 */
using UnityEngine;

public class ColliderMaterialType : MonoBehaviour
{
    public enum Type
    {
        None,
        Metal,
        Wood
    };

    [SerializeField]
    private Type type;

    public Type MaterialType
    {
        get
        {
            return type;
        }
    }
}
