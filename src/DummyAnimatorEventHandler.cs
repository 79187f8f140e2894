/*
 * Receives animator events through a method with an empty body.
 */
using UnityEngine;

public class DummyAnimatorEventHandler : MonoBehaviour
{
    public void HandleAnimatorEvent(AnimationEvent animationEvent)
    {
    }
}
