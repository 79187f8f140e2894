/*
 * Grows fruit at one spawn point on a tree, kept in step over Photon. The owning client decides
 * how many fruits the point gives and which fruit comes next, then sends an RPC that makes every
 * client create it, scale it up while it cannot be detected, and enable it once grown. After the
 * fruit is held, moved or disabled, the point waits a random cooldown and spawns again until the
 * count runs out.
 */
using UnityEngine;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    public class FruitTreeSpawn : MonoBehaviour
    {
        [Foldout("Setup")]
        [SerializeField] PhotonView phoView;
        [Foldout("Setup")]
        [SerializeField] Mesh gizmo;
        [Foldout("Setup")]
        [SerializeField] Item_Data fruitList;

        public enum SpawnState
        {
            Growing,
            Ready,
            Cooldown,
            Depleted
        }

        /// <summary>
        /// Setting the state resets growTimer, so growing and cooldown both count from zero;
        /// Depleted also disables the component, which stops Update.
        /// </summary>
        public SpawnState spawnState
        {
            get { return _state; }
            private set 
            { 
                _state = value;
                growTimer = 0f;
                if (value == SpawnState.Depleted)
                {
                    enabled = false;
                }
            }
        }

        [SerializeField]
        SpawnState _state;
         
        [SerializeField]
        [Foldout("Debug")]
        Fruit currentFruit;


        [HeaderAttribute("Set to -1 for infinite.")]
        [Foldout("Setup")]
        [SerializeField]
        int maxSpawns = 3;

        [SerializeField]
        [Foldout("Debug")]
        int amountToSpawn = 0;

        [SerializeField]
        [Foldout("Debug")]
        int spawnedCount = 0;


        float growTimer = 0f;
        float growSpeed = 0.5f;

        float growCooldown;
        [SerializeField]
        [Foldout("Setup")]
        float minGrowCooldown = 30f;
        [Foldout("Setup")]
        [SerializeField]
        float maxGrowCooldown = 60f;

        [SerializeField]
        [Foldout("Setup")]
        FIMSpace.Jiggling.FJiggling_Simple jiggle;


        Vector3 targetScale;

        private void OnDrawGizmos()
        {
            Gizmos.DrawMesh(gizmo, transform.position, Quaternion.identity);
        }

        private void Start()
        {

            // Random.Range with ints excludes the maximum, so maxSpawns 3 gives 0 to 2 plus one,
            // which is 1 to 3 fruits.
            amountToSpawn = UnityEngine.Random.Range(0, maxSpawns) + 1;
            growCooldown = UnityEngine.Random.Range(minGrowCooldown, maxGrowCooldown);
            SpawnFruit();
        }

        private void SpawnFruit()
        {
            // Only the owner's roll limits the spawns; the others follow its RPCs.
            if (!phoView.IsMine) return;

            if (spawnedCount >= amountToSpawn && maxSpawns != -1)
            {
                spawnState = SpawnState.Depleted;
                return;
            }

            // Picks a random index into the fruit list and allocates a view ID. RpcTarget.All
            // includes the owner, so the owner spawns through the same path as everyone else.
            phoView.RPC(nameof(SpawnFruit),RpcTarget.All,UnityEngine.Random.Range(0, fruitList.itemResourceData.Count), PhotonNetwork.AllocateViewID(PhotonNetwork.LocalPlayer.ActorNumber));
        }

        [PunRPC]
        public void SpawnFruit(int id, int photonViewId)
        {

            // Counted on every client that receives the RPC, not only the owner.
            spawnedCount++;
            try
            {
                currentFruit = Instantiate(Resources.Load<Fruit>(fruitList.itemResourceData[id].prefabPath), null);
                currentFruit.SetTree(this);
            }
            catch
            {
                Debug.LogError("FAILED TO SPAWN FRUIT ID: " + id);
            }
            currentFruit.phoView.ViewID = photonViewId;

            // The fruit starts at zero scale, undetectable and with colliders off; Update grows
            // it.
            currentFruit.transform.localScale = Vector3.zero;
            currentFruit.transform.parent = transform;
            currentFruit.transform.position = transform.position;
            currentFruit.SetStateUndetectable();
            currentFruit.colliders.Deactivate();

            spawnState = SpawnState.Growing;
        }

        void Update()
        {
            if (spawnState == SpawnState.Growing)
            {
                if (currentFruit == null) return;

                // With growSpeed 0.5, growth lasts two seconds. The fruit lerps up to 0.7 scale,
                // then snaps to full scale when it becomes ready.
                growTimer += Time.deltaTime*growSpeed;
                currentFruit.SetStateUndetectable();
                targetScale = Vector3.Lerp(Vector3.zero, Vector3.one * 0.7f, growTimer);
                currentFruit.transform.localScale = targetScale;

                if (growTimer >= 1f)
                {
                    spawnState = SpawnState.Ready;
                    currentFruit.transform.localScale = Vector3.one;
                    currentFruit?.SetStateDetectable();
                    currentFruit.colliders.Activate();
                }
            }
            else if (spawnState == SpawnState.Ready)
            {
                // When a character holds the fruit, or it is being moved or disabled, the
                // reference is dropped so the tree stops tracking it.
                if (currentFruit.myCharacter != null || currentFruit.GetItemState() == Item.ItemState.BeingMoved || currentFruit.GetItemState() == Item.ItemState.DISABLED)
                {
                    currentFruit = null;
                    spawnState = SpawnState.Cooldown;
                }
            }
            else if (spawnState == SpawnState.Cooldown)
            {
                growTimer += Time.deltaTime;
                if (growTimer >= growCooldown)
                {
                    // On clients that are not the owner this returns at once, so they stay in
                    // Cooldown until the owner's RPC sets Growing.
                    SpawnFruit();
                }
            }
        }
    }
}
