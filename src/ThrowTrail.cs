/*
 * Pooled trail that follows a target transform each frame. SetPool readies it for use, and
 * AddToPool hides it and returns it to the pool.
 */
using UnityEngine;

public class ThrowTrail : MonoBehaviour
{
    [HideInInspector]
    public ComponentPool<ThrowTrail> myPool;

    private Transform target;
    private TrailRenderer trailRenderer;

    public virtual void SetPool(ComponentPool<ThrowTrail> pool)
    {
        this.myPool = pool;

        if (trailRenderer == null)
        {
            trailRenderer = GetComponent<TrailRenderer>();
        }

        // Clearing removes points left from the last use, so no streak joins the old and new
        // positions.
        trailRenderer.Clear();
        gameObject.SetActive(true);
    }

    public void AddToPool()
    {
        // The target is cleared so a reused trail does not follow the previous object.
        target = null;
        gameObject.SetActive(false);
        myPool.AddToPool(this);
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void Update()
    {
        if (target)
        {
            transform.position = target.position;
        }
    }
}
