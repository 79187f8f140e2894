/*
 * Reparents a character's mesh root under a container chosen from its ModelSwapper. The choice is
 * the daddy or baby skin transform, or a per-skin override transform when the current skin matches
 * one. Start does this with the ModelSwapper found on this object or a parent, and GetParent
 * reports the container the same rules pick. A context-menu action creates the two skin containers
 * as children when they are missing.
 */
using UnityEngine;

namespace WELVEREN {
public class SkinTransform : MonoBehaviour
{
    public Transform meshParent;
    public Transform babySkinTransform;
    public Transform daddySkinTransform;

    [SerializeField]
    private PerSkinOverride[] perSkinOverrides;

    private ModelSwapper modelSwapper;
    private CharacterType characterType;
    private Transform parent;

    protected virtual void Start()
    {
        SetMeshParent(null);
    }

    [ContextMenu("Set Up Skin Transform")]
    private void SetUpSkinTransforms()
    {
        // Looks only among direct children by name, and creates and attaches a new container only
        // when none is found, so repeated use does not duplicate it.
        babySkinTransform = transform.Find("BabySkinTransform");
        if (babySkinTransform == null)
        {
            babySkinTransform = new GameObject("BabySkinTransform").transform;
            babySkinTransform.transform.parent = transform;
            babySkinTransform.LocalReset();
        }

        daddySkinTransform = transform.Find("DaddySkinTransform");
        if (daddySkinTransform == null)
        {
            daddySkinTransform = new GameObject("DaddySkinTransform").transform;
            daddySkinTransform.parent = transform;
            daddySkinTransform.LocalReset();
        }
    }

    public void SetMeshParent(ModelSwapper newModelSwapper = null)
    {
        // Unity's bool test treats a missing or destroyed argument as absent and falls back to the
        // nearest ModelSwapper on this object or a parent; one must exist.
        modelSwapper = newModelSwapper ? newModelSwapper : GetComponentInParent<ModelSwapper>();
        characterType = modelSwapper.isBaby ? CharacterType.Baby : CharacterType.Daddy;

        if (characterType == CharacterType.Daddy)
        {
            // If the matching container is unassigned, meshParent keeps its current parent.
            if (daddySkinTransform)
            {
                meshParent.parent = daddySkinTransform;
            }
        }
        else if (babySkinTransform)
        {
            meshParent.parent = babySkinTransform;
        }

        // Overrides run after the base choice, so a matching skin replaces it. If several entries
        // match, the last one wins.
        SetupPerSkinOverrides();
        // Runs last so it acts on meshParent under its final parent.
        meshParent.LocalReset();
    }

    private void SetupPerSkinOverrides()
    {
        for (int i = 0; i < perSkinOverrides.Length; i++)
        {
            if (modelSwapper.CurrentSkin == perSkinOverrides[i].Skin)
            {
                meshParent.parent = perSkinOverrides[i].transform;
            }
        }
    }

    public Transform GetParent(bool reset = false, ModelSwapper newModelSwapper = null)
    {
        // Returns the cached result unless reset is passed.
        if (parent != null && !reset)
        {
            return parent;
        }

        modelSwapper = newModelSwapper ? newModelSwapper : GetComponentInParent<ModelSwapper>();
        characterType = modelSwapper.isBaby ? CharacterType.Baby : CharacterType.Daddy;

        for (int i = 0; i < perSkinOverrides.Length; i++)
        {
            // Here the first matching override is returned.
            if (modelSwapper.CurrentSkin == perSkinOverrides[i].Skin)
            {
                return perSkinOverrides[i].transform;
            }
        }

        if (characterType == CharacterType.Daddy)
        {
            if (daddySkinTransform)
            {
                return daddySkinTransform;
            }
        }
        else if (babySkinTransform)
        {
            return babySkinTransform;
        }

        // Only this fallback path fills the cache. The earlier returns leave it empty, so those
        // cases are recomputed on every call.
        parent = meshParent.parent;
        return parent;
    }
}

/// <summary>
/// Links one skin to the transform that should hold the mesh while that skin is active. Both values
/// are set in the Inspector and exposed read-only.
/// </summary>
[System.Serializable]
public class PerSkinOverride
{
    [SerializeField]
    private Skin_Data skinToOverride;

    [SerializeField]
    private Transform overrideTransform;

    public Skin_Data Skin
    {
        get { return skinToOverride; }
    }

    public Transform transform
    {
        get { return overrideTransform; }
    }
}
}
