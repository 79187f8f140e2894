/*
 * Adds no behaviour to Buff; its type is what other code can look up, for example through
 * BuffManager.ContainsBuff.
 */
using UnityEngine;
namespace WELVEREN
{
    public class ExplosionImmuneBuff : Buff
    {

    }
}
