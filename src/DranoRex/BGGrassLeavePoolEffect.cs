/*
 * Plain data record: an effect GameObject, a float time and an integer layer.
 */
namespace DranoRex
{
    using UnityEngine;

    public class BGGrassLeavePoolEffect
    {
        public GameObject effect;
        public float backTime;
        public int layer;
    }
}
