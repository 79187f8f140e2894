/*
 * Drives the item order menu. On first enable it clones a template button for each master-list
 * item whose spawn weight is nonzero. Each frame it mirrors DadMart's cart count, cost, status and
 * order timer into the text fields. OrderItem asks DadMart to add a button's item to the cart and
 * plays the declined animation when that fails.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class ItemOrder_Menu : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI itemsInCartNumber_text;
        [SerializeField] TextMeshProUGUI cartTotal;
        [SerializeField] TextMeshProUGUI orderTimer_text;
        [SerializeField] TextMeshProUGUI deliveryInProgress_text;
        [SerializeField] GameObject activateOrderPending;
        [SerializeField] ItemOrder_Button prefab;
        [SerializeField] Animator cardDeclined;
        List<ItemOrder_Button> buttons;

        void OnEnable()
        {
            CreateMenu();
        }

        void CreateMenu()
        {
            // Only build the menu once
            if (buttons != null) { return; }
            // Later enables find the list already set and keep the buttons made the first time.
            buttons = new List<ItemOrder_Button>();
            for (int i = 0; i < ItemSpawner.instance.MasterItemList.itemResourceData.Count; i++)
            {
                Item_Resources_Data data = ItemSpawner.instance.MasterItemList.itemResourceData[i];
                if (ItemSpawner.GetItemWeight(data) != 0)
                {
                    // Clones go beside the template under its parent; the template itself is
                    // hidden after the loop.
                    ItemOrder_Button button = Instantiate(prefab, prefab.transform.parent);                    
                    button.Setup(data);
                    buttons.Add(button);
                }
            }
            prefab.gameObject.SetActive(false);
        }


        // Update is called once per frame
        void Update()
        {
            itemsInCartNumber_text.text = DadMart.ItemsInCart.ToString();
            cartTotal.text = DadMart.CurrentCartCost.ToString();
            activateOrderPending.gameObject.SetActive(DadMart.CartStatus == DadMart.Cart.OrderPending);
            deliveryInProgress_text.gameObject.SetActive(DadMart.CartStatus == DadMart.Cart.DeliveryInProgress);
            // If we're waiting for items, set it
            if (DadMart.CartStatus == DadMart.Cart.OrderPending)
            {
                // In other cart states the timer text keeps its last value.
                orderTimer_text.text = DadMart.TimeTilOrderArrives.ToString();
            }
        }

        public void OrderItem(ItemOrder_Button button)
        {
            // A false result from AddItemToCart triggers the card-declined animation; on success
            // nothing else happens here.
            if(!DadMart.AddItemToCart(button.LinkedData))
            {
                cardDeclined.SetTrigger("Play");
            }
        }
    }
}
