/*
 * Supplies named container transforms for organizing runtime objects. Each is created lazily on
 * first access and cached in a static field shared by all callers. Disabled is an inactive root,
 * Characters and PlayerObjects sit at the scene root, and the remaining containers are parented
 * under the Map instance, with Temporary parented there only when a Map exists. Unity's == treats
 * a destroyed object as null, so a container destroyed with its scene is rebuilt on the next
 * access.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class HierarchyManager : MonoBehaviour
    {
        static Transform disabledTransform;

        static Transform visualJoints;

        static Transform brokenObjects;

        static Transform characters;

        static Transform playerObjects;

        static Transform targetTransforms;

        static Transform effectTransforms;

        static Transform temporary;

        /// <summary>
        /// Returns a transform that is disabled (used for special transformations).
        /// </summary>
        /// <value>The disabled transform.</value>
        public static Transform DisabledTransform
        {
            get
            {
                // Returns the cached container while it is still alive. Otherwise it builds a new
                // one and caches it before returning.
                if (disabledTransform != null)
                    return disabledTransform;

                else
                {// Create a transform
                    disabledTransform = new GameObject("Disabled/").transform;
                    // Keeping this root inactive makes every object parented under it inactive in
                    // the hierarchy, while their own active flags stay unchanged.
                    disabledTransform.gameObject.SetActive(false);
                    disabledTransform.LocalReset();
                }

                return disabledTransform;
            }
        }

        public static Transform VisualJoints
        {
            get
            {
                if (visualJoints != null)
                    return visualJoints;

                else
                {// Create a transform
                    visualJoints = new GameObject("VisualJoints/").transform;
                    // Map.instance must already exist on first access, because its transform is
                    // read without a null check. BrokenObjects, Targets and Effects have the same
                    // requirement.
                    visualJoints.parent = Map.instance.transform;
                    visualJoints.LocalReset();
                }

                return visualJoints;
            }
        }

        public static Transform BrokenObjects
        {
            get
            {
                if (brokenObjects != null)
                    return brokenObjects;

                else
                {// Create a transform
                    brokenObjects = new GameObject("BrokenObjects/").transform;
                    brokenObjects.parent = Map.instance.transform;
                    brokenObjects.LocalReset();
                }

                return brokenObjects;
            }
        }

        public static Transform Characters
        {
            get
            {
                if (characters != null)
                    return characters;

                else
                {// Create a transform
                    // No parent is assigned, so Characters stays at the scene root rather than
                    // under the Map.
                    characters = (new GameObject("Characters/")).transform;
                    characters.LocalReset();
                }

                return characters;
            }
        }

        public static Transform PlayerObjects
        {
            get
            {
                if (playerObjects != null)
                    return playerObjects;

                else
                {// Create a transform
                    playerObjects = (new GameObject("PlayerObjects/")).transform;
                    playerObjects.LocalReset();
                }

                return playerObjects;
            }
        }

        public static Transform Targets
        {
            get
            {

                if (targetTransforms != null)
                    return targetTransforms;

                else
                {// Create a transform
                    targetTransforms = (new GameObject("Targets/")).transform;
                    targetTransforms.parent = Map.instance.transform;
                    targetTransforms.LocalReset();
                }

                return targetTransforms;
            }
        }

        public static Transform Effects
        {
            get
            {

                if (effectTransforms != null)
                    return effectTransforms;

                else
                {// Create a transform
                    effectTransforms = (new GameObject("Effects/")).transform;
                    effectTransforms.parent = Map.instance.transform;
                    effectTransforms.LocalReset();
                }

                return effectTransforms;
            }
        }

        public static Transform Temporary
        {
            get
            {
                if (temporary == null)
                {// Create a transform
                    temporary = new GameObject("Temporary/").transform;
                    // Unlike the other Map-parented containers, this one accepts a missing
                    // Map.instance and then sits at the scene root.
                    temporary.parent = Map.instance?.transform;
                    temporary.LocalReset();
                }

                return temporary;
            }
        }
    }
}
