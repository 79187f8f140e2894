/*
 * Decorates a Christmas tree whose child items hang from fixed joints until the tree tips over. In
 * the DaddysNightmare game mode it swaps to the nightmare star and gives each light mesh the
 * nightmare material in slot 1.
 */
using UnityEngine;

namespace WELVEREN
{
    public class XmasTree : MonoBehaviour
    {
        [SerializeField] private GameObject xMasStar;
        [SerializeField] private GameObject nightmareStar;

        [SerializeField] private Material nightmareLightMat;
        [SerializeField] private MeshRenderer[] lightMeshes;
        
        Material[][] lightMaterials;

        Item[] items;
        
        void Start()
        {
            items = GetComponentsInChildren<Item>();
            
            if (GameMode.instance != null && GameMode.instance is DaddysNightmare)
            {
                SetupStar();
                SetupLightMaterial();
            }
        }

        private void Update()
        {
            // A dot product below 0.8 means the tree's up axis is tilted more than about 37
            // degrees from world up.
            if (Vector3.Dot(Vector3.up, transform.up) < 0.8f)
            {
                ReleaseItems();
            }
        }

        bool releasedItems = false;
        /// <summary>
        /// Runs only once; later calls return at once, so the joints are removed a single time.
        /// </summary>
        void ReleaseItems()
        {
            if (releasedItems) return;
            releasedItems = true;
            
            for (int i = 0; i < items.Length; i++)
            {
                items[i].RemoveFixedJoint();
            }
        }

        void SetupStar()
        {
            xMasStar.SetActive(false);
            nightmareStar.SetActive(true);
        }

        /// <summary>
        /// Renderer.materials returns a copy of the array, so the changed array must be assigned
        /// back for slot 1 to change; each mesh needs at least two materials.
        /// </summary>
        void SetupLightMaterial()
        {
            lightMaterials = new Material[lightMeshes.Length][];
            
            for (int i = 0; i < lightMeshes.Length; i++)
            {
                lightMaterials[i] = lightMeshes[i].materials;
                lightMaterials[i][1] = nightmareLightMat;
                lightMeshes[i].materials = lightMaterials[i];
            }
        }
    }
}
