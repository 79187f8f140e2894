using UnityEngine;

/// <summary>
/// Scrolls the material's main texture offset each frame, and the normal map too when animateNormal
/// is set.
/// </summary>
public class TextureAnimate : MonoBehaviour
{
    Vector2 curOffset = Vector2.zero;
    [SerializeField] Vector2 offsetSpeed;
    public Vector2 OffsetSpeed
    {
        get
        {
            return offsetSpeed;
        }
    }
    Material mat;
    string mainTex = "_MainTex"; //property name
    string bumpMap = "_BumpMap";
    public bool animateNormal;

    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material hands back a per-renderer copy, so these offsets don't move other
        // objects sharing the asset.
        mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // Offset accumulates with frame time, so speed is in UV units per second at any frame
        // rate.
        curOffset += offsetSpeed * Time.deltaTime;
        mat.SetTextureOffset(mainTex, curOffset);
        if (animateNormal)
            mat.SetTextureOffset(bumpMap, curOffset);
    }

    public void SetOffsetSpeed(float x, float y)
    {
        offsetSpeed.x = x;
        offsetSpeed.y = y;
    }

}
