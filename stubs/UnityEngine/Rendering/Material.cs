// Stand-in for Unity's Material, MaterialPropertyBlock and Shader (UnityEngine.CoreModule): shader properties kept by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [NonSerialized] internal Renderer owner;
        private Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string name) => values.TryGetValue(name, out object v) && v is Color c ? c : default;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => values[name + "_ST"] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();

        public MaterialPropertyBlock()
        {
        }

        internal MaterialPropertyBlock(MaterialPropertyBlock source)
        {
            values = new Dictionary<string, object>(source.values);
        }

        public void SetColor(string name, Color value) => values[name] = value;
    }

    public sealed class Shader : Object
    {
    }
}
