using UnityEngine;

/// <summary>
/// Holds no state and does nothing at runtime.
/// </summary>
public class Indicators : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
