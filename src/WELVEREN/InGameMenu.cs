/*
 * Declares an empty subclass of Menu that adds nothing to what it inherits.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WELVEREN
{
    public class InGameMenu : Menu
    {

    }
}
