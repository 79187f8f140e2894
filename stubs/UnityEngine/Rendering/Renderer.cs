// Stand-in for Unity's Renderer family (UnityEngine.CoreModule): keeps materials with Unity's instancing (material/materials copy on first read), flags and per-renderer values; draws nothing.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
            }
        }

        public Material material
        {
            get
            {
                if (shared.Length == 0) return null;
                return shared[0] = Own(shared[0]);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) shared[i] = Own(shared[i]);
                return (Material[])shared.Clone();
            }
            set => shared = value == null ? new Material[0] : (Material[])value.Clone();
        }

        private Material Own(Material m)
        {
            if (m == null || m.owner == this) return m;
            return new Material(m) { name = m.name + " (Instance)", owner = this };
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties == null ? null : new MaterialPropertyBlock(properties);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Dictionary<int, float> weights = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out float w) ? w : 0f;

        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public void Clear()
        {
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float widthMultiplier { get; set; } = 1f;
        public int numCapVertices { get; set; }

        public int positionCount
        {
            get => points.Length;
            set => System.Array.Resize(ref points, Mathf.Max(0, value));
        }

        public Vector3 GetPosition(int index)
        {
            if (index >= 0 && index < points.Length) return points[index];
            Debug.LogError("LineRenderer.GetPosition index out of bounds!");
            return Vector3.zero;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < points.Length) points[index] = position;
            else Debug.LogError("LineRenderer.SetPosition index out of bounds!");
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, points.Length);
            System.Array.Copy(points, positions, n);
            return n;
        }

        public void SetPositions(Vector3[] positions) => System.Array.Copy(positions, points, Mathf.Min(positions.Length, points.Length));
    }
}
