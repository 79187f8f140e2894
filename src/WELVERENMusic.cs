/*
 * Requests a named sound from SoundManager at Start and positions any AkGameObj. A second sound is
 * requested on disable, if one is configured.
 */
using UnityEngine;

public class WELVERENMusic : MonoBehaviour
{
    [SerializeField]
    string toPlay = "Play_ClassicTheme";

    [SerializeField]
    string onDisable = "";

    private void Start()
    {
        SoundManager.PlaySound(toPlay, null);

        if (GetComponent<AkGameObj>())
        {
            GetComponent<AkGameObj>().SetPosition();
        }
    }

    private void OnDisable()
    {
        // An empty name means no disable sound.
        if (onDisable != "")
        {
            SoundManager.PlaySound(onDisable, null);
        }
    }

}
