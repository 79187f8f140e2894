/*
 * Raises onExploded whenever a collider carrying an ExplosionZone component enters this object's
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using WELVEREN;

public class Explodable : MonoBehaviour
{
    [SerializeField] private UnityEvent onExploded;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<ExplosionZone>())
        {
            onExploded?.Invoke();
        }
    }
}
