/*
 * Generic pool that hands out components of type T. Returned instances are reused
 * last-in-first-out from a stack, and the prefab GameObject is cloned when the stack is empty.
 * Returned and newly cloned instances are parented under a named pool node unless the name is
 * empty; activation is left to callers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;

public class ComponentPool<T> where T : UnityEngine.MonoBehaviour
{
    private GameObject toPool;
    private Stack<T> pool;
    private string hierarchyParent;
    
    public ComponentPool(GameObject toPool, string hierarchyParent)
    {
        this.toPool = toPool;
        this.hierarchyParent = hierarchyParent;
        pool = new Stack<T>();  
    }

    public void AddToPool(T toAdd)
    {
        if (hierarchyParent != string.Empty)
        {
            GameManager.instance.poolManager.ChildToPool(hierarchyParent, toAdd.transform);
        }
        pool.Push(toAdd);
    }

    /// <summary>
    /// Popped objects come back exactly as they were pushed; only fresh clones are reparented here.
    /// </summary>
    public T GetPooledObject()
    {

        if (pool.Count > 0)
        {
            return pool.Pop();
        }
        
        var trail = Object.Instantiate(toPool);

        if (hierarchyParent != string.Empty)
        {
            GameManager.instance.poolManager.ChildToPool(hierarchyParent, trail.transform);
        }

        // Gives null if the prefab has no T component.
        return trail.GetComponent<T>();
    }

    public bool IsEmpty()
    {
        return (pool.Count == 0);
    }
}
