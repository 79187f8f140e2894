/*
 * Looks up and keeps the KeySlot component on its own object at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class DebugKeySlot : MonoBehaviour
{
    KeySlot keySlot;
    void Start()
    {
        keySlot = GetComponent<KeySlot>();
    }

    void Update()
    {
        
    }
}
