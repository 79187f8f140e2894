/*
 * On Awake, reparents this object under targetParent; a null targetParent moves it to the scene
 * root.
 */
using UnityEngine;

public class ParentOnAwake : MonoBehaviour {
    public Transform targetParent;
    private void Awake() {
        transform.SetParent(targetParent);
    }
}
