using UnityEngine;

/// <summary>
/// Drives the Animator's look-at toward the target with full weight on every IK pass.
/// </summary>
public class IKLookAt : MonoBehaviour
{
    public Transform target;
    private Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    private void OnAnimatorIK()
    {
        // Only called for layers with IK Pass enabled in the Animator.
        anim.SetLookAtPosition(target.position);
        anim.SetLookAtWeight(1.0f);
    }
}
