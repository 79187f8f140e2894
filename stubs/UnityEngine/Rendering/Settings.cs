// Stand-in for Unity's Graphics, RenderSettings and QualitySettings (UnityEngine.CoreModule): settings kept; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows, bool useLightProbes)
        {
        }
    }

    public static class RenderSettings
    {
        static RenderSettings()
        {
            EngineLoop.OnReset += Defaults;
            Defaults();
        }

        private static void Defaults()
        {
            skybox = null;
            sun = null;
            ambientMode = AmbientMode.Skybox;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f);
        }

        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }

        public static Color ambientLight
        {
            get => ambientSkyColor;
            set => ambientSkyColor = value;
        }
    }

    public static class QualitySettings
    {
        static QualitySettings()
        {
            EngineLoop.OnReset += Defaults;
            Defaults();
        }

        private static void Defaults()
        {
            vSyncCount = 1;
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.Medium;
            masterTextureLimit = 0;
            resolutionScalingFixedDPIFactor = 1f;
        }

        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static int masterTextureLimit { get; set; }
        public static float resolutionScalingFixedDPIFactor { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3
    }

    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
