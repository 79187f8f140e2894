/*
 * Runs a shared shop in which items are added to a cart and, after a fixed wait, the master client
 * spawns them and hands them to a delivery drone. One static instance backs the static accessors.
 * AddItemToCart checks the local balance and then sends an RPC, so only the master client ever
 * changes the cart. The master stores the cart as JSON and streams it with the balance, and other
 * clients rebuild their cart from that stream. Update copies the drone's state into the cart state
 * and times a pending order, and ProcessOrder spawns the items, deducts the cost and empties the
 * cart.
 */
using System;
using System.Collections.Generic;
using Homebrew;
using Photon.Pun;
using UnityEngine;
using Random = UnityEngine.Random;

namespace WELVEREN
{
    public class DadMart : MonoBehaviour, IPunObservable
    {
        /// <summary>
        /// Holds one CartItem per distinct global item id plus running totals of units and cost.
        /// Only AddItem and ClearCart update the totals; they are never recomputed from Items.
        /// </summary>
        [Serializable]
        public class ShoppingCart
        {
            /// <summary>
            /// Private but marked SerializeField, so JsonUtility writes both totals into the JSON
            /// sent to clients.
            /// </summary>
            [SerializeField] private int cartTotalCost;
            [SerializeField] private int itemsInCart;

            public int ItemsInCart
            {
                get => itemsInCart;
            }

            public int CartTotalCost
            {
                get => cartTotalCost;
            }

            public List<CartItem> Items;

            public ShoppingCart()
            {
                Items = new List<CartItem>();
            }

            /// <summary>
            /// Linear search that returns the first entry with a matching id, or null when there is
            /// none. AddItem relies on the null to decide whether to create an entry.
            /// </summary>
            public CartItem GetItem(int GlobalItemId)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].GlobalItemId == GlobalItemId)
                    {
                        return Items[i];
                    }
                }

                return null;
            }

            /// <summary>
            /// Example: adding id 7 twice at ItemCost 50 gives one CartItem with OrderAmount 2,
            /// itemsInCart 2 and cartTotalCost 100. No balance check happens here, so callers must
            /// check first.
            /// </summary>
            public void AddItem(int globalItemId)
            {
                var existingItem = GetItem(globalItemId);

                if (existingItem == null)
                {
                    existingItem = new CartItem();
                    existingItem.GlobalItemId = globalItemId;
                    Items.Add(existingItem);
                }

                existingItem.OrderAmount++;
                itemsInCart++;
                // GetData must return data for this id; the RPC AddItem checks that before it
                // calls here.
                var itemData = ItemSpawner.instance.GetData(globalItemId);
                cartTotalCost += itemData.ItemCost;
            }

            public void ClearCart()
            {
                Items.Clear();
                itemsInCart = 0;
                cartTotalCost = 0;
            }
        }

        [Serializable]
        public class CartItem
        {
            public int GlobalItemId;
            public int OrderAmount;
        }

        /// <summary>
        /// Update only ever sets Idle, OrderPending and DeliveryInProgress. Unavailable is reported
        /// by CartStatus only when no instance exists.
        /// </summary>
        public enum Cart
        {
            Idle,
            OrderPending,
            DeliveryInProgress,
            Unavailable
        }

        public static Cart CartStatus
        {
            get
        {
                if(instance==null)
                {
                    return Cart.Unavailable;
                }
                return instance.p_cartState;
            }
        }

        public static int ItemsInCart
        {
            get
            {
                if (instance == null)
                {
                    return 0;
                }

                return instance.shoppingCart.ItemsInCart;
            }
        }

        public static int CurrentCartCost
        {
            get
            {
                if (instance == null)
                {
                    return 0;
                }

                return instance.shoppingCart.CartTotalCost;
            }
        }

        /// <summary>
        /// Seconds left in the wait, truncated through the int cast. For example, timer 1.7 gives 5
        /// - 1.7 = 3.3, reported as 3.
        /// </summary>
        public static float TimeTilOrderArrives
        {
            get
            {
                if (instance == null)
                {
                    return 0;
                }

                return (int)(ORDER_TIME - instance.timer);
            }
        }

        /// <summary>
        /// Set by the first Awake and cleared in OnDestroy. The static members read it, and
        /// AddItemToCart uses it without a null check.
        /// </summary>
        private static DadMart instance;
        /// <summary>
        /// Succeeds only if the balance minus the current cart cost covers the item. For example,
        /// balance 10000, cart 9950 and cost 100 returns false. Returning true only means the
        /// request was sent; the master checks again and may drop it.
        /// </summary>
        public static bool AddItemToCart(Item_Resources_Data toAdd)
        {
            if (instance.remainingDaddyDollars - instance.shoppingCart.CartTotalCost < toAdd.ItemCost)
            {
                return false;
            }

            int global_id = ItemSpawner.GetGlobalItemId(toAdd);
            instance.phoView.RPC(nameof(AddItem), RpcTarget.MasterClient, global_id);
            return true;
        }

        [SerializeField] private PhotonView phoView;
        [SerializeField] private Transform spawnPoint;
        /// <summary>
        /// Set from initialDaddyDollars in Start and lowered by the master in ProcessOrder. Clients
        /// overwrite it from the stream.
        /// </summary>
        [SerializeField] private int remainingDaddyDollars;
        [FoldoutAttribute("Debug")]
        [SerializeField] private ShoppingCart shoppingCart;
        [FoldoutAttribute("Debug")]
        [SerializeField][TextArea(10,50)] private string shoppingCart_json;
        [SerializeField] private  int initialDaddyDollars = 10000;
        [FoldoutAttribute("Debug")]
        [SerializeField] private float timer;
        [FoldoutAttribute("Debug")]
        [SerializeField] private Cart p_cartState;
        [SerializeField] private DroneDelivery deliveryDrone;

        private const float ORDER_TIME = 5;
        
        /// <summary>
        /// Any later copy is destroyed at once, so the static accessors keep pointing at the first
        /// instance.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                shoppingCart = new ShoppingCart();
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void Start()
        {
            remainingDaddyDollars = initialDaddyDollars;
        }

        /// <summary>
        /// The drone is checked first. While it is delivering, the cart is forced to
        /// DeliveryInProgress, which the second switch ignores. A cart filled during a delivery
        /// therefore waits until the drone returns to None, the cart drops to Idle, and the next
        /// frame starts a new order.
        /// </summary>
        private void Update()
        {
            switch (deliveryDrone.DeliveryState)
            {
                case DroneDelivery.Delivery.None:
                {
                    // Only a finished delivery resets the cart, so a pending order keeps its
                    // state.
                    if (p_cartState == Cart.DeliveryInProgress)
                    {
                        p_cartState = Cart.Idle;
                    }

                    break;
                }

                case DroneDelivery.Delivery.Delivering:
                {
                    p_cartState = Cart.DeliveryInProgress;
                    break;
                }      
            }
            
            switch (p_cartState)
            {
                case Cart.Idle:
                {
                    if (shoppingCart.ItemsInCart > 0)
                    {
                        // The timer is reset on leaving Idle, so every order waits the full
                        // ORDER_TIME.
                        timer = 0;
                        p_cartState = Cart.OrderPending;
                    }

                    return;
                }
                case Cart.OrderPending:
                {
                    // On other clients this happens when the streamed empty cart arrives after the
                    // master's ProcessOrder. The timer still advances during this frame.
                    if (shoppingCart.ItemsInCart == 0)
                    {
                        p_cartState = Cart.Idle;
                    }
                    timer += Time.deltaTime;
                    // Only the master calls ProcessOrder, and that call returns it to Idle. Other
                    // clients keep counting until the stream clears their cart.
                    if (timer >= ORDER_TIME)
                    {
                        //Master client handles the creation of item object, 
                        //All clients handle their own drone.
                        if (PhotonNetwork.IsMasterClient)
                        {
                            ProcessOrder();
                        }

                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Flattens the cart into one id per unit. The array size ItemsInCart equals the sum of
        /// OrderAmount because AddItem raises both together. For example, 2 of item A and 1 of item
        /// B give three ids. Each id comes from SpawnItem and is resolved with PhotonView.Find in
        /// MakeDelivery on every client.
        /// </summary>
        public void ProcessOrder()
        {
            int[] itemIds = new int[shoppingCart.ItemsInCart];
            int currentArrayId = 0;
            for (int i = 0; i < shoppingCart.Items.Count; i++)
            {
                int toSpawn = shoppingCart.Items[i].OrderAmount;
                Item_Resources_Data itemData =
                    ItemSpawner.instance.GetData(shoppingCart.Items[i].GlobalItemId);
                for (int j = 0; j < toSpawn; j++)
                {
                    itemIds[currentArrayId] = ItemSpawner.SpawnItem(itemData, deliveryDrone.Drone.CarryPosition,
                        Quaternion.identity, PhotonNetwork.MasterClient);
                    currentArrayId++;
                }
            }
            
            //Send the delivery request to all clients to make their own drone.
            deliveryDrone.phoView.RPC(nameof(deliveryDrone.MakeDelivery), RpcTarget.All, itemIds);

            // Clearing after the RPC, then refreshing the JSON, means the next stream tick sends
            // clients the empty cart and the reduced balance.
            timer = 0;
            p_cartState = Cart.Idle;
            remainingDaddyDollars -= shoppingCart.CartTotalCost;
            shoppingCart.ClearCart();
            shoppingCart_json = JsonUtility.ToJson(shoppingCart);
        }

        /// <summary>
        /// Runs only on the master. Unknown ids, and items the remaining budget cannot cover, are
        /// dropped with no reply to the sender. The check is repeated because the cart may have
        /// grown since the sender checked.
        /// </summary>
        [PunRPC]
        public void AddItem(int global_item_id)
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            Item_Resources_Data itemData = ItemSpawner.instance.GetData(global_item_id);
            if (itemData == null)
            {
                return;
            }

            if (remainingDaddyDollars - shoppingCart.CartTotalCost < itemData.ItemCost)
            {
                return;
            }
            shoppingCart.AddItem(global_item_id);
            shoppingCart_json = JsonUtility.ToJson(shoppingCart);
        }

        /// <summary>
        /// The write order (JSON, then balance) must match the read order. The cart object is
        /// replaced, not merged. A null or empty string keeps the current cart, but the balance is
        /// still read.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(shoppingCart_json);
                stream.SendNext(remainingDaddyDollars);
            }
            else
            {
                
                shoppingCart_json = (string)stream.ReceiveNext();
                if (!string.IsNullOrEmpty(shoppingCart_json))
                {
                    shoppingCart = JsonUtility.FromJson<ShoppingCart>(shoppingCart_json);
                }

                remainingDaddyDollars = (int)stream.ReceiveNext();
            }
        }
    }
}
