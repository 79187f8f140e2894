namespace DranoRex
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Serializable so each layer can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class BGGrassCutEffectLayerInfo
    {
        public GameObject effectTemplate;

        /// <summary>
        /// 단계별 낙엽 유지 시간
        /// </summary>
        public float life = 2f;
    }
}
