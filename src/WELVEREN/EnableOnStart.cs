using UnityEngine;

namespace WELVEREN {
public class EnableOnStart : MonoBehaviour
{
    public GameObject gameObjectToEnable;

    // Start is called before the first frame update
    void Start()
    {
        // Throws if gameObjectToEnable is unassigned.
        gameObjectToEnable.SetActive(true);
    }
}
}
