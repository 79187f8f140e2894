/*
 * Keeps one object's mesh and skinned mesh renderers and switches them on and off together with
 * extra game objects. It also draws an outline pass over them with one shared material, and can
 * grow meshes from zero scale. SetRenderers fills the lists and the index-aligned meshFilters and
 * curMaterials arrays, and DrawOutline depends on those arrays. The activeMeshes flag makes
 * repeated activate or deactivate calls do nothing.
 */
using Homebrew;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
namespace WELVEREN
{
    [System.Serializable]
    public class MeshControl
    {
        public Transform meshHolder;
        [SerializeField]
        private bool MeshesAssignedInEditor = false;
        private Material[] curMaterials;
        /// <summary>
        /// Static, so one outline material is loaded lazily and shared by every instance.
        /// </summary>
        private static Material sharedOutlineMaterial;

        /// <summary>
        /// Starts true, so ActivateMeshes does nothing until DeactivateMeshes has run.
        /// </summary>
        private bool activeMeshes = true;
        private Matrix4x4 matrix = Matrix4x4.identity;
        [Foldout("Debug", false)]
        [SerializeField]
        public List<MeshRenderer> meshes;
        [SerializeField]
        [Foldout("Debug", false)]
        private List<SkinnedMeshRenderer> skinnedMeshes;
        /// <summary>
        /// Created on first access. A ReadOnlyCollection is a view over the list, so later changes
        /// to meshes show through it.
        /// </summary>
        private ReadOnlyCollection<MeshRenderer> readOnlyMeshs;

        private ReadOnlyCollection<SkinnedMeshRenderer> readOnlySkinnedMeshes;
        public MeshRenderer[] outlineMeshes;
        private MeshFilter[] outlineMeshFilters;
        private MeshFilter[] meshFilters;

        [SerializeField]
        private GameObject[] disableWithMeshes;
        public bool isTransparent = false;
        public bool useSkinnedMeshes;


        public ReadOnlyCollection<MeshRenderer> Meshes
        {
            get
            {
                if (readOnlyMeshs == null)
                {
                    readOnlyMeshs = new ReadOnlyCollection<MeshRenderer>(meshes);
                }
                return readOnlyMeshs;
            }
        }

        public ReadOnlyCollection<SkinnedMeshRenderer> SkinnedMeshes
        {
            get
            {
                if (readOnlySkinnedMeshes == null)
                {
                    readOnlySkinnedMeshes = new ReadOnlyCollection<SkinnedMeshRenderer>(skinnedMeshes);
                }
                return readOnlySkinnedMeshes;
            }
        }

        /// <summary>
        /// meshes may be null, but skinnedMeshes and disableWithMeshes are used as they are.
        /// </summary>
        public virtual void DeactivateMeshes()
        {

            if (!activeMeshes) { return; }
            activeMeshes = false;
            if (meshes != null)
            {
                for (int i = 0; i < meshes.Count; i++)
                {
                    meshes[i].enabled = false;
                }
            }
            for (int i = 0; i < skinnedMeshes.Count; i++)
            {
                skinnedMeshes[i].enabled = false;
            }

            for (int i = 0; i < disableWithMeshes.Length; i++)
            {
                disableWithMeshes[i].gameObject.SetActive(false);
            }

        }
        public virtual void ActivateMeshes()
        {
            if (activeMeshes) { return; }
            activeMeshes = true;
            if (meshes != null)
            {
                for (int i = 0; i < meshes.Count; i++)
                {
                    meshes[i].enabled = true;
                }
            }

            for (int i = 0; i < skinnedMeshes.Count; i++)
            {
                skinnedMeshes[i].enabled = true;
            }

            for (int i = 0; i < disableWithMeshes.Length; i++)
            {
                disableWithMeshes[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Only enabled renderers are collected and sorted by type. For example, one skinned
        /// renderer, one mesh renderer and one disabled mesh renderer give one entry in each list.
        /// </summary>
        public void SetRenderers(Renderer[] renderers)
        {
            if (!MeshesAssignedInEditor)
            {
                meshes.Clear();
                skinnedMeshes.Clear();
                if (renderers != null)
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        if (renderers[i].enabled)
                        {
                            if (renderers[i] is SkinnedMeshRenderer)
                            {
                                skinnedMeshes.Add(renderers[i] as SkinnedMeshRenderer);
                            }
                            else if (renderers[i] is MeshRenderer)
                            {
                                meshes.Add(renderers[i] as MeshRenderer);
                            }
                        }
                    }
                    // Index i of meshFilters and curMaterials matches meshes[i].
                    meshFilters = new MeshFilter[meshes.Count];
                    curMaterials = new Material[meshes.Count];
                    for (int i = 0; i < meshes.Count; i++)
                    {
                        curMaterials[i] = meshes[i].sharedMaterial;
                        meshFilters[i] = meshes[i].gameObject.GetComponent<MeshFilter>();
                    }
                }
                // Rebuilds the outline filters from the current outlineMeshes array.
                SetOutlineRenderers(outlineMeshes);
            }
            else
            {
                meshFilters = new MeshFilter[meshes.Count];
                curMaterials = new Material[meshes.Count];
                for (int i = 0; i < meshes.Count; i++)
                {
                    curMaterials[i] = meshes[i].sharedMaterial;
                    meshFilters[i] = meshes[i].gameObject.GetComponent<MeshFilter>();
                }
            }
        }

        /// <summary>
        /// A null entry leaves a null filter slot, which DrawOutline skips.
        /// </summary>
        public void SetOutlineRenderers(params MeshRenderer[] newMeshes)
        {
            this.outlineMeshes = newMeshes;
            outlineMeshFilters = new MeshFilter[outlineMeshes.Length];
            for (int i = 0; i < outlineMeshes.Length; i++)
            {
                if (outlineMeshes[i] == null) { continue; }
                outlineMeshFilters[i] = outlineMeshes[i].gameObject.GetComponent<MeshFilter>();
            }
        }
        public virtual void DrawOutline(Camera camera)
        {
            if (sharedOutlineMaterial == null)
            {
                sharedOutlineMaterial = Resources.Load<Material>("Materials/Outline");
            }
            // With no outline meshes, every mesh is drawn. There is one DrawMesh call per material
            // slot, with the slot index as submesh index. A mesh with two materials gets calls for
            // submeshes 0 and 1.
            if (outlineMeshes.Length == 0)
            {
                for (int j = 0; j < meshes.Count; j++)
                {
                    for (int i = 0; i < meshes[j].materials.Length; i++)
                    {
                        matrix = meshes[j].transform.localToWorldMatrix;

                        Graphics.DrawMesh(meshFilters[j].mesh, matrix, sharedOutlineMaterial, Layers.Outline, camera, i, null, false, false, false);
                    }
                }
            }
            else
            {
                for (int j = 0; j < outlineMeshes.Length; j++)
                {
                    if (outlineMeshes[j] == null) { continue; }
                    for (int i = 0; i < outlineMeshes[j].materials.Length; i++)
                    {
                        matrix = outlineMeshes[j].localToWorldMatrix;
                        Graphics.DrawMesh(outlineMeshFilters[j].mesh, matrix, sharedOutlineMaterial, Layers.Outline, camera, i, null, false, false, false);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the coroutine on GameManager's instance, since this class is not a MonoBehaviour.
        /// </summary>
        public void Grow(float time)
        {
            GameManager.instance.StartCoroutine(GrowIEnumerator(time));
        }
        IEnumerator GrowIEnumerator(float time)
        {
            float timer = 0;
            for (int i = 0; i < meshes.Count; i++)
            {
                meshes[i].transform.localScale = Vector3.zero;
            }
            // Each yield sits inside the mesh loop, so each frame advances timer once and scales
            // one mesh in turn. The while test runs only after a full pass, and the last loop sets
            // every mesh to full scale.
            while (timer < 1 && meshes.Count > 0)
            {
                for (int i = 0; i < meshes.Count; i++)
                {
                    yield return null;
                    timer += Time.deltaTime / time;
                    meshes[i].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
                }
            }
            for (int i = 0; i < meshes.Count; i++)
            {
                meshes[i].transform.localScale = Vector3.one;
            }
        }
    }
}
