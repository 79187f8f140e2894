/*
 * At start, spawns the Steam party manager prefab when SteamManager reports it is initialized, and
 * otherwise the platform-free party manager.
 */
using UnityEngine;
using WELVEREN;

public class PartyManagerFactory : MonoBehaviour
{
    public PartyManager partyManager_no_platform;
    public SteamPartyManager steamManager;
    public XboxPartyManager xboxManager;


    // Start is called before the first frame update
    void Start()
    {
        if (SteamManager.Initialized)
        {
            Instantiate(steamManager);
        }
        else
        {
            Instantiate(partyManager_no_platform);
        }
    }
}
