/*
 * Destroys its GameObject once lifeTime seconds of scaled game time have passed since it began
 * updating.
 */
using UnityEngine;

public class LifetimeDestroy : MonoBehaviour
{
    [SerializeField]
    private float lifeTime = 2.0f;
    float timer;

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= lifeTime)
            Destroy(gameObject);
    }
}
