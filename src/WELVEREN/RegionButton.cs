/*
 * Labels a region choice. Init copies a ChangeRegion.RegionInfo's display name and region code
 * into serialized fields and shows the name on the label. RegionCode exposes the code read-only.
 */
using UnityEngine;

using TMPro;

namespace WELVEREN
{
    public class RegionButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI displayNameText;

        [SerializeField] private string displayName;

        [SerializeField] private string regionCode;

        public string RegionCode { get => regionCode; }

        public void Init(ChangeRegion.RegionInfo regionInfo)
        {
            displayName = regionInfo.DisplayName;
            regionCode = regionInfo.RegionCode;
            displayNameText.text = displayName;
        }
    }
}
