/*
 * Builds one region button per configured RegionInfo at Awake by cloning a template button. Each
 * frame it labels the current Photon cloud region with a display name. A selector panel is shown
 * or hidden through ToggleSelector and closed by ConnectToRegion. While the panel is open, a mouse
 * click or any party member's A press closes it one frame later, using two flags carried between
 * frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using TMPro;
using UnityEngine.Events;

namespace WELVEREN
{
    public class ChangeRegion : MonoBehaviourPunCallbacks
    {
        [System.Serializable]
        public struct RegionInfo
        {
            public string DisplayName;
            public string RegionCode;
        }

        [SerializeField]
        private RegionInfo[] regions;
        [SerializeField]
        private RegionButton defaultRegion;

        [SerializeField]
        private GameObject selector;
        [SerializeField]
        private TextMeshProUGUI region;

        private string b = "Region: ";

        /// <summary>
        /// The template's button comes first, followed by one clone per entry in regions, in the
        /// same order.
        /// </summary>
        private List<WELVERENButton> buttons;

        /// <summary>
        /// Label used when the cloud region matches no entry in regions.
        /// </summary>
        private string usEast = "Us East";

        /// <summary>
        /// Value of selector.activeSelf at the end of the previous Update.
        /// </summary>
        private bool enabledLastFrame;
        private bool disableSelectorNextFrame;

        private void Awake()
        {
            buttons = new List<WELVERENButton>();
            buttons.Add(defaultRegion.GetComponent<WELVERENButton>());
            for (int i =0; i < regions.Length; i++)
            {
                // Each clone goes under the template's parent, so all region buttons share one
                // container.
                RegionButton regionButton = Instantiate(defaultRegion, defaultRegion.transform.parent);
                regionButton.Init(regions[i]);
                buttons.Add(regionButton.GetComponent<WELVERENButton>());
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            selector.gameObject.SetActive(false);
        }

        private void Update()
        {
            region.text = b + GetDisplayableName();

            // Applies a close request raised on an earlier frame. Passing through ToggleSelector
            // only ever closes here because of the activeSelf check, and the flag is cleared
            // either way.
            if (disableSelectorNextFrame)
            {
                if (selector.gameObject.activeSelf)
                {
                    ToggleSelector(PartyManager.instance.PartyMembers[0]);
                }
                disableSelectorNextFrame = false;
            }

            // On the frame the selector opens, enabledLastFrame is still false, so that frame's
            // input is not counted as a close request.
            if (enabledLastFrame)
            {

                //Disable next frame if either we click the mouse or they did anything on their controller
                if (Input.GetMouseButtonDown(0))
                {
                    disableSelectorNextFrame = true;
                }
                // An A press from any party member counts, not only the first.
                for (int i =0; i < PartyManager.instance.PartyMembers.Count; i++)
                {
                    if (PartyManager.instance.PartyMembers[i].MenuControls.A_down)
                    {
                        disableSelectorNextFrame = true;
                    }
                }
            }
            enabledLastFrame = selector.gameObject.activeSelf;

        }

        private string GetDisplayableName()
        {
            string regionCode = PhotonNetwork.CloudRegion;

            if (string.IsNullOrEmpty(regionCode))
                return string.Empty;

            string cloudRegionCode = regionCode.Substring(0, regionCode.Length - 2);

            for (int i = 0; i < regions.Length; i++)
                if (cloudRegionCode == regions[i].RegionCode)
                    return regions[i].DisplayName;

            // Any non-empty code that matches no entry is shown as the fallback label rather than
            // the raw code.
            return usEast;
        }

        public void ConnectToRegion(RegionButton button)
        {
            // NetworkManager performs the region switch; the selector is closed straight away.
            NetworkManager.instance.ChangeRegion(button);
            selector.gameObject.SetActive(false);
        }

        /// <summary>
        /// Flips the selector's visibility; Update also calls it to close the selector, passing the
        /// first party member.
        /// </summary>
        public void ToggleSelector(PartyMember member)
        {
            selector.gameObject.SetActive(!selector.gameObject.activeSelf);
        }
    }
}
