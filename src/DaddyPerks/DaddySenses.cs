/*
 * Daddy perk that spawns a DaddySensesTrigger prefab from Resources for the locally owned daddy
 * only. It links the trigger to that daddy and parents it to the daddy, placed one unit up on
 * local Y.
 */
using UnityEngine;
using WELVEREN;

namespace DaddyPerks
{
    public class DaddySenses : WELVEREN.DaddyPerk
    {
        public override void Initialize(WELVEREN.Character myCharacter)
        {
            base.Initialize(myCharacter);

            // Only the owning client spawns the trigger, so remote copies of this daddy get none.
            if (myDaddy.phoView.IsMine)
            {
                string daddySensesTriggerPath = "Perks/Daddy/DaddySensesTrigger";
                Debug.Log("Spawning Daddy Senses Trigger");
                WELVEREN.DaddySensesTrigger daddySenses = Instantiate(Resources.Load<GameObject>(daddySensesTriggerPath)).GetComponent<WELVEREN.DaddySensesTrigger>();
                daddySenses.SetDaddy(myDaddy);
                daddySenses.transform.parent = myDaddy.transform;
                daddySenses.transform.LocalReset();
                // Set after the local reset so the one-unit lift is the final local position.
                daddySenses.transform.localPosition = new Vector3(0, 1, 0);
            }
        }
    }
}
