using UnityEngine;

/// <summary>
/// Fix bug with onexit event being only trigger of streching the walk cycle animation clips
/// </summary>
public class AnimationClipExtender : StateMachineBehaviour
{
    //This gets called when the normal event doesnt play
    public string onStateExitCall = "AnimationEnd";

    /// <summary>
    /// Forwards this state's exit to the parent controller as a named event, so the call still
    /// arrives when the clip's own event did not fire. A BackgroundAnimatorController is needed on
    /// this object or a parent.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponentInParent<WELVEREN.BackgroundAnimatorController>().HandleAnimatorEvent(onStateExitCall);
    }
}

/// <summary>
/// Copys values of blendshapes from one mesh to another mesh
/// </summary>
public class CopyBlendShapes : MonoBehaviour
{
    //The mesh to copy blendshapes from
    public SkinnedMeshRenderer target;
    private SkinnedMeshRenderer mySkin;

    void Start()
    {
        mySkin = GetComponent<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Needs a SkinnedMeshRenderer on this object and an assigned target with at least one
    /// blendshape.
    /// </summary>
    private void Update()
    {
        //We only have 1 blendshape so we're just going to assume its 0
        mySkin.SetBlendShapeWeight(0, target.GetBlendShapeWeight(0));
    }
}

/// <summary>
/// allows additional animator actions
/// </summary>
public class AnimatorHelper : StateMachineBehaviour
{
    public enum Type
    {
        DisableIK
    }
    public Type type;

    override public void OnStateEnter(Animator anim, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (type)
        {
            case Type.DisableIK:
                break;
            default:
                break;
        }
    }

    override public void OnStateExit(Animator anim, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (type)
        {
            case Type.DisableIK:
                break;
            default:
                break;
        }
    }
}
