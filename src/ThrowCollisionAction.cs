using UnityEngine;

/// <summary>
/// Start and Update are empty.
/// </summary>
public class ThrowCollisionAction : MonoBehaviour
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
