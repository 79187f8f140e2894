// Stand-in for the Spine runtime's SkeletonGraphic (Spine.Unity): a UI graphic whose colour is kept; no skeleton is animated or drawn.
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : Graphic
    {
    }
}
