using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
/// <summary>
/// Physics door that plays a creak sound when it swings fast.
/// </summary>
public class HingeJointDoor : MonoBehaviour
{
    public Rigidbody rb;
    [SerializeField]
	public Quaternion lockedRotation;

    public string doorMovingSoundEvent;

    public bool locked;
    // Start is called before the first frame update
    void Start()
    {
        // The rotation at Start is the one a locked door returns to.
        lockedRotation = gameObject.transform.rotation;

        rb = gameObject.GetComponent<Rigidbody>();
    }


    float lastCreakTime;
    float creakCooldown = 1f;

    private void FixedUpdate()
    {
        //If it's moving over a certain speed and hasnt played in a long time, play creak sound.

        if (rb.angularVelocity.magnitude > 2 && (Time.time - lastCreakTime) > creakCooldown)
        {
            SoundManager.PlaySound(doorMovingSoundEvent, gameObject);
            lastCreakTime = Time.time;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }


}
}
