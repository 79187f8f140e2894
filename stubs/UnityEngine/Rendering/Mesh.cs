// Stand-in for Unity's Mesh and MeshFilter (UnityEngine.CoreModule): the filter keeps the mesh it is given.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
