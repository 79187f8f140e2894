/*
 * Start and Update have empty bodies, so the component performs no work.
 */
using UnityEngine;

public class PartyLeaderSelectable : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
