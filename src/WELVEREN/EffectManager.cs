using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELVEREN
{
    /// <summary>
    /// Pools effects by their concrete type. The counter tracks how many are currently stored.
    /// </summary>
    public class EffectManager : MonoBehaviour
    {
        public static EffectManager instance;
        [SerializeField] private int totalPooledObjects;
        public Photon.Pun.PhotonView phoView;

        public Dictionary<Type, Stack<Effect>> pool;
        public Effect toTest;

        public Fire fire;

        private void Awake()
        {
            // Only the first instance is registered. Later ones still run but are not what Effect
            // and other callers reach.
            if (instance == null)
                instance = this;
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += ClearPools;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= ClearPools;
        }

        private void ClearPools(Scene scene, LoadSceneMode load)
        {
            // Pooled objects left over from the previous scene are dropped by replacing the
            // dictionary. This also creates the first dictionary, so the first scene load must
            // happen before any spawn or pool call.
            pool = new Dictionary<Type, Stack<Effect>>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Spawn an effect from the pool if available otherwise create a new one.
        /// </summary>
        /// <param name="e"> The effect you want to spawn </param>
        public Effect SpawnEffect(Effect e)
        {
            if(e == null)
            {
                Debug.LogError("CANT SPAWN NULL EFFECT");
                return null;   
            }

            // The lookup uses the prefab's runtime type, which matches the key that
            // Effect.SetState uses when it returns an instance.
            if(pool.ContainsKey(e.GetType()) && pool[e.GetType()].Count > 0)
            {
                Effect r = pool[e.GetType()].Pop();
                r.Activate();
                totalPooledObjects -= 1;
                return r;                
            }

            // New instances are not counted and are not parented under the manager until they are
            // pooled.
            Effect newEffect = Instantiate(e.gameObject).GetComponent<Effect>();
            return newEffect;
        }

        /// <summary>
        /// Adds the effect to the designated pool.
        /// </summary>
        /// <param name="type">Type of the designated pool</param>
        /// <param name="effect">The effect to add to the pool</param>
        public void AddToPool(Type type, Effect effect)
        {
            if(pool.ContainsKey(type))
            {
                // Pooled effects are moved under the manager, so they leave the caller's hierarchy
                // while inactive.
                effect.transform.parent = transform;
                pool[type].Push(effect);
            }
            else
            {
                effect.transform.parent = transform;
                pool.Add(type, new Stack<Effect>());
                pool[type].Push(effect);
            }

            totalPooledObjects += 1;
        }
    }
}
