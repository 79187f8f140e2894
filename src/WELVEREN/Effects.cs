/*
 * Drives a character's visual and sound effects: particle systems for smoke, gas, farts, bubbles,
 * poop, flames and hits, plus the drink and pour liquid mesh. Set binds the character to the poop
 * particle helpers and the particle colliders and must run before LateUpdate. Each LateUpdate
 * positions the liquid mesh, ends a timed quick poop, simulates the poop effect and matches the
 * drink animator speed to the character's animator. Effects start through PlayEffector or
 * dedicated start/stop pairs, and PlayEffector can schedule a stop through a coroutine run on the
 * character.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class Effects : CharacterSubClass
    {
        public WELVERENParticleCollider[] particleColliders;
        public Animator drinkAnimator;
        public ParticleSystem smoke;
        public ParticleSystem gas;
        public ParticleSystem fart;
        public ParticleSystem bubble;
        public ParticleSystemArray flamePoopEffect;

        public enum EffectType
        {
            NONE,
            Smoke,
            Gas,
            Vape,
            Fart,
            Bubble,
            FlammablePoo,
            Burp
        }

        public SkinnedMeshRenderer drinkMesh;
        public Transform drinkEffectStart;
        public Transform drinkEffectMid;
        public Transform drinkEffectEnd;

        [HideInInspector]
        public Character myCharacter;
        /// <summary>
        /// Suffix added to the character type name to form the fart sound key.
        /// </summary>
        readonly string fartSound = "_Fart";

        readonly string daddyBurpSound = "OP_Daddy_Burp";
        readonly string babyBurpSound = "OP_Baby_Burp";

        public ParticleSystemArray fireEffect;
        public ParticleSystemArray hitEffect;

        public Collider fireCollider;

        [HideInInspector]
        public Drinkable updateDrinkEffect;

        public Transform pourStart;
        public Transform pourEnd;
        /// <summary>
        /// The poop particle helpers are optional, but particleColliders must not be null because
        /// its Length is read and every entry is bound.
        /// </summary>
        public void Set(Character newCharacter)
        {
            myCharacter = newCharacter;
            if (poopParticles != null)
            {
                poopParticles.SetCharacter(newCharacter);
            }
            if (flamePoopParticles != null)
            {
                flamePoopParticles.SetCharacter(newCharacter);
            }
            for (int i = 0; i < particleColliders.Length; i++)
            {
                particleColliders[i].SetCharacter(myCharacter);
            }
        }

        /// <summary>
        /// Euler offset applied after the middle liquid transform is aimed at the mouth or camera.
        /// </summary>
        Vector3 liquidoffset = new Vector3(0, -90, -90);

        public void SmallShock(Vector3 shockPos)
        {
        }

        /// <summary>
        /// After the wait only Smoke is stopped; any other type ends without an effect.
        /// </summary>
        IEnumerator StopEffectAfter(EffectType type, float timer)
        {
            yield return new WaitForSeconds(timer);
            if (type == EffectType.Smoke)
            {
                smoke.Stop();
            }
        }

        EffectType recentType;
        /// <summary>
        /// Records the type for GetRecentEffect, then plays the matching effect. Fart also scores 2
        /// party points under "Toot" and plays the character type name plus "_Fart", e.g.
        /// "Baby_Fart". Vape, FlammablePoo and NONE play nothing here.
        /// </summary>
        public void PlayEffector(EffectType type, float length = -1)
        {
            recentType = type;
            if (type == EffectType.Smoke)
            {
                if (smoke != null)
                {
                    smoke.Play();
                }
            }
            else if (type == EffectType.Gas)
            {
                gas.Play();
            }
            else if (type == EffectType.Fart)
            {
                fart.Play();
                GameMode.ScorePointPartyPoints(myCharacter, 2, "Toot");
                myCharacter.PlaySound(myCharacter.characterType.ToString() + fartSound, false, null);
            }
            else if (type == EffectType.Bubble)
            {
                bubble.Play();
            }
            else if (type == EffectType.Burp)
            {
                myCharacter.PlaySound(myCharacter.characterType == CharacterType.Baby ? babyBurpSound : daddyBurpSound, false, null);
            }

            // A length of -1 means no automatic stop; any other value starts StopEffectAfter on
            // the character.
            if (length != -1)
            {
                myCharacter.StartCoroutine(StopEffectAfter(type, length));
            }
        }

        public void StopEffector(EffectType type)
        {
            if (type == EffectType.Smoke)
            {
                if (smoke != null)
                {
                    smoke.Stop();
                }
            }
            if (type == EffectType.Gas)
            {
                gas.Stop();
            }
        }

        public EffectType GetRecentEffect()
        {
            return recentType;
        }

        public KetchupParticle poopParticles;
        public KetchupParticle flamePoopParticles;
        public ParticleSystemArray poopEffect;

        public void LateUpdate()
        {
            UpdateDrinkEffectPos();

            // The pour update runs after the drink update, so when both are active the pour
            // positions win.
            UpdatePourEffect();

            QuickPoopUpdate();

            if (!poopEffect.IsNull())
            {
                poopEffect.Simulate();
            }
            drinkAnimator.speed = myCharacter.animController.GetAnimatorSpeed();
        }

        /// <summary>
        /// While a drinkable is set, stretches the liquid from its spout to the mouth in third
        /// person, or to a point 0.2 units below the camera in first person, and shows the mesh.
        /// </summary>
        void UpdateDrinkEffectPos()
        {
            if (updateDrinkEffect)
            {
                drinkEffectStart.rotation = updateDrinkEffect.spoutRot.rotation;
                drinkEffectStart.position = updateDrinkEffect.spoutPos.position;
                if (myCharacter.cameras.GetMode() == Cameras.Mode.ThirdPerson)
                {
                    drinkEffectMid.rotation = (Quaternion.LookRotation(myCharacter.bodyParts.mouthPos.position - drinkEffectMid.position)) * Quaternion.Euler(liquidoffset);
                    drinkEffectEnd.rotation = myCharacter.bodyParts.mouthPos.rotation;
                    drinkEffectEnd.position = myCharacter.bodyParts.mouthPos.position;
                }
                else
                {
                    drinkEffectMid.rotation = (Quaternion.LookRotation(myCharacter.cameras.GetCurrentPosition() - drinkEffectMid.position)) * Quaternion.Euler(liquidoffset);
                    drinkEffectEnd.rotation = myCharacter.cameras.GetCurrentRotation();
                    drinkEffectEnd.position = myCharacter.cameras.GetCurrentPosition() - myCharacter.cameras.GetCurrentUpVector() * 0.2f;
                }
                drinkMesh.enabled = true;
            }
        }

        /// <summary>
        /// Lays the liquid straight from pourStart to pourEnd, with the middle transform halfway
        /// between them and rotated like the start.
        /// </summary>
        void UpdatePourEffect()
        {
            if (pourStart && pourEnd)
            {
                drinkEffectStart.position = pourStart.position;
                drinkEffectStart.rotation = pourStart.rotation;

                drinkEffectEnd.position = pourEnd.position;
                drinkEffectEnd.rotation = pourEnd.rotation;

                drinkEffectMid.position = Vector3.Lerp(pourStart.position, pourEnd.position, .5f);
                drinkEffectMid.rotation = pourStart.rotation;
                drinkMesh.enabled = true;
            }
        }

        /// <summary>
        /// A null start hides the liquid mesh; a non-null pair is drawn by UpdatePourEffect on
        /// every LateUpdate.
        /// </summary>
        public void SetPourPoints(Transform start, Transform end)
        {
            pourStart = start;
            pourEnd = end;

            if (start == null)
            {
                drinkMesh.enabled = false;
            }
        }

        public void StopPouring()
        {
        }

        float quickPoopTime;
        /// <summary>
        /// Counts the quick poop timer down and stops the effect on the frame it reaches zero, e.g.
        /// 0.1 s at 60 fps lasts about 6 frames.
        /// </summary>
        void QuickPoopUpdate()
        {
            if (quickPoopTime > 0)
            {
                quickPoopTime -= Time.deltaTime;
                if (quickPoopTime <= 0)
                {
                    poopEffect.Stop();
                }
            }
        }

        public void QuickPoop()
        {
            poopEffect.Play(false);
            quickPoopTime = .1f;
        }

        /// <summary>
        /// Starting turns emission and simulation on; PoopLoopStop stops the effect and turns
        /// emission off without changing the simulation flag.
        /// </summary>
        public void PoopLoopStart()
        {
            poopEffect.Play(false);
            poopEffect.SetEmission(true);
            poopEffect.SetSimulationActive(true);
        }


        public void PoopLoopStop()
        {
            poopEffect.Stop();
            poopEffect.SetEmission(false);
        }

        [SerializeField]
        ParticleSystem dooDooDashEffect;

        public void DooDooDashStart()
        {
            dooDooDashEffect.Play();
        }
        public void DooDooDashStop()
        {
            dooDooDashEffect.Stop();
        }

        public void FlamePoopLoopStart()
        {
            flamePoopEffect.Play(false);
            flamePoopEffect.SetEmission(true);
            flamePoopEffect.SetSimulationActive(true);
        }

        public void FlamePoopLoopStop()
        {
            flamePoopEffect.Stop();
            flamePoopEffect.SetEmission(false);
        }

        /// <summary>
        /// Moves the hit effect to the given point before playing it.
        /// </summary>
        public void PlayHitEffectRPC(Vector3 position)
        {
            hitEffect.transform.position = position;
            hitEffect.Play(false);
        }
    }
}
