using UnityEngine;

namespace WELVEREN {
public class PlayThemeMusic : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Posted on this GameObject, so the event is tied to it.
        AkSoundEngine.PostEvent(StaticStrings.mainMenuMusic_Start, gameObject);
    }
}
}
