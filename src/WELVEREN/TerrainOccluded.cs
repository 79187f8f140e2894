/*
 * Extends static occlusion to a terrain. It sets detailObjectDistance to 0 while hidden and
 * restores normalObjectDistance when shown.
 */
using UnityEngine;

namespace WELVEREN
{
    public class TerrainOccluded : StaticOccluded
    {
        [SerializeField] private float normalObjectDistance = 80;
        [SerializeField] public Terrain terrain;

        protected override void SetRenderActive(bool state, bool viaCharacter)
        {
            base.SetRenderActive(state, viaCharacter);
            // Runs every frame even when the base call returns early, so the terrain setting is
            // reapplied each time.
            if (!state) terrain.detailObjectDistance = 0;
            else terrain.detailObjectDistance = normalObjectDistance;
        }
    }
}
