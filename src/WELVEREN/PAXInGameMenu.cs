/*
 * An InGameMenu subclass that adds nothing of its own.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PAXInGameMenu : InGameMenu
    {
    }
}
