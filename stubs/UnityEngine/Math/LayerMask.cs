// Stand-in for Unity's LayerMask (UnityEngine.CoreModule): a bit mask over the project's 32 named layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Layer names are a fixed table in this stub; Unity reads them from the project's layer
        /// settings.
        /// </summary>
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Outline", "MoveCamera", "Terrain", "Furniture", "Ragdoll", "HideFromPlayer1FPS", "HideFromPlayer2FPS", "HideFromPlayer3FPS",
            "HideFromPlayer4FPS", "ItemOnly", "ItemandCharacterOnly", "PhoneMenu", "Item", "Character", "ThrownItem", "Ignoreall",
            "UndetactableTrigger", "CharacterOnly", "IgnoreRagdoll", "IgnoreItem", "Shard", "Trigger", "ItemandCharacterandRagdoll", "Overlay"
        };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
