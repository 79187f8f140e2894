// Stand-in for Unity's ParticleSystem (UnityEngine.ParticleSystemModule): play state, module settings and a real particle list; nothing is simulated or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        internal Vector3 point;

        public Vector3 intersection => point;
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            // Unlike Unity, which reports contacts from its simulation, this returns only the
            // points given to the last Collide call, and only for the object passed there; any
            // other object gives 0 and an emptied list.
            if (go == null || go != ps.hitObject) return 0;
            foreach (Vector3 p in ps.hitPoints) collisionEvents.Add(new ParticleCollisionEvent { point = p });
            return collisionEvents.Count;
        }
    }

    public sealed class ParticleSystem : Component
    {
        private bool playing;
        private List<Particle> particles = new List<Particle>();
        private int maxParticles = 1000;
        private float rate = 10f;
        private bool emitting = true;
        private MinMaxGradient startColor = new MinMaxGradient(Color.white);
        internal GameObject hitObject;
        internal Vector3[] hitPoints = new Vector3[0];

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            private readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public int maxParticles
            {
                get => ps.maxParticles;
                set => ps.maxParticles = value;
            }

            public MinMaxGradient startColor
            {
                get => ps.startColor;
                set => ps.startColor = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled
            {
                get => ps.emitting;
                set => ps.emitting = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => ps.rate;
                set => ps.rate = value.constant;
            }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => playing;
        public int particleCount => particles.Count;

        public float emissionRate
        {
            get => rate;
            set => rate = value;
        }

        private ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren)) s.playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren)) s.playing = false;
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren)) s.particles.Clear();
        }

        /// <summary>
        /// No time passes here: t and fixedTimeStep are ignored, and each system is only cleared
        /// (when restart is set) and stopped, whereas Unity advances it by t and leaves it paused.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                if (restart) s.particles.Clear();
                s.playing = false;
            }
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                // Unlike Unity, new particles take only the transform position and a fixed
                // lifetime of 5, with no start velocity or other module settings.
                particles.Add(new Particle { position = transform.position, remainingLifetime = 5f });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            foreach (Particle p in new ArraySegment<Particle>(particles, 0, size))
            {
                if (p.remainingLifetime > 0f && this.particles.Count < maxParticles) this.particles.Add(p);
            }
        }

        // Stand-in only: the host or a test delivers a particle collision with other at these points.
        public void Collide(GameObject other, params Vector3[] intersections)
        {
            hitObject = other;
            hitPoints = intersections;
            gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
            other.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
