/*
 * Declares inspector-set fields for asset bundle loading: a static instance slot, the loaded
 * bundles and their tags, a version string, and the text and progress bar for loading UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class AssetBundleLoader : MonoBehaviour
{
    public static AssetBundleLoader instance;
    public AssetBundle[] bundles;
    public string iOSVersion = "1.63";
    public Text loadingText;
    public string[] bundleTags;

    public RectTransform progressBar;
}
