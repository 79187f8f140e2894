/*
 * Moves copies of a physics object that this client does not own toward the last position received
 * from the network. The owner simulates the object with a non-kinematic Rigidbody.
 */
using UnityEngine;
using Photon.Pun;

public class SyncRoomObject : MonoBehaviour
{
    Vector3 lastPos = Vector3.zero;
    float posSpeed = 10.0f;
    float moveSpeed = 5.0f;

    Rigidbody rb;
    PhotonView phoView;

    bool initialized = false;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        phoView = GetComponent<PhotonView>();
    }

    private void Initialize()
    {
        if (phoView.IsMine)
        {
            initialized = true;
            rb.isKinematic = false;
        }
        else
        {
            rb.isKinematic = true;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(transform.position);

        }
        if (stream.IsReading)
        {
            lastPos = (Vector3)stream.ReceiveNext();
        }
    }

    private void Update()
    {
        // Copies owned by others are made kinematic every frame so physics does not fight the
        // incoming positions; the owner runs Initialize only until it succeeds once.
        if (!phoView.IsMine)
        {
            Initialize();
            UpdateTransform();
        }
        else if (phoView.IsMine && !initialized)
        {
            Initialize();
        }
    }

    private void UpdateTransform()
    {
        float distance = Vector3.Distance(transform.position, lastPos);

        // Beyond 4 units, each frame closes a 10 × deltaTime share of the gap, about a sixth at 60
        // fps. Between 1 and 4 units it moves at 5 units per second, and within 1 unit it stays
        // put.
        if (distance > 4.0f) // Using posspeed since it snaps slightly better
        {
            transform.position = Vector3.Lerp(transform.position, lastPos, Time.deltaTime * posSpeed);
        }
        else if (distance > 1.0f)
        {
            transform.position = Vector3.MoveTowards(transform.position, lastPos, Time.deltaTime * moveSpeed);
        }
    }
}
