/*
 * Ties a set of cookables to the chore: picking one up starts the chore for the picker, and a
 * successful cook completes it.
 */
using Homebrew;
using UnityEngine;
using Photon.Pun;
using System.Linq;

namespace WELVEREN
{
    public class CookingChore : Chore
    {
        #region FIELDS
        #region INSPECTOR
        public Cookable[] cookables;
        #endregion INSPECTOR
        #endregion FIELDS

        #region METHODS
        protected override void Awake()
        {
            base.Awake();
            foreach (Cookable c in cookables)
            {
                c.onPickUp += CookablePickedUp;
                c.onSuccessfulCook += SuccessfulCook;
            }
            
        }

        private void CookablePickedUp(Item cookable)
        {
            BeginChore(cookable.GetCharacter());
        }

        private void SuccessfulCook(Character cooker)
        {
            Debug.Log("Successful cook!");
            if (cooker.phoView.IsMine)
            {
                // Only the cooker's owning client sends the RPC, so each client runs the
                // completion once.
                phoView.RPC("CompleteChore", RpcTarget.All, cooker.phoView.ViewID);
            }
        }
        #endregion METHODS
    }
}
