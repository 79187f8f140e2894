/*
 * Keeps a buff on every character inside the zone and, when removeBuffOnExit is set, takes it away
 * as they leave.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class BuffZone : EffectZone
    {
        public Buff buff;
        [SerializeField]
        float lifetime = -1;
        [SerializeField]
        bool removeBuffOnExit = true;

        protected override void Update()
        {
            base.Update();
            // Checked by buff type every frame, so a buff of this type that expires or is removed
            // while the character is still inside is reapplied on the next frame; lifetime is
            // passed through unchanged.
            for(int i = 0; i < InTheZone.Count; i++)
            {
                if (!InTheZone[i].buffManager.ContainsBuff(buff.GetType()))
                {
                    InTheZone[i].buffManager.Buff(buff, lifetime);
                }
            }
        }

        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);
            // Removal goes by type, so it also strips a same-typed buff that came from another
            // source.
            if (removeBuffOnExit)
                exited.buffManager.Remove(buff.GetType());
        }
    }
}
