using UnityEngine;
using WELVEREN;

public class PhoneWorldUI : MonoBehaviour
{
    private Transform handTarget;
    Vector3 distanceFromTarget;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Copies the hand's pose after animation has run, so the phone does not lag a frame
        // behind.
        if (handTarget)
        {
            transform.position = handTarget.position;
            transform.rotation = handTarget.rotation;
        }
    }

    public void SetHandTarget(Transform newTarget)
    {
        handTarget = newTarget;
    }
}
