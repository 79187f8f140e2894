/*
 * Menu subclass with a screen id field that defaults to 8.
 */
using UnityEngine;

namespace WELVEREN
{
    public class WorldScreen : Menu
    {
        public int screenId = 8;

        protected virtual void Start()
        {
        }
    }
}
