using UnityEngine;
using WELVEREN;

/// <summary>
/// Only the PC flag is acted on; the object is deactivated at Start.
/// </summary>
public class DisableOnPlatforms : MonoBehaviour
{
    [SerializeField]
    private bool Xbox = false;

    [SerializeField]
    private bool PC = false;

    // Start is called before the first frame update
    void Start()
    {
        if (PC)
        {
            gameObject.SetActive(false);
        }
    }
}
