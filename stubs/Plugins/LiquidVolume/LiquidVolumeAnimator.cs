// Stand-in for the liquid volume shader animator (LiquidVolumeAnimator): the fill level and its mesh are kept; nothing is animated.
using UnityEngine;

public class LiquidVolumeAnimator : MonoBehaviour
{
    public MeshRenderer Mesh;
    public float level;
}
