using UnityEngine;

/// <summary>
/// Copies the parent camera's field of view each frame. The parent must have a Camera.
/// </summary>
public class FovMatcher : MonoBehaviour
{
    private Camera parentCam;
    private Camera myCam;

    // Use this for initialization
    void Start()
    {
        parentCam = transform.parent.GetComponent<Camera>();
        myCam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate picks up field-of-view changes made during Update.
        myCam.fieldOfView = parentCam.fieldOfView;
    }
}
