/*
 * Tracks which characters, items and vehicles are inside this object's trigger colliders and turns
 * Unity's enter and exit callbacks into virtual hooks that subclasses override. OnTriggerEnter and
 * OnTriggerExit sort each collider by tag or layer into one of the tracked lists, filtered by the
 * Hit flags, and call the matching OnXEntered or OnXExited hook. While anything is tracked, Update
 * prunes stale entries and calls ApplyEffect once per frame. OnDisable fires exit hooks for
 * everything still listed and empties the lists, so a re-enabled zone starts out empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public abstract class EffectZone : MonoBehaviour
    {
        /// <summary>
        /// Layer index that Reset gives the zone's GameObject when the component is added or reset
        /// in the editor.
        /// </summary>
        public static int TRIGGER_LAYER = 29;
        /// <summary>
        /// Recomputed at the start of every Update from IsOccupied; only Occupied lets pruning and
        /// ApplyEffect run that frame.
        /// </summary>
        public enum ZoneState { Empty, Occupied }

        /// <summary>
        /// Each flag is checked on both enter and exit, so turning one off while something of that
        /// kind is inside stops its exit from being seen; for example, an item then stays listed
        /// until Update prunes it as null or Held.
        /// </summary>
        [FoldoutAttribute("Hit Options", false)] [SerializeField] protected bool HitCharacters = true;
        [FoldoutAttribute("Hit Options", false)] [SerializeField] protected bool HitItems = true;
        [FoldoutAttribute("Hit Options", false)] [SerializeField] protected bool HitVehicles = true;
        /// <summary>
        /// Characters whose characterType is Daddy are filtered by HitDaddies; every other
        /// character type falls under HitBabies.
        /// </summary>
        [FoldoutAttribute("Hit Options", false)] [SerializeField] protected bool HitDaddies = true;
        [FoldoutAttribute("Hit Options", false)] [SerializeField] protected bool HitBabies = true;
        [FoldoutAttribute("Hit Options", false)] [SerializeField] protected bool HitOther = true;

        LayerMask toCast = 1 << Item.CHARACTER_LAYER;

        /// <summary>
        /// inTheZone and characterColliderInTheZone are parallel lists: index i holds a character
        /// and the collider it entered through, so a character touching with two colliders is
        /// listed twice, and every add or remove must change both lists at the same index.
        /// </summary>
        [FoldoutAttribute("Debug", true)]
        [SerializeField] protected List<Character> inTheZone = new List<Character>();
        [SerializeField] protected List<Collider> characterColliderInTheZone = new List<Collider>();
        [SerializeField] protected List<Item> itemsInTheZone = new List<Item>();
        [SerializeField] protected List<Vehicle> vehiclesInTheZone = new List<Vehicle>();
        [SerializeField] ZoneState zoneState = ZoneState.Empty;

        /// <summary>
        /// Returns the live list itself, so callers see later additions and removals.
        /// </summary>
        public List<Character> InTheZone { get { return inTheZone; } }

        public List<Item> ItemsInTheZone { get { return itemsInTheZone; } }

        public List<Vehicle> VehiclesInTheZone { get { return vehiclesInTheZone; } }

        //Events
        protected virtual void Awake()
        {
            // Starts play with fresh empty lists, discarding whatever the serialized debug fields
            // held.
            inTheZone = new List<Character>();
            itemsInTheZone = new List<Item>();
            vehiclesInTheZone = new List<Vehicle>();
        }

        protected virtual void OnDisable()
        {
            // Exit hooks run before the lists are cleared; a character listed once per collider
            // gets OnCharacterExited once per entry.
            for (int i = 0; i < inTheZone.Count; i++)
            {
                OnCharacterExited(inTheZone[i]);
            }

            inTheZone.Clear();
            characterColliderInTheZone.Clear();

            for (int i = 0; i < itemsInTheZone.Count; i++)
            {
                OnItemExited(itemsInTheZone[i]);
            }

            itemsInTheZone.Clear();

            for (int i = 0; i < vehiclesInTheZone.Count; i++)
            {
                OnVehicleExited(vehiclesInTheZone[i]);
            }

            vehiclesInTheZone.Clear();
            
        }

        /// <summary>
        /// Occupancy is decided before pruning, so a zone whose last entry is pruned this frame
        /// still counts as Occupied until the next Update.
        /// </summary>
        protected virtual void Update()
        {
            if (IsOccupied())
            {
                SetZoneState(ZoneState.Occupied);
            }
            else
            {
                SetZoneState(ZoneState.Empty);
            }

            if (zoneState == ZoneState.Occupied)
            {
                // Destroyed items are dropped with no hook; items a character is now holding are
                // removed and reported through OnItemExited.
                for (int i = 0; i < itemsInTheZone.Count; i++)
                {
                    if (itemsInTheZone[i] == null)
                    {
                        var smth = itemsInTheZone[i];
                        itemsInTheZone.RemoveAt(i);
                    }
                    else if (itemsInTheZone[i].CurrentItemState == Item.ItemState.Held)
                    {
                        var smth = itemsInTheZone[i];
                        itemsInTheZone.RemoveAt(i);
                        OnItemExited(smth);
                    }
                }

                // Runs after item pruning but before character pruning, so a character whose
                // collider was deactivated this frame still receives this frame's effect.
                ApplyEffect();

                for (int i = 0; i < inTheZone.Count; i++)
                {
                    // Catches character colliders that were destroyed, or whose GameObject was
                    // deactivated, while they were listed.
                    if (characterColliderInTheZone[i] == null || !characterColliderInTheZone[i].gameObject.activeSelf)
                    {
                        Character removed = inTheZone[i];
                        inTheZone.RemoveAt(i);

                        characterColliderInTheZone.RemoveAt(i);
                        // Steps back so the entry that shifted into slot i is examined next.
                        i--;

                        // The exit hook fires only once no other collider of the same character
                        // remains; for example, a character listed via two colliders that loses
                        // one keeps its second entry and gets no exit.
                        bool stillIn = false;
                        for (int j = 0; j < inTheZone.Count; j++)
                        {
                            if (inTheZone[j] == removed)
                            {
                                stillIn = true;
                            }
                        }

                        if (!stillIn)
                        {
                            OnCharacterExited(removed);
                        }
                    }
                }

                // Destroyed vehicles are removed without calling OnVehicleExited.
                for (int i = 0; i < vehiclesInTheZone.Count; i++)
                {
                    if (vehiclesInTheZone[i] == null)
                    {
                        vehiclesInTheZone.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Called once per frame from Update while the zone is Occupied.
        /// </summary>
        protected virtual void ApplyEffect()
        {
        }

        /// <summary>
        /// Virtual so subclasses can count extra contents as occupancy; MicrowaveZone adds its
        /// metal list.
        /// </summary>
        protected virtual bool IsOccupied()
        {
            return (inTheZone.Count > 0 || itemsInTheZone.Count > 0 || vehiclesInTheZone.Count > 0);
        }

        public bool HasCharacter()
        {
            return inTheZone.Count > 0;
        }

        /// <summary>
        /// Branches are tried in order: object tag or item layer first, then character tag, vehicle
        /// tag, and anything else goes to OnOtherEntered.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider other)
        {
            // Objects are resolved through the attached rigidbody, so every child collider maps to
            // the same WELVERENObject. Colliders without a rigidbody are ignored.
            if (other.CompareTag(StaticStrings.OBJECTTAG) || other.gameObject.layer == Item.ITEMLAYER)
            {
                Rigidbody r = other.attachedRigidbody;
                if(r == null) { return; }
                WELVERENObject entry = r.GetComponent<WELVERENObject>();
                if (entry)
                {
                    // Uses Unity's object-to-bool conversion, so the branch is taken only for a
                    // live Item.
                    if (entry as Item)
                    {
                        if (!HitItems) { return; }
                        Item item = entry as Item;
                        if (item != null && !itemsInTheZone.Contains(item))
                        {
                            itemsInTheZone.Add(item);

                            OnItemEntered(item);
                        }
                    }
                    else if (entry as Vehicle)
                    {
                        if (!HitVehicles) { return; }
                        Vehicle v = entry as Vehicle;
                        if (v != null && !vehiclesInTheZone.Contains(v))
                        {
                            vehiclesInTheZone.Add(v);

                            OnVehicleEntered(v);
                        }
                    }
                    else
                    {
                        // A WELVERENObject that is neither an Item nor a Vehicle goes to
                        // OnOtherEntered; a rigidbody without a WELVERENObject does nothing.
                        if (HitOther)
                        {
                            OnOtherEntered(other);
                        }
                    }
                }
            }
            else if (other.CompareTag(StaticStrings.CHARACTERTAG))
            {
                // Trigger colliders on characters are ignored, so only their solid colliders
                // register.
                if (!HitCharacters || other.isTrigger) { return; }
                // Every collider carrying the character tag is expected to carry a
                // CharacterCollider component.
                Character character = other.GetComponent<CharacterCollider>().GetCharacter();

                if (character == null) { return; }

                // Duplicates are checked on the (character, collider) pair, so the same character
                // can enter again through another collider.
                for (int i = 0; i < inTheZone.Count; i++)
                {
                    if (inTheZone[i] == character && characterColliderInTheZone[i] == other)
                    {
                        return;
                    }
                }

                if (character.characterType == CharacterType.Daddy)
                {
                    if (!HitDaddies) { return; }
                }
                else
                {
                    if (!HitBabies) { return; }
                }

                // Adding to both lists together keeps their indices aligned; OnCharacterEntered
                // fires for every new pair, including a second collider of a character already
                // listed.
                inTheZone.Add(character);
                characterColliderInTheZone.Add(other);

                OnCharacterEntered(character);
            }
            else if (other.CompareTag(Vehicle.TAG_VEHICLE))
            {
                if (!HitVehicles) { return; }

                // Vehicle-tagged colliders are resolved through their attached rigidbody's Vehicle
                // component.
                Vehicle v = other.attachedRigidbody.GetComponent<Vehicle>();

                if (v != null && !vehiclesInTheZone.Contains(v))
                {
                    vehiclesInTheZone.Add(v);

                    OnVehicleEntered(v);
                }
            }
            else
            {
                if (HitOther)
                {
                    OnOtherEntered(other);
                }
            }
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            if (other.CompareTag(StaticStrings.OBJECTTAG) || other.gameObject.layer == Item.ITEMLAYER)
            {
                Rigidbody r = other.attachedRigidbody;
                if (r == null) { return; }
                WELVERENObject entry = r.GetComponent<WELVERENObject>();
                if(entry as Item)
                {
                    if (!HitItems) { return; }
                    Item item = entry as Item;
                    if (item != null && itemsInTheZone.Contains(item))
                    {
                        itemsInTheZone.Remove(item);

                        OnItemExited(item);
                    }
                }
                else if(entry as Vehicle)
                {
                    if (!HitVehicles) { return; }
                    Vehicle v = entry as Vehicle;
                    if (v != null && vehiclesInTheZone.Contains(v))
                    {
                        vehiclesInTheZone.Remove(v);

                        OnVehicleExited(v);
                    }
                }
            }
            else if (other.CompareTag(StaticStrings.CHARACTERTAG))
            {
                if (!HitCharacters || other.isTrigger) { return; }
                Character character = other.GetComponent<CharacterCollider>().GetCharacter();

                if (character == null) { return; }

                if (character.characterType == CharacterType.Daddy)
                {
                    if (!HitDaddies) { return; }
                }
                else
                {
                    if (!HitBabies) { return; }
                }

                // Removes the entry matching both the character and this collider, leaving entries
                // for the character's other colliders in place, and fires OnCharacterExited for
                // each removed pair.
                for (int i = 0; i < inTheZone.Count; i++)
                {
                    if (inTheZone[i] == character && characterColliderInTheZone[i] == other)
                    {
                        inTheZone.RemoveAt(i);
                        characterColliderInTheZone.RemoveAt(i);

                        OnCharacterExited(character);
                    }
                }
            }
            else if (other.CompareTag(Vehicle.TAG_VEHICLE))
            {
                if (!HitVehicles) { return; }
                Vehicle v = other.attachedRigidbody.GetComponent<Vehicle>();

                if (v != null && vehiclesInTheZone.Contains(v))
                {
                    vehiclesInTheZone.Remove(v);

                    OnVehicleExited(v);
                }
            }
            else
            {
                if (HitOther)
                {
                    OnOtherExited(other);
                }
            }
        }

        /// <summary>
        /// Hook implementations here are empty; overrides call base first.
        /// </summary>
        protected virtual void OnVehicleEntered(Vehicle entered)
        {
            
        }

        protected virtual void OnCharacterEntered(Character entered)
        {

        }

        protected virtual void OnItemEntered(Item entered)
        {

        }

        protected virtual void OnVehicleExited(Vehicle exited)
        {
            
        }

        protected virtual void OnCharacterExited(Character exited)
        {

        }

        protected virtual void OnItemExited(Item exited)
        {

        }

        protected virtual void OnOtherEntered(Collider other)
        {

        }

        protected virtual void OnOtherExited(Collider other)
        {

        }

        //Methods
        void SetZoneState(ZoneState state)
        {
            zoneState = state;
        }

        /// <summary>
        /// Reset is Unity's editor callback for adding or resetting a component.
        /// </summary>
        void Reset()
        {
            gameObject.layer = TRIGGER_LAYER;
        }

        /// <summary>
        /// Matches by reference against the tracked list; a character listed through several
        /// colliders still returns true.
        /// </summary>
        public bool ContainsCharacter(Character c)
        {
            return inTheZone.Contains(c);
        }

        public bool ContainsVehicle(Vehicle v)
        {
            return vehiclesInTheZone.Contains(v);
        }
    }
}
