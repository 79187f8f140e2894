// Stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing): profiles and effect settings kept; no effect is rendered.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
    }

    [Serializable]
    public class BloomModel : PostProcessingModel
    {
    }

    [Serializable]
    public class MotionBlurModel : PostProcessingModel
    {
    }

    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
        }

        public Settings settings { get; set; }
    }

    [Serializable]
    public class ChromaticAberrationModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;
        }

        public Settings settings { get; set; } = new Settings { intensity = 0.1f };
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public Color color;
            public float intensity;
        }

        public Settings settings { get; set; } = new Settings { color = Color.black, intensity = 0.45f };
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public BloomModel bloom = new BloomModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public VignetteModel vignette = new VignetteModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
