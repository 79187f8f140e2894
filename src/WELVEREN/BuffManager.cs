/*
 * Applies and tracks the buffs on one character. Buff and BuffAdditive either refresh an existing
 * pooled instance of the same type or clone the given prefab, initialize it with the character and
 * activate it. Instances stay in pooledBuffs after deactivation, so later requests reuse them. HUD
 * updates happen only for the locally owned, non-bot character, the one case where Set assigns
 * buffHUD. Each requested buff type is also recorded toward a multi-buff achievement.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class BuffManager : MonoBehaviour
    {
        /// <summary>
        /// Distinct buff types seen so far, filled by ShouldRewardMultiBuffAchievement and not
        /// cleared by any method here.
        /// </summary>
        public List<System.Type> buffTypes = new List<System.Type>();
        /// <summary>
        /// Achievement identifier passed to WELVERENAchievementManager; it must match the registered
        /// name exactly.
        /// </summary>
        string HowDidWeGetHereAchIden = "Deez Buffs Make Me Go Nuts";

        public Transform buffPool;
        private Character myCharacter;
        /// <summary>
        /// Every instance this manager created, active or inactive; inactive ones are found again
        /// by GetPooledBuff instead of being instantiated anew.
        /// </summary>
        public List<Buff> pooledBuffs;
        private int buffcount = 0;
        /// <summary>
        /// Assigned only for the local, non-bot character and null for all others.
        /// </summary>
        private BuffHUD buffHUD;

        /// <summary>
        /// Must be called before any buff is added, since AddBuff hands myCharacter to each new
        /// instance. A pool list that already exists is kept.
        /// </summary>
        public void Set(Character myCharacter)
        {
            this.myCharacter = myCharacter;

            if(myCharacter.phoView.IsMine && !myCharacter.IsBot())
            {
                buffHUD = myCharacter.PlayerHUD.BuffHUD;
            }

           
            if (pooledBuffs == null)
                pooledBuffs = new List<Buff>();

        }

        /// <summary>
        /// If the type disallows multiples and a pooled instance exists, that instance is refreshed
        /// and returned. Its time changes only when the request exceeds what remains or is -1.
        /// Example: 3 s left and a request of 5 gives 8 for an additive type and 5 otherwise; a
        /// request of 2 leaves the 3 s unchanged.
        /// </summary>
        public virtual Buff Buff(Buff toAdd, float lifeTime = -1f)
        {
            // Runs before the pooling logic, so a mere refresh also counts the type toward the
            // achievement.
            ShouldRewardMultiBuffAchievement(toAdd);
            if (!toAdd.allowMultiple)
            {
                Buff pooledBuff = GetPooledBuff(toAdd.GetType());
                if (pooledBuff != null)
                {
                    if(pooledBuff.GetCurrentLife() < lifeTime || lifeTime == -1)
                    {
                        if(toAdd.allowAdditive)
                        {
                            pooledBuff.AddToLifetime(lifeTime);
                        } else
                        {
                            pooledBuff.ReApplyBuff(lifeTime);
                        }
                    }

                    // An inactive pooled buff is reactivated and put back on the HUD. An active
                    // one is only refreshed, so the HUD does not get it twice.
                    if (pooledBuff.GetState() == WELVEREN.Buff.State.Inactive)
                    {
                        pooledBuff.SetState(WELVEREN.Buff.State.Active);
                        if (myCharacter.phoView.IsMine && !myCharacter.IsBot())
                        {
                            buffHUD.Add(pooledBuff);
                        }
                    }
                    return pooledBuff;
                }
            }
            return AddBuff(toAdd, lifeTime);

        }
        
        /// <summary>
        /// Like Buff, but a pooled instance always gains lifeTime on top of its remaining time,
        /// whatever allowAdditive says and however much time is left.
        /// </summary>
        public virtual void BuffAdditive(Buff toAdd, float lifeTime)
        {
            if(!toAdd.allowMultiple)
            {
                Buff pooledBuff = GetPooledBuff(toAdd.GetType());
                if (pooledBuff != null)
                {
                    pooledBuff.AddToLifetime(lifeTime);

                    if (pooledBuff.GetState() == WELVEREN.Buff.State.Inactive)
                    {
                        pooledBuff.SetState(WELVEREN.Buff.State.Active);
                        // Like Buff, this guards on ownership and bot status because buffHUD is null
                        // for all other characters.
                        if (myCharacter.phoView.IsMine && !myCharacter.IsBot())
                        {
                            buffHUD.Add(pooledBuff);
                        }
                    }
                    return;
                }
            }
            AddBuff(toAdd, lifeTime);
        }

        /// <summary>
        /// Records the buff's type and returns true once five distinct types have been seen. From
        /// then on, every call tries the unlock again for a locally owned character.
        /// </summary>
        public bool ShouldRewardMultiBuffAchievement(Buff buff)
        {
            if(!buffTypes.Contains(buff.GetType()))
            {
                buffTypes.Add(buff.GetType());
            }

            if(buffTypes.Count >= 5)
            {
                if (myCharacter && myCharacter.phoView.IsMine)
                {
                    Debug.Log("Unlock");
                    WELVERENAchievementManager.UnlockAchievement(myCharacter.LinkedPartyMember, HowDidWeGetHereAchIden);
                }
                return true;
            }
            return false;
            
        }

        public Character GetCharacter() { return myCharacter; }

        private Buff AddBuff(Buff toAdd, float lifeTime)
        {
            // Clones the prefab, so the argument is only a template and the returned object is the
            // live buff.
            toAdd = Instantiate(toAdd.gameObject).GetComponent<Buff>();
            toAdd.myManager = this;
            // Manager and character are set before SetState activates the clone, because ApplyBuff
            // reads toBuff.
            toAdd.Initialize(myCharacter, lifeTime);

            if (toAdd != null)
            {
                pooledBuffs.Add(toAdd);
                toAdd.SetState(WELVEREN.Buff.State.Active);
            }

            if (buffHUD != null && myCharacter.phoView.IsMine && !myCharacter.IsBot())
            {
                buffHUD.Add(toAdd);
            }

            return toAdd;
        }

        /// <param name="type"> The type of buff to get from the pool </param>
        /// <returns> The buff of type type</returns>
        public Buff GetPooledBuff(System.Type type)
        {
            // Moves the first match, active or not, to the end of the list, so lookups of
            // different types reorder the pool. Returns null when nothing matches.
            Buff pB = null;

            for (int i = 0; i < pooledBuffs.Count; i++)
            {
                if (pooledBuffs[i].GetType() == type)
                {
                    pB = pooledBuffs[i];
                    pooledBuffs.RemoveAt(i);
                    pooledBuffs.Add(pB);
                    break;
                }
            }

            return pB;
        }

        public void RemoveTypeFromBuffPool(System.Type type)
        {
            // Steps i back after each RemoveAt so the element shifted into that slot is also
            // checked. Removed buffs are not deactivated or destroyed here.
            for (int i = 0; i < pooledBuffs.Count; i++)
            {
                if (pooledBuffs[i].GetType() == type)
                {
                    pooledBuffs.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Acts on the first pooled buff of the type only, and also moves it to the end of the
        /// pool. If it is already inactive, SetState returns early.
        /// </summary>
        public void Remove(System.Type type)
        {
            Buff buff = GetPooledBuff(type);

            // Only the owner deactivates by type; only a non-bot owner has a HUD to update.
            if (buff != null && myCharacter.phoView.IsMine)
            {
                buff.SetState(WELVEREN.Buff.State.Inactive);
                if (!myCharacter.IsBot())
                    buffHUD.Remove(buff);
            }
            
        }

        /// <summary>
        /// Does nothing for a buff this manager did not create. A buff ending on its own reaches
        /// here from SetState with its state already Inactive, so only the HUD removal takes
        /// effect.
        /// </summary>
        public void Remove(Buff toRemove)
        {
            if(pooledBuffs.Contains(toRemove))
            {
                toRemove.SetState(WELVEREN.Buff.State.Inactive);
                if (myCharacter.phoView.IsMine && !myCharacter.IsBot())
                {
                    buffHUD.Remove(toRemove);
                }
                
            }
        }

        /// <summary>
        /// Deactivates every pooled buff; unremoveable ones change state but keep their effects.
        /// The pool is not cleared, so the instances stay reusable.
        /// </summary>
        public void RemoveAll()
        {
            for (int i = 0; i < pooledBuffs.Count; i++)
            {
                pooledBuffs[i].SetState(WELVEREN.Buff.State.Inactive);
            }
        }

        public bool BuffsRunning()
        {
            for (int i = 0; i < pooledBuffs.Count; i++)
            {
                if (pooledBuffs[i].GetState() == WELVEREN.Buff.State.Active)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same loop as RemoveAll: every pooled buff is set Inactive and stays in the pool.
        /// </summary>
        public void StopAll()
        {
            for (int i = 0; i < pooledBuffs.Count; i++)
            {
                pooledBuffs[i].SetState(WELVEREN.Buff.State.Inactive);
            }
        }

        /// <summary>
        /// Matches the exact runtime type only, so subclasses of type do not count, and only active
        /// instances are reported.
        /// </summary>
        public bool ContainsBuff(System.Type type)
        {
            for (int i = 0; i < pooledBuffs.Count; i++)
            {
                if (pooledBuffs[i].GetType() == type && pooledBuffs[i].GetState() == WELVEREN.Buff.State.Active)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
