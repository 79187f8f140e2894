/*
 * Edible subclass whose UI text shows ammo over maxAmmo.
 */
using UnityEngine;

namespace WELVEREN
{
    public class Lock : Edible
    {
        public int maxAmmo = 10;
        public int ammo = 10;
        private string curAmmoString = string.Empty;

        [SerializeField]
        private string coveredOutlet = "Locked Cabinet";

        private int coverPoints = 10;

        private void UpdateCurAmmoString()
        {
            curAmmoString = ammo.ToString() + "/" + maxAmmo.ToString();
        }

        public override string GetUIText()
        {
            // Rebuilt on every call, so writes to the public ammo fields show up at once; e.g.
            // ammo 7 reads "7/10".
            UpdateCurAmmoString();
            return curAmmoString;
        }
    }
}
