/*
 * A chore whose Awake replaces the base one without calling it, so phoView stays unset and the
 * component is not disabled.
 */
using UnityEngine;


namespace WELVEREN
{
    public class DishesChore : Chore
    {
        protected override void Awake()
        {
            SetUpCookEvents();
        }

        private void SetUpCookEvents()
        {
            
        }

    }
}
