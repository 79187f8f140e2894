using UnityEngine;

public class LateUpdateParticleSystem : MonoBehaviour
{
    [SerializeField] private float speed = 1f;
    private ParticleSystem particleSystem;
    [SerializeField]
    private bool effectChilden = false;
    private bool isPlaying;

    private void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Steps the system by hand after other updates, scaled by speed. After Stop it keeps stepping
    /// while any particle remains, so existing particles finish.
    /// </summary>
    private void LateUpdate()
    {
        if (isPlaying || particleSystem.particleCount > 0)
        {
            particleSystem.Simulate(Time.deltaTime * speed, effectChilden, false, false);
        }
    }

    public void Play()
    {
        isPlaying = true;
        ParticleSystem.EmissionModule em = particleSystem.emission;
        em.enabled = true;
    }

    public void Stop()
    {
        isPlaying = false;
        ParticleSystem.EmissionModule em = particleSystem.emission;
        em.enabled = false;
    }
}
