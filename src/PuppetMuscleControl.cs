using UnityEngine;

public class PuppetMuscleControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }
}
