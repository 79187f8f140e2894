using UnityEngine;

/// <summary>
/// Pins the local position captured at Start after every frame's updates.
/// </summary>
public class KeepLocalJointPos : MonoBehaviour
{
    Vector3 startLocalPos;
    // Start is called before the first frame update
    void Start()
    {
        startLocalPos = transform.localPosition;
    }

    private void LateUpdate()
    {
        // LateUpdate runs after animation and other Update moves, so their offsets are undone.
        transform.localPosition = startLocalPos;
    }
}
