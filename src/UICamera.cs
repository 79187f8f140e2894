using UnityEngine;

public class UICamera : MonoBehaviour
{
    private Camera myCam;
    // Start is called before the first frame update
    void Start()
    {
        myCam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // The equals key toggles this camera on and off.
        if (Input.GetKeyDown(KeyCode.Equals))
        {
            myCam.enabled = !myCam.enabled;
        }
    }
}
