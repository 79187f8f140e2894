/*
 * Keeps a serialized list of the fruit spawn points on a tree.
 */
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class FruitTree : MonoBehaviour
    {
        [Foldout("Setup")]
        [SerializeField] FruitTreeSpawn[] spawns;
    }
}
