/*
 * Holds one item entry for the order menu and shows its icon. Setup replaces the data and sprite
 * only when a different entry is passed, so repeated calls with the same data do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class ItemOrder_Button : MonoBehaviour
    {
        [SerializeField] WELVERENButton button;
        [SerializeField] Image itemIcon;
        [SerializeField, Header("Debug")] Item_Resources_Data linkedData;

        public Item_Resources_Data LinkedData
        {
            get
            {
                return linkedData;
            }
        }

        public void Setup(Item_Resources_Data data)
        {
            if (linkedData != data)
            {
                linkedData = data;
                // Setup icon and such here.
                itemIcon.sprite = linkedData.icon;
            }
        }
    }
}
