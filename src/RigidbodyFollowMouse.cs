/*
 * Drags a rigidbody toward a target point. While enabled it floats with gravity off on the Ignore
 * Raycast layer, SetVelocity pulls it toward the point, and Drop restores its gravity and earlier
 * layer.
 */
using UnityEngine;

public class RigidbodyFollowMouse : MonoBehaviour {
    private Rigidbody rb;
    private Collider col;

    private int prevLayer;

    private void Awake() {
        rb = GetComponent<Rigidbody>();
    }

    public void SetVelocity(Vector3 mousePoint) {
        Vector3 direction = (mousePoint - transform.position).normalized;
        float distance = Vector3.Distance(mousePoint, transform.position);
        // Speed is five times the distance, so the body slows as it closes in: 2 units away gives
        // 10 units per second.
        rb.velocity = direction * distance * 5f;
    }

    public void Drop() {
        gameObject.layer = prevLayer;
        rb.useGravity = true;
    }

    private void OnEnable() {
        rb.useGravity = false;
        // Awake runs before OnEnable, so rb is already set; the layer is saved here for Drop to
        // restore.
        prevLayer = gameObject.layer;
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }
}
