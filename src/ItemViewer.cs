/*
 * Holds the transforms used to display items and keeps one static instance.
 */
using UnityEngine;

public class ItemViewer : MonoBehaviour
{
    public static ItemViewer instance;

	public Transform itemSpawnPoint;
	public Transform orbitTransform;
	public Transform zController;
	
    void Awake()
    {
        if (instance != null)
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }

        instance = this;
    }
    // Update is called once per frame
    void Update ()
	{
		
	}
}
