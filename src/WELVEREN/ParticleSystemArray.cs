/*
 * Applies play, stop, emission, frame-by-frame simulation and deactivation to every particle
 * system in one serializable array. Simulate only advances the systems after
 * SetSimulationActive(true), and the owner must call it once per frame.
 */
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class ParticleSystemArray
    {
        public ParticleSystem[] particles;
        /// <summary>
        /// Needs at least one element.
        /// </summary>
        public Transform transform => particles[0].transform;
        private bool simulate = false;

        private ParticleSystem.EmissionModule emissionCache;

        public bool IsNull()
        {
            // Reports an empty array; a null array would throw instead.
            return particles.Length == 0;
        }

        public ParticleSystemArray(ParticleSystem[] newParticles)
        {
            particles = newParticles;
        }

        public void Play(bool force = false)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                // With force set, already playing systems restart too.
                if (!particles[i].isPlaying || force)
                {
                    particles[i].Play();
                }
            }
        }

        public void Stop()
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i].isPlaying)
                {
                    particles[i].Stop();
                }
            }
        }

        public void SetEmission(bool enableEmission)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                // EmissionModule is a struct handle, so setting enabled on this copy changes the
                // particle system itself.
                emissionCache = particles[i].emission;
                emissionCache.enabled = enableEmission;
            }
        }

        public void Simulate()
        {
            if (!simulate)
                return;

            for (int i = 0; i < particles.Length; i++)
            {
                // Advances each system by one frame's time without children, without restarting,
                // and without fixed time steps.
                particles[i].Simulate(Time.deltaTime, false, false, false);
            }
        }

        public void SetSimulationActive(bool active)
        {
            simulate = active;
        }

        public void Deactive()
        {
            for (int i = 0; i < particles.Length; i++)
            {
                // Hides the GameObjects rather than only stopping emission.
                particles[i].gameObject.SetActive(false);
            }
        }
    }
}
