using Spine.Unity;
using UnityEngine;
namespace WELVEREN
{
    /// <summary>
    /// Fields for a Spine animation; Start has an empty body, so nothing plays here.
    /// </summary>
    public class PlaySpineGraphicAnimation : MonoBehaviour
    {
        public int trackIndex = 1;
        public bool loop = true;
        public string animationToPlay;

        // Start is called before the first frame update
        void Start()
        {
        } 
    }
}
