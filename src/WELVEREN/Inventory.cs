/*
 * Keeps a character's carried items in a fixed-size slot array with a parallel array of network
 * view ids, plus the selected item, a pending pickup, a dragged moveable and two shard references.
 * Set must run first because it sizes both arrays from the character. Update, which reads
 * Time.deltaTime and so expects one call per frame, times out character holding, resolves pickups,
 * routes the local owner's buttons to the selected item, reads dpad and scroll slot changes and
 * then runs HandleSwitch. A slot change only moves currentSlot at first; the selected item is
 * replaced when the switch animation reaches Complete, after which the state passes through
 * ItemScaleComplete back to None.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    [System.Serializable]
    public class Inventory
    {
        /// <summary>
        /// Listeners are invoked through ?. after AddItem, UpdateCurrentItem and RemoveAll, so a
        /// null delegate is allowed.
        /// </summary>
        public delegate void OnInventoryUpdated();
        public OnInventoryUpdated onInventoryUpdated = null;

        public enum InventoryState
        {
            None,
            PickingUp,
            HoldingCharacter
        }

        public enum SwitchState
        {
            None,
            SwitchingNormal,
            SwitchingFromThrow,
            Complete,
            ItemScaleComplete,
        }
        public int InventorySize {

            get { return heldItems.Length; }
        }

        [Foldout("Debug", false)]
        [SerializeField] private InventoryState inventoryState;
        [Foldout("Debug", false)]
        [SerializeField] private Item pickingUp = null;
        /// <summary>
        /// Parallel to itemPhotonIds: the add paths write the item's ViewID at the same index, and
        /// Remove and RemoveAll reset it to -1.
        /// </summary>
        [SerializeField] private Item[] heldItems;
        [SerializeField] private int[] itemPhotonIds;
        /// <summary>
        /// While this is non-null, Update forwards no button input to the selected item.
        /// </summary>
        [SerializeField] private Item moveable = null;

        public Character myCharacter;

        public Shard rightHandShard = null;
        public Shard leftHandShard = null;
        public bool nextIsLeftHand = false;

        [SerializeField] private Item CURRENT = null;

        public Item curItem {
            get
            {
                return CURRENT;
            }
            set
            {
                CURRENT = value;
            }
        }

        /// <summary>
        /// Copied from the character in Set; it bounds SwitchItem and is the wrap target when
        /// scrolling below slot 0.
        /// </summary>
        private int maxSize;
        public int GetMaxSize()
        {
            return maxSize;
        }

        /// <summary>
        /// Counts occupied slots, e.g. [A, null, B] gives 2.
        /// </summary>
        public int GetCurrentHeld()
        {
            int currentHeld = 0;
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] != null)
                {
                    currentHeld++;
                }
            }
            return currentHeld;
        }
        /// <summary>
        /// Grows only while HoldingCharacter; after 10 seconds the state falls back to None and the
        /// timer restarts.
        /// </summary>
        private float holdCharacterTimer = 0f;
        /// <summary>
        /// SwitchItem moves this before the switch animation runs; UpdateCurrentItem also sets it
        /// when an item is added or removed.
        /// </summary>
        public int currentSlot { get; private set; }

        public SwitchState switchState = SwitchState.None;
        /// <summary>
        /// Starts at 0.25, but SetSwitchState overwrites it with 0.05 on entering either switching
        /// state.
        /// </summary>
        private float switchTime = 0.25f;
        private float timer;
        private Item previousItem;
        /// <summary>
        /// Set when the moveable is released while action is still held, so that same press is not
        /// passed on as ActionDown until the button comes up.
        /// </summary>
        private bool waitForUpAfterMoveableDrop = false;
        /// <summary>
        /// Snapshot taken in LateUpdate; HasMoveable reports this copy, not the live moveable
        /// field.
        /// </summary>
        [SerializeField] private bool hasMoveable = false;
        /// <summary>
        /// Replaces any existing slots with empty arrays sized to the character's inventorySize;
        /// nothing here works on heldItems before this runs.
        /// </summary>
        public void Set(Character newCharacter)
        {
            myCharacter = newCharacter;
            maxSize = myCharacter.inventorySize;
            heldItems = new Item[maxSize];
            itemPhotonIds = new int[maxSize];
        }

        /// <summary>
        /// The dad character binds to the dad HUD panel; every other character type binds to the
        /// baby panel.
        /// </summary>
        public void InitializeUI()
        {
            if (myCharacter.characterType == CharacterType.Daddy)
            {
                myCharacter.PlayerHUD.dadInventoryUI.SetCharacter(myCharacter);
            }
            else
            {
                myCharacter.PlayerHUD.babyInventory.SetCharacter(myCharacter);
            }
        }
        public void Update()
        {
            if(inventoryState == InventoryState.HoldingCharacter)
            {
                holdCharacterTimer += Time.deltaTime;
                if (holdCharacterTimer >= 10f)
                {
                    SetState(InventoryState.None);
                    holdCharacterTimer = 0f;
                }
            }

            // Runs every frame while a non-character pickup is pending: a full inventory drops the
            // selected item to free its slot, otherwise a selection switches toward the first
            // empty slot so the pickup lands there. A cleared pickup ends the state.
            if(inventoryState == InventoryState.PickingUp)
            {
                if (pickingUp != null)
                {
                    if (!(pickingUp is Character))
                    {
                        if (IsFull())
                        {
                            curItem.Drop();
                        }
                        else
                        {
                            if (curItem != null)
                            {
                                SwitchItem(GetFirstAvailableSlot());
                            }
                        }
                    }
                }
                else
                {
                    SetState(InventoryState.None);
                }
            }

            // Only the locally owned view reads input. Buttons reach the item only with no
            // moveable, no switch in progress, no character being picked up, and either no vehicle
            // or one that allows item use; crowd control blocks ActionDown alone, so ActionUp can
            // still clear the wait flag.
            if (myCharacter.phoView.IsMine)
            {
                if (moveable == null && switchState == SwitchState.None && !(pickingUp is Character))
                {
                    if(myCharacter.myVehicle == null || myCharacter.myVehicle.allowItemUse)
                    { 
                        if (!myCharacter.crowdControl.IsCCed())
                        { 
                            ActionButtonDown(myCharacter.controls.actionHeld); 
                        }
                        ActionButtonUp(myCharacter.controls.actionUp);
                        ThrowButtonDown(myCharacter.controls.throwButtonDown);
                        ThrowButtonHeld(myCharacter.controls.throwButtonHeld);

                        // Drop is only read while nothing is detected.
                        if (myCharacter.detection.CurrentDetectedObject == null)
                        {
                            DropButtonDown(myCharacter.controls.dropDown);
                        }
                    }
                }
                    

                // Scroll wraps both ways: with 4 slots, scrolling up from slot 3 goes to 0 and
                // scrolling down from 0 goes to maxSize - 1 = 3.
                if (myCharacter.detection.GetDetectionState() == Detection.DetectionState.Detecting)
                {
                    if (heldItems.Length > 1)
                    {
                        ListenForItemSwitch();
                    }
                    if (myCharacter.controls.scroll > 0)
                    {
                        if (currentSlot <= myCharacter.inventory.InventorySize - 2)
                        {
                            SwitchItem(currentSlot + 1);
                        }
                        else
                        {
                            SwitchItem(0);
                        }
                    }
                    else if (myCharacter.controls.scroll < 0)
                    {
                        if (currentSlot > 0)
                        {
                            SwitchItem(currentSlot - 1);
                        }
                        else
                        {
                            SwitchItem(maxSize - 1);
                        }
                    }
                }
            }

            // Runs for every character, owned or not, so the hand scale animation plays on all of
            // them.
            HandleSwitch();
        }

        public void LateUpdate()
        {
            hasMoveable = moveable != null;
        }

        /// <summary>
        /// Requires a pending pickup; cancels any switch, then passes the owner's view id to the
        /// item and clears the pending state.
        /// </summary>
        public void PickUpCurrent()
        {
            SetSwitchState(SwitchState.None);
            pickingUp.PickUp(myCharacter.phoView.ViewID);
            pickingUp = null;
            SetState(InventoryState.None);
        }

        public SwitchState GetSwitchState()
        {
            return switchState;
        }

        /// <summary>
        /// Complete commits the pending slot as the selected item. ItemScaleComplete notifies the
        /// item and recurses straight to None, so that state never lasts past the call.
        /// </summary>
        private void SetSwitchState(SwitchState state)
        {
            switchState = state;

            if (switchState == SwitchState.SwitchingNormal)
            {
                switchTime = 0.05f;
            }
            else if (switchState == SwitchState.SwitchingFromThrow)
            {
                switchTime = 0.05f;
            }
            else if (switchState == SwitchState.Complete)
            {
                UpdateCurrentItem(currentSlot, GetItem(currentSlot));
            }
            else if(switchState == SwitchState.ItemScaleComplete)
            {
                if(curItem)
                {
                    curItem.OnItemScaleComplete();
                }
                SetSwitchState(SwitchState.None);
            }
        }

        /// <summary>
        /// Up, right, down and left map to slots 0 to 3; SwitchItem ignores slots at or past
        /// maxSize.
        /// </summary>
        private void ListenForItemSwitch()
        {
            if (myCharacter.controls.DpadUP)
            {
                SwitchItem(0);
            }
            else if (myCharacter.controls.DpadRIGHT)
            {
                SwitchItem(1);
            }
            else if (myCharacter.controls.DpadDOWN)
            {
                SwitchItem(2);
            }
            else if (myCharacter.controls.DpadLEFT)
            {
                SwitchItem(3);
            }
        }

        /// <summary>
        /// Suppressed after a moveable release until ActionButtonUp clears the flag.
        /// </summary>
        private void ActionButtonDown(bool button)
        {
            if (button && !waitForUpAfterMoveableDrop && curItem)
            {
                curItem.ActionDown();
            }
        }

        private void ActionButtonUp(bool button)
        {
            if (button)
            {
                waitForUpAfterMoveableDrop = false;
            }
        }

        private void ThrowButtonDown(bool button)
        {
            if (button && curItem)
            {
                curItem.ThrowButtonDown();
            }
        }

        private void ThrowButtonHeld(bool button)
        {
            if (button && curItem)
            {
                curItem.ThrowButtonHeld();
            }
        }

        private void DropButtonDown(bool button)
        {
            if (button && curItem && myCharacter.myVehicle == null)
            {
                curItem.DropButtonDown();
            }
        }

        /// <summary>
        /// False when nothing is selected.
        /// </summary>
        public bool CurItemNameEquals(string nameToCompare)
        {
            return curItem && curItem.GetWELVERENName().Equals(nameToCompare);
        }


        /// <summary>
        /// True while the selected item is being used, dropped or thrown; false with no selection.
        /// </summary>
        public bool UsingItem()
        {
            if (curItem != null)
            {
                if (curItem.GetItemState() == Item.ItemState.BeingUsed)
                    return true;

                if (curItem.GetItemState() == Item.ItemState.BeingDropped)
                    return true;

                if (curItem.GetItemState() == Item.ItemState.BeingThrown)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Out-of-range indices give null silently, unlike GetHeldItem, which also logs an error.
        /// </summary>
        public Item GetItem(int index)
        {
            if (heldItems.Length > index && index >= 0)
            {
                return heldItems[index];
            }
            return null;
        }

        /// <summary>
        /// Returns the last slot, which may be empty.
        /// </summary>
        public Item GetLastItem()
        {
            return heldItems[heldItems.Length - 1];
        }

        /// <summary>
        /// Prefers the current slot, else the first empty one, then selects the new item. E.g.
        /// slots [A, null, B] with currentSlot 0: slot 0 is taken, so the item goes to slot 1 and
        /// currentSlot becomes 1. A full inventory swaps out the selected item instead.
        /// </summary>
        public void AddItem(Item item)
        {
            if (!IsFull())
            {
                int slotAdded = currentSlot;
                if (heldItems[currentSlot] == null)
                {
                    heldItems[currentSlot] = item;
                    itemPhotonIds[currentSlot] = item.phoView.ViewID;
                }
                else
                {
                    slotAdded = AddItemInFirstAvailable(item);
                }
                UpdateCurrentItem(slotAdded, item);
            }
            else
            {
                SwapItem(item);
            }
            onInventoryUpdated?.Invoke();
        }

        /// <summary>
        /// The parameter shadows the property of the same name. The old item is deselected only if
        /// still held, and a null item leaves the slot selected with nothing active.
        /// </summary>
        private void UpdateCurrentItem(int currentSlot, Item item)
        {
            this.currentSlot = currentSlot;
            previousItem = curItem;
            if (previousItem && HasItem(previousItem)) //Shards get dropped so they are no longer in the inventory.
            {
                previousItem.ItemDeselect();
            }
            curItem = item;
            if (curItem != null)
            {
                curItem.ItemSelect();
            }
            onInventoryUpdated?.Invoke();
        }

        /// <summary>
        /// Returns -1 when full; both callers here check IsFull first.
        /// </summary>
        private int GetFirstAvailableSlot()
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] == null) return i;
            }
            return -1;
        }

        /// <summary>
        /// Stores the item and its ViewID in the first empty slot and returns that index, or -1
        /// with nothing stored.
        /// </summary>
        private int AddItemInFirstAvailable(Item item)
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] == null)
                {
                    heldItems[i] = item;
                    itemPhotonIds[i] = item.phoView.ViewID;
                    return i;
                }
            }

            //no opening
            return -1;
        }

        /// <summary>
        /// Stores without selecting, and deselects the item so it does not appear active.
        /// </summary>
        public void AddItemToInventoryOnly(Item toAdd)
        {
            AddItemInFirstAvailable(toAdd);

            toAdd.ItemDeselect();
        }

        /// <summary>
        /// Items not held are ignored; otherwise the emptied slot becomes current with no item
        /// selected, deselecting the removed one.
        /// </summary>
        public void RemoveItem(Item item)
        {
            if (!HasItem(item))
            {
                return;
            }
            

            int removedSlot = Remove(item);
            UpdateCurrentItem(removedSlot, null);
        }

        private void Removet(int index)
        {
            heldItems[index] = null;
        }

        /// <summary>
        /// Returns the freed slot, or -1 when the item is absent.
        /// </summary>
        private int Remove(Item item)
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] == item)
                {
                    heldItems[i] = null;
                    itemPhotonIds[i] = -1;
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the slot's previous occupant, possibly null.
        /// </summary>
        private Item Swap(int slot, Item toSwap)
        {
            Item returningItem = heldItems[slot];
            heldItems[slot] = toSwap;
            return returningItem;
        }

        /// <summary>
        /// Selecting the new item first matters: UpdateCurrentItem deselects the old item only
        /// while HasItem still finds it, which stays true until Swap replaces it. The old item is
        /// then dropped 0.25 units above the new one with its rotation.
        /// </summary>
        public void SwapItem(Item item)
        {
            UpdateCurrentItem(currentSlot, item);

            Item removedItem = Swap(currentSlot, item);
            removedItem.Drop();

            removedItem.transform.position = item.transform.position + (Vector3.up * 0.25f);

            removedItem.transform.rotation = item.transform.rotation;
        }

        /// <summary>
        /// Reports false before Set allocates the slots; a zero-size inventory counts as full.
        /// </summary>
        public bool IsFull()
        {
            if (heldItems == null)
            {
                return false;
            }

            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when no slot is occupied.
        /// </summary>
        public bool IsEmpty()
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each held item is made visible, given non-kinematic physics and dropped; curItem and
        /// currentSlot are left unchanged.
        /// </summary>
        public void RemoveAll()
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] != null)
                {
                    Item itemToRemove = GetItem(i);
                    itemToRemove.meshControl.ActivateMeshes();
                    itemToRemove.SetKinematic(false);
                    itemToRemove.Drop();
                    heldItems[i] = null;
                    itemPhotonIds[i] = -1;
                }
            }

            onInventoryUpdated?.Invoke();
        }
        public Item GetHeldItem(int index)
        {
            if (index < 0 || index >= heldItems.Length)
            {
                Debug.LogError("Accessing an item outside of inventory range; returning null.");
                return null;
            }
            return heldItems[index];
        }

        public int IndexOf(Item obj)
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] == obj)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// While switching, timer rises and the hand scale lerps from one to zero, e.g. timer 0.025
        /// of 0.05 gives 0.5. SwitchingFromThrow moves to SwitchingNormal without resetting timer,
        /// so the next frame reaches Complete. In Complete the timer runs back down, regrowing the
        /// hand, and Vector3.Lerp clamps any overshoot to scale zero or one.
        /// </summary>
        public void HandleSwitch()
        {
            if(switchState == SwitchState.None)
            {
                timer = 0f;
                myCharacter.bodyParts.rightHandHoldPos.transform.localScale = Vector3.one;
                return;
            }
            else if(switchState == SwitchState.Complete)
            {
                timer -= myCharacter.GetCharacterDeltaTime();
                if(timer < 0f)
                {
                    SetSwitchState(SwitchState.ItemScaleComplete);
                }
            }
            else if (switchState == SwitchState.SwitchingNormal || switchState == SwitchState.SwitchingFromThrow)
            {
                timer += myCharacter.GetCharacterDeltaTime();
                if (timer >= switchTime)
                {
                    if(switchState == SwitchState.SwitchingFromThrow)
                    {
                        SetSwitchState(SwitchState.SwitchingNormal);
                    }
                    else
                    {
                        SetSwitchState(SwitchState.Complete);
                    }
                }
            }
            myCharacter.bodyParts.rightHandHoldPos.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer / switchTime);
        }

        public Item GetPreviousItem()
        {
            return previousItem;
        }

        /// <summary>
        /// Public entry to the private SwitchItem, with the same checks.
        /// </summary>
        public void SwitchItemNetwork(int index)
        {
            SwitchItem(index);
        }
        /// <summary>
        /// Refuses the current slot, slots at or past maxSize, and any switch while the selected
        /// item disallows it; otherwise only the slot and switch state change here.
        /// </summary>
        private void SwitchItem(int index)
        {
            if (index == currentSlot) return;
            if (index >= maxSize) return;

            if (curItem)
            {
                if(!curItem.AllowInventorySwitching)
                {
                    return;
                }
            }

            currentSlot = index;

            SetSwitchState(SwitchState.SwitchingNormal);
        }

        /// <summary>
        /// Deselects the selected item before starting the ordinary switch.
        /// </summary>
        private void SwitchItemInstant(int index)
        {
            if (curItem)
            {
                curItem.ItemDeselect();
            }
            SwitchItem(index);
        }

        /// <summary>
        /// Compares by reference against every slot.
        /// </summary>
        public bool HasItem(Item item)
        {
            for (int i = 0; i < heldItems.Length; i++)
            {
                if (heldItems[i] == item)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetState(InventoryState state)
        {
            inventoryState = state;
        }

        /// <summary>
        /// Marks the item as being picked up by this character and enters PickingUp. With a
        /// selection, an item that joins the inventory and free room, it starts switching to the
        /// first empty slot.
        /// </summary>
        public void SetPickingUp(Item pickingUp)
        {
            this.pickingUp = pickingUp;

            pickingUp.SetBeingPickedUp(myCharacter);

            SetState(InventoryState.PickingUp);
            if(curItem != null && pickingUp.AddToInventoryOnPickup() && !IsFull())
            {
                SwitchItem(GetFirstAvailableSlot());
            }
        }

        public InventoryState GetInventoryState()
        {
            return inventoryState;
        }

        public Item GetCurrentPickup()
        {
            return pickingUp;
        }

        /// <summary>
        /// Requires a pending pickup; falls back to the item's own transform when it has no hold
        /// position.
        /// </summary>
        public Transform GetCurrentHoldPos()
        {
            if(pickingUp.holdPos != null)
            {
                return pickingUp.holdPos;
            }
            return pickingUp.transform;
        }

        /// <summary>
        /// Clearing the moveable while action is held arms the wait flag read by ActionButtonDown.
        /// </summary>
        public void SetMoveable(Item m)
        {
            moveable = m;
            if(m == null && myCharacter.controls.actionHeld)
            {
                waitForUpAfterMoveableDrop = true;
            }
        }

        public bool HasMoveable()
        {
            return hasMoveable;
        }

        public Item GetMoveable()
        {
            return moveable;
        }

        /// <summary>
        /// A shard goes to the right hand unless nextIsLeftHand is set; passing null clears both
        /// hands and flips the side. E.g. starting false: SetShard(s) fills the right,
        /// SetShard(null) clears both and sets true, then SetShard(t) fills the left.
        /// </summary>
        public void SetShard(Shard shard)
        {
            if(!nextIsLeftHand)
            {
                rightHandShard = shard;
            }
            else
            {
                leftHandShard = shard;
            }

            if(shard == null)
            {
                rightHandShard = null;
                leftHandShard = null;
                nextIsLeftHand = !nextIsLeftHand;
            }
        }
    }
}
