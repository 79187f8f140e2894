/*
 * Keeps fires as particles with maximum lifetime in one particle system, each paired with a pooled
 * effect zone at the same spot, and restarts the system whenever it stops playing. AddFire writes
 * a particle into the next slot of a persistent array and pushes the whole array; ExtinguishFire
 * reads the live particles back, removes the fire's slot by shifting later ones down, and returns
 * its zone to the pool. Key 0 adds a fire one unit further along x and key 1 puts out the next
 * fire by id, starting from 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class FireSystem : MonoBehaviour
    {
        public ParticleSystem fire;
        ParticleSystem.Particle[] particles;
        private int currentFireCount;
        private int toExtinguish;

        public EffectZone fireZonePrefab;
        Stack<EffectZone> pooledZones = new Stack<EffectZone>();
        List<EffectZone> zones = new List<EffectZone>();
        /// <summary>
        /// Ids of fires still burning, in the order they were lit; ids come from currentFireCount
        /// and are never reused.
        /// </summary>
        List<int> liveFires = new List<int>();

        Vector3 firePos = new Vector3(0, 1, 0);

        void Awake()
        {

        }

        void Update()
        {
            if(!fire.isPlaying)
            {
                fire.Play();
            }
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                firePos.x += 1;
                AddFire(firePos);
            } else if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                ExtinguishFire(toExtinguish);
            }
        }

        public void AddFire(Vector3 position)
        {
            if(particles == null)
            {
                // Allocated once, at the system's maximum particle count.
                particles = new ParticleSystem.Particle[fire.main.maxParticles];
            }
            particles[currentFireCount].velocity = Vector3.zero;
            particles[currentFireCount].angularVelocity = 0;
            particles[currentFireCount].rotation = 0;
            particles[currentFireCount].position = position;
            // Maximum lifetime keeps a fire burning until ExtinguishFire ends it.
            particles[currentFireCount].remainingLifetime = float.MaxValue;
            fire.SetParticles(particles);

            EffectZone zone = GetZone();
            zone.transform.position = position;
            zone.gameObject.SetActive(true);
            zones.Add(zone);
            liveFires.Add(currentFireCount);

            currentFireCount++;
        }
        public void ExtinguishFire(int id)
        {
            // Refreshes the array from the live particles before the fire's slot is removed; the count is
            // logged.
            int count = fire.GetParticles(particles);
            Debug.Log(count);
            int index = liveFires.IndexOf(id);
            if (index < 0)
            {
                return;
            }
            // With particles A B C and B at index 1, C moves to index 1 and only the first two are
            // handed back below.
            for (int i = index; i < count - 1; i++)
            {
                particles[i] = particles[i + 1];
            }
            // A negative remaining lifetime makes the system remove the particle on its next
            // update; stale copies past the live ones die too, so AddFire cannot revive them.
            for (int i = count - 1; i < currentFireCount; i++)
            {
                particles[i].remainingLifetime = -1;
            }
            fire.SetParticles(particles, count - 1);
            liveFires.RemoveAt(index);
            // zones is indexed by id, not by live position, because entries are never removed from
            // it.
            zones[id].gameObject.SetActive(false);
            pooledZones.Push(zones[id]);

            Debug.Log("Extinguishing.");
            toExtinguish++;
        }

        EffectZone GetZone()
        {
            if(pooledZones.Count == 0)
            {
                return Instantiate(fireZonePrefab);
            }
            else
            {
                return pooledZones.Pop();
            }
        }

        public void RemoveParticle()
        {
             
        }
    }
}
