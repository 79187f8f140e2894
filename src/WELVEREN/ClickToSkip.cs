/*
 * Each frame, swaps a prompt image between mouse and controller sprites, depending on whether the
 * first party member uses a controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class ClickToSkip : MonoBehaviour
    {
        public Sprite mouse, controller;
        public Image image;

        // Update is called once per frame
        void Update()
        {
            // An empty party has no first member to check.
            if (PartyManager.PartySize == 0)
                return;

            if (PartyManager.instance.PartyMembers[0].UsingController())
                image.sprite = controller;
            else
                image.sprite = mouse;
        }
    }
}
