/*
 * Edible item with a count of uses shown as current/max text. Each LoseAmmo call decrements the
 * count, awards party points to the holding character under the covered-outlet label, and
 * refreshes the text.
 */
using UnityEngine;

namespace WELVEREN
{
    public class OutletCover : Edible
    {
        public int ammo = 3;
        int curAmmo;
        float scoreCooldown = 0.05f;
        float canScoreNextTime = 0;

        [SerializeField]
        private string coveredOutlet = "Covered Outlet";

        private int coverPoints = 50;

        protected override void Start()
        {
            base.Start();
            // Uses start full, so the text reads 3/3 with the default ammo of 3.
            curAmmo = ammo;
            UpdateCurAmmoText();
        }

        protected override void InitializeControlMessages()
        {
            SetItemControlMessages(new string[] { "Eat", "Throw", "Move" });
            SetItemControls(new GameControlSprite.Control[] { GameControlSprite.Control.ObjectAction, GameControlSprite.Control.Throw, GameControlSprite.Control.Drop });
        }

        string curAmmoText;

        void UpdateCurAmmoText()
        {
            curAmmoText = curAmmo.ToString() + "/" + ammo.ToString();
        }

        public override string GetUIText()
        {
            return curAmmoText;
        }

        public int CurAmmo
        {
            get
            {
                return curAmmo;
            }
        }

        public void LoseAmmo()
        {
            // Each call costs one use (e.g. 3/3 becomes 2/3) and scores 50 points.
            curAmmo -= 1;
            GameMode.ScorePointPartyPoints(this.myCharacter, coverPoints, coveredOutlet);
            UpdateCurAmmoText();
        }
    }
}
