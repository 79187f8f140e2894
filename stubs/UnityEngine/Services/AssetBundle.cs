// Stand-in for Unity's AssetBundle (UnityEngine.AssetBundleModule): src only holds references to bundles.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
    }
}
