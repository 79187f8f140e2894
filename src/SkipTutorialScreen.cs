/*
 * Holds an Image reference, toFill, assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;


public class SkipTutorialScreen : MonoBehaviour
{

    public Image toFill;

    void Update()
    {
        
    }
}
