using UnityEngine;

/// <summary>
/// Cycles projector textures at the given frame rate and wraps to the first frame after the last.
/// </summary>
public class AnimatedProjector : MonoBehaviour
{
    public Texture2D[] frames;
    public float fps = 60; // frames per second
    int frameIndex;
    Projector projector;
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        projector = GetComponent<Projector>();
    }

    // Update is called once per frame
    void Update()
    {
        projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
        timer += Time.deltaTime;
        // The timer resets to zero rather than carrying the remainder, so at high fps frames can
        // run slower than the set rate.
        if(timer > 1.0f / fps)
        {
            frameIndex++;
            timer = 0;
            // Index reaches Length only right after the increment, so the array is never read past
            // its end.
            if (frameIndex == frames.Length)
            {
                frameIndex = 0;
            }
        }
    }
}
