/*
 * Inspector-serializable bar that fills an Image to a given fraction. Set links the bar to a
 * CharacterUI and applies the start value. SetPercentage does nothing until a UI is linked; after
 * that it sets the fill at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    [System.Serializable]
    public class StatBar
    {
        public GameObject gameObject;
        public Image bar;

        [HideInInspector]
        public CharacterUI myUI;

        float curValue;
        float targetValue;
        Coroutine update;
        public void Set(CharacterUI newUI, float startValue)
        {
            myUI = newUI;
            curValue = startValue;
            SetPercentage(startValue);
        }
        public void SetPercentage(float percentage)
        {
            // myUI uses Unity's object truth test, so a destroyed CharacterUI also counts as
            // unset.
            if (myUI)
            {
                targetValue = percentage;
                bar.fillAmount = percentage;
            }
        }
    }
}
