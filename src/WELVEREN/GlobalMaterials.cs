/*
 * Keeps the first GlobalMaterials to wake as the static instance. A later one removes only its own
 * component with Destroy(this) and leaves its GameObject in place.
 */
using UnityEngine;

namespace WELVEREN
{
    public class GlobalMaterials : MonoBehaviour
    {
        public static GlobalMaterials instance;

        public void Awake()
        {
            if (instance == null)
                instance = this;
            else
                Destroy(this);
        }
    }
}
