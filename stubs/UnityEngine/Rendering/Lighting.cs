// Stand-in for Unity's Light, Projector, ReflectionProbe and Terrain (UnityEngine.CoreModule, TerrainModule): settings kept; nothing is lit, projected, captured or drawn.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public sealed class ReflectionProbe : Behaviour
    {
        public int importance { get; set; } = 1;
        public float intensity { get; set; } = 1f;
    }

    public sealed class Terrain : Behaviour
    {
        public float detailObjectDistance { get; set; } = 80f;
    }
}
