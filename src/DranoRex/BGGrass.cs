/*
 * Enums that select the grass cut scope (all layers or one), the cut shape, and when grass
 * processing runs.
 */
using UnityEngine;

using UnityEngine.Rendering;

namespace DranoRex
{
    public enum BGGrassCutTpye
    { 
        AllLayers,
        OneLayer
    }

    public enum BGGrassCutShape
    { 
        Circle,
        Sector,
        Rect
    }

    public enum BGGrassProcessingType
    {
        OnEnable,
        Update,
        LateUpdate,
        Manual
    }
}
