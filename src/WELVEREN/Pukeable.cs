/*
 * Interface for objects that react when a PukeBuff hits them.
 */
using UnityEngine;

namespace WELVEREN
{
    public interface Pukeable
    {
        void PukedOn(PukeBuff puke);
    }
}
