/*
 * Paired animation that moves a baby and a dad together. The Pre and Post overrides ignore their
 * argument and apply the base steps to both stored characters, so SetBabyDaddy must be called
 * first. PlayAnimation first converges: it triggers the pickup, turns the baby and waits 0.1 s. It
 * then lines the dad up with the baby, holds the baby 0.3 forward and 0.2 up from the dad for 3.1
 * s, and sets it down 0.1 in front.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class DaddyBabyAnimation : Animation
    {
        string startAnimation = "PickUpFromCounterStart";

        protected Character dad;
        protected Character baby;
        float animationTime = 3.1f;

        public void SetBabyDaddy(Character baby, Character dad)
        {
            this.baby = baby;
            this.dad = dad;
        }

        protected virtual IEnumerator ConvergeOnPoint()
        {

            baby.animController.SetTrigger(startAnimation);
            // This vector points from the dad to the baby, so the baby ends up facing away from
            // the dad.
            Vector3 dirToDad = baby.transform.position - dad.transform.position;
            baby.transform.rotation = Quaternion.LookRotation(dirToDad);
            yield return new WaitForSeconds(0.1f);
        }


        public override void PreAnimation(Character c)
        {
            base.PreAnimation(baby);
            base.PreAnimation(dad);
        }

        public override void PostAnimation(Character c)
        {
            base.PostAnimation(baby);
            base.PostAnimation(dad);
        }

        public override IEnumerator PlayAnimation(Character c)
        {
            //Convergance
            yield return StartCoroutine(ConvergeOnPoint());

            float timer = 0;
            // The dad takes the baby's rotation, so both face the same way before the dad's
            // forward is used for placement.
            dad.transform.rotation = baby.transform.rotation;
            baby.transform.position = dad.transform.position + (dad.transform.forward * 0.3f) + (dad.transform.up * 0.2f);

            Debug.Log(baby.gameObject.name + "YEEEET");

            // Counts frame time by hand instead of using WaitForSeconds. The baby's position is
            // not updated during the wait.
            while (timer < animationTime)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            baby.transform.position = dad.transform.position + (dad.transform.forward * 0.1f);
        }

    }
}
