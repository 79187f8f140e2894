/*
 * On Start, instantiates the managers prefab only if no GameManager instance exists.
 */
using UnityEngine;
using WELVEREN;
public class SpawnManagers : MonoBehaviour
{
    public GameObject managers;

    private void Start()
    {
        if(GameManager.instance == null) { Instantiate(managers); }
    }
}
