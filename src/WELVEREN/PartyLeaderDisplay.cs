/*
 * A component that exposes a UI Text reference for other code to fill and has no behavior of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PartyLeaderDisplay : MonoBehaviour
    {
        public Text text;
    }
}
