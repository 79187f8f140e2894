using UnityEngine;
using UnityEngine.UI;

public class RainbowImage : MonoBehaviour
{
    public float speed = 0.1f;
    public float brightness = 1f;
    public float saturation = 1f;

    private Image img;

    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();    
    }

    // Update is called once per frame
    void Update()
    {
        // PingPong sweeps hue 0 to 1 and back instead of wrapping, so there is no jump from the
        // last hue to the first.
        img.color = HSBColor.ToColor(new HSBColor(Mathf.PingPong(Time.time * speed, 1f), saturation, brightness));
    }
}
