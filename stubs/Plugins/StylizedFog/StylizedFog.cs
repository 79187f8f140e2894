// Stand-in for the Stylized Fog image effect (global StylizedFog, as src names it): gradient settings kept; no fog is drawn.
using UnityEngine;

public class StylizedFog : MonoBehaviour
{
    public enum StylizedFogGradient
    {
        Custom
    }

    public StylizedFogGradient gradientSource;
    public Gradient rampGradient = new Gradient();

    public void UpdateTextures()
    {
    }
}
