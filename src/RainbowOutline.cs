using UnityEngine;
using UnityEngine.UI;

public class RainbowOutline : MonoBehaviour
{
    public float speed = 0.1f;
    public float brightness = 1f;
    public float saturation = 1f;

    private Outline outline;

    // Start is called before the first frame update
    void Start()
    {
        outline = GetComponent<Outline>();
    }

    // Update is called once per frame
    void Update()
    {
        // Same hue sweep as RainbowImage, applied to the Outline effect colour.
        outline.effectColor = HSBColor.ToColor(new HSBColor(Mathf.PingPong(Time.time * speed, 1f), saturation, brightness));
    }
}
