/*
 * Holds a room's identity, type and enabled state, its spawn points, and lazily created child
 * containers for spawned objects. TurnOffRoom marks the room Disabled and fires onTurnedOffRoom.
 * Other components, such as window colliders, read that state. On Start, if outlets are enabled,
 * the master client places a random subset of outlet objects over the network and puts them under
 * the interactable container.
 */
using System.Collections.Generic;
using Homebrew;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using Photon.Pun;

namespace WELVEREN
{
    public class Room : MonoBehaviour
    {
        /// <summary>
        /// Tag string for room objects; it is static and public, so any code can change it.
        /// </summary>
        public static string ROOM_TAG = "Room";

        [SerializeField]
        [Header("This is the common string used to identify the room.")]
        public string RoomName = "";

        [SerializeField]
        private RoomType type;
        public RoomType Type { get { return type; } }

        [SerializeField][Foldout("Debug")]
        private RoomState roomState;
        public RoomState _RoomState
        {
            get { return roomState; }
        }

        public UnityEvent onTurnedOffRoom;
        /// <summary>
        /// Virtual so subclasses can add shutdown work; the state is set before listeners run, so
        /// they already see Disabled.
        /// </summary>
        public virtual void TurnOffRoom()
        {
            roomState = RoomState.Disabled;
            onTurnedOffRoom?.Invoke();
        }

        public SpawnPositions spawns;
        [System.Serializable]
        public class SpawnPositions
        {
            public Transform[] daddySpawns;
            public CribSpawnPosition[] babyCribPositions;
        }

        /// <summary>
        /// Candidate positions for outlets; only the transform of each entry is used.
        /// </summary>
        public List<GameObject> outletList;
        public bool haveOutlets = true;
        private string powerOutletPath = "Interactable/Outlet/PowerOutlet_interactable";
        [SerializeField][Foldout("Outlet Amount")]
        private int outletAmount = 4;

        private Transform itemParent;
        public Transform ItemParent
        {
            get
            {
                // Created on first access, parented to this room and reset to local identity, so
                // items spawn relative to the room.
                if (itemParent != null) { return itemParent; }
                else
                {
                    itemParent = (new GameObject("Items/")).transform;
                    itemParent.parent = this.transform;
                    itemParent.LocalReset();
                    return itemParent;
                }
            }
        }

        private Transform vehicleParent;
        public Transform VehicleParent
        {
            get
            {
                if (vehicleParent != null) { return vehicleParent; }
                else
                {
                    vehicleParent = (new GameObject("Vehicles/")).transform;
                    vehicleParent.parent = this.transform;
                    vehicleParent.LocalReset();
                    return vehicleParent;
                }
            }
        }

        
        private Transform welverenObjectParent;
        public Transform WELVERENObjectParent
        {
            get
            {
                if (welverenObjectParent != null) { return welverenObjectParent; }
                else
                {
                    welverenObjectParent = (new GameObject("WELVERENObjects/")).transform;
                    welverenObjectParent.parent = this.transform;
                    welverenObjectParent.LocalReset();
                    return welverenObjectParent;
                }
            }
        }

        private Transform interactableParent;
        public Transform InteractableParent
        {
            get
            {
                if (interactableParent != null) { return interactableParent; }
                else
                {
                    // This container is created with the same name as the WELVERENObjects container, so
                    // both appear alike in the hierarchy.
                    interactableParent = (new GameObject("WELVERENObjects/")).transform;
                    interactableParent.parent = this.transform;
                    interactableParent.LocalReset();
                    return interactableParent;
                }
            }
        }

        [SerializeField][Foldout("Debug")]
        private RoomOcclusion occlusion;
        public RoomOcclusion RoomOcclusion { get { return occlusion; } }
        /// <summary>
        /// Reads RoomOcclusion from this same GameObject; it stays null when none is attached.
        /// </summary>
        private void Awake()
        {
            occlusion = GetComponent<RoomOcclusion>();
        }

        public void Start()
        {
            if(haveOutlets) { SpawnRandom(); }
        }

        /// <summary>
        /// Picks outlet positions at random without repeats. It builds the index list 0..n-1 and
        /// removes each chosen index, so no position is used twice. With 6 entries and outletAmount
        /// 4, four distinct positions are used. With 3 entries, the loop ends after 3 when indices
        /// runs out.
        /// </summary>
        public void SpawnRandom()
        {
            // Only the master client spawns; PhotonNetwork.Instantiate creates the object for the
            // other clients.
            if (!PhotonNetwork.IsMasterClient)
                return;

            List<int> indices = new List<int>();

            for (int i = 0; i < outletList.Count; i++)
                indices.Add(i);

            for (int i = 0; i < outletAmount && indices.Count > 0; i++)
            {
                // Random.Range with ints excludes the upper bound, so randomIndex is always a
                // valid index.
                int randomIndex = Random.Range(0, indices.Count);
                int outletListIndex = indices[randomIndex];
                indices.RemoveAt(randomIndex);

                Debug.Log("Spawning outlet!");
                Object o = PhotonNetwork.Instantiate(powerOutletPath, outletList[outletListIndex].transform.position, outletList[outletListIndex].transform.rotation);
                GameObject outletGO = (GameObject)o;
                // The parent is set here on the master client only.
                outletGO.transform.parent = InteractableParent;
            }
        }

        #region Public

        public Room.RoomState GetRoomState()
        {
            return roomState;
        }

        public enum RoomType { Indoor, Outdoor };
        public enum RoomState { Enabled, Disabled };
    }

    #endregion
}
