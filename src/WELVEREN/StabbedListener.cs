/*
 * Shows progress while the player holds interact to pull out a stab. Holding interact starts a
 * timer, and fillAmount equals the elapsed seconds, so the bar fills in one second. Then
 * RemoveStab takes the oldest stab item and calls its InteractButtonDown with false. It also
 * removes a StabbedBuff and hides this object once no stabs are left. Releasing interact early
 * resets the bar. AddStab records stabs only on the owning client's view. Set must run before
 * Update, because it creates the list and the character reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace WELVEREN
{
    public class StabbedListener : MonoBehaviour
    {
        public Image toFill;
        List<Item> stabbings;
        CrowdControl myControl;
        Character myCharacter;
        private bool removing;
        private float removeTimer;

        public void Set(Character myCharacter, CrowdControl myControl)
        {
            this.myCharacter = myCharacter;
            this.myControl = myControl;
            stabbings = new List<Item>();
        }

        void Update()
        {
            InteractButtonDown(myCharacter.controls.interactDown);
            InteractButtonUp(myCharacter.controls.interactUp);

            if (removing)
            {
                removeTimer += Time.deltaTime;
                toFill.fillAmount = removeTimer;

                if (removeTimer >= 1f)
                    RemoveStab();
            }
        }

        private void InteractButtonDown(bool down)
        {
            // Only a press sets removing; a frame without a press leaves it as it was, so the
            // timer keeps running while interact is held.
            if (down)
                removing = down;
        }

        private void InteractButtonUp(bool up)
        {
            if (up)
            {
                removing = false;
                removeTimer = 0f;
                toFill.fillAmount = 0f;
            }
        }

        public void AddStab(Item i)
        {
            if (myCharacter.phoView.IsMine)
            {
                stabbings.Add(i);
                // Activates this object so Update starts running and the bar is shown.
                gameObject.SetActive(true);

                myCharacter.IsBot();
            }
        }

        public void RemoveStab()
        {
            removing = false;
            removeTimer = 0f;
            toFill.fillAmount = 0f;

            // Removes stabs in arrival order (first in, first out).
            var verifiedItem = stabbings[0];
            Debug.Log("removing the stab");
            verifiedItem.InteractButtonDown(myCharacter, false);
            
            stabbings.RemoveAt(0);

            myCharacter.IsBot();
            if (stabbings.Count == 0)
            {
                gameObject.SetActive(false);
            }

            myCharacter.buffManager.Remove(typeof(StabbedBuff));

        }

        public List<Item> GetStabbings()
        {
            return stabbings;
        }
    }
}
