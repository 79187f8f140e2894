/*
 * Keeps a networked character in step with its owner. The owner sends position, velocity and
 * rotation. Other clients move their copy across the ground toward a velocity-predicted spot, and
 * ease height and rotation separately.
 */
using Photon.Pun;
using UnityEngine;

public class SyncCharacter : MonoBehaviour, IPunObservable
{
    public Rigidbody rb;
    public float predicitonAmount = 1.0f;

    private Vector3 syncEndPosition = Vector3.zero;
    private Quaternion syncEndRot = Quaternion.identity;
    private Vector3 syncVelocity = Vector3.zero;
    private PhotonView phoView;

    private void Awake()
    {
        phoView = GetComponent<PhotonView>();
    }

    protected virtual void Update()
    {
        if (!this.phoView.IsMine)
        {
            this.SyncedMovement();
        }
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must take the values in the same order they were written: position, velocity,
        // rotation.
        if (stream.IsWriting)
        {
            stream.SendNext(this.transform.position);
            stream.SendNext(rb.velocity);
            stream.SendNext(this.transform.rotation);
        }
        if (stream.IsReading)
        {
            this.syncEndPosition = (Vector3)stream.ReceiveNext();
            this.syncVelocity = (Vector3)stream.ReceiveNext();
            this.syncEndRot = (Quaternion)stream.ReceiveNext();
        }
    }

    protected virtual void SyncedMovement()
    {
        // Converts ping from milliseconds to seconds, so 100 ms becomes 0.1.
        float lag = PhotonNetwork.GetPing() * .001f;

        float storedY = syncEndPosition.y;
        // Height is taken from the current position and vertical velocity is zeroed, so this step
        // moves only across the ground. For example, velocity (4,0,3), lag 0.1 and
        // predicitonAmount 1 put the target 0.4 and 0.3 beyond the received X and Z, approached at
        // 5 units per second.
        syncEndPosition.y = transform.position.y;
        syncVelocity.y = 0;

        float distance = syncVelocity.magnitude;

        Vector3 newPos = syncEndPosition + syncVelocity * lag * predicitonAmount;

        Vector3 targetPos = Vector3.MoveTowards(transform.position, newPos, distance * Time.deltaTime);
        this.transform.position = targetPos;

        syncEndPosition.y = storedY;

        // X and Z now match the object, so the Lerp below corrects only height, and until a new
        // packet arrives each frame predicts from where the object already is.
        syncEndPosition.x = transform.position.x;
        syncEndPosition.z = transform.position.z;

        this.transform.position = Vector3.Lerp(this.transform.position, syncEndPosition, Time.deltaTime * 10f);
        this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, this.syncEndRot, 180 * Time.deltaTime);
    }
}
