/*
 * Moves this object through the points of the first IK animation, easing toward each for its time
 * before the next, then restarting the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IKTargetAnimator : MonoBehaviour
{
    public List<IKAnimation> iKAnimations;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(PlayIKAnimation());
    }

    private IEnumerator PlayIKAnimation()
    {
        for(int i = 0; i < iKAnimations[0].animPoints.Count; i++)
        {
            float timer = 0f;

            while(timer < iKAnimations[0].animPoints[i].time)
            {
                timer += Time.deltaTime;
                // Lerps from the already-moved position, so each frame closes a growing fraction
                // of the remaining gap; with time 1 and a 0.25 s frame the first step covers a
                // quarter.
                this.transform.position = Vector3.Lerp(this.transform.position, iKAnimations[0].animPoints[i].point.position, timer / iKAnimations[0].animPoints[i].time);
                yield return null;
            }
        }
        yield return null;
        StartCoroutine(PlayIKAnimation());
    }

    [System.Serializable]
    public class IKAnimation
    {
        public string name;
        public List<AnimationPoints> animPoints;
    }

    [System.Serializable]
    public class AnimationPoints
    {
        public Transform point;
        public float time;
    }
}
