// Stand-in for Wwise's AkGameObj and AkAudioListener components: SetPosition keeps the position last sent to the sound engine.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
    public Vector3 SentPosition { get; private set; }

    public void SetPosition()
    {
        SentPosition = transform.position;
    }
}

public class AkAudioListener : MonoBehaviour
{
}
