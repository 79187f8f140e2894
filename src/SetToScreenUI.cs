using UnityEngine;

public class SetToScreenUI : MonoBehaviour
{
    private RectTransform rect;
    
    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {       
        UpdateRectTransform();
    }

    private void UpdateRectTransform()
    {
        // Resized every frame so it keeps matching the screen after resolution or window changes.
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
     
    }
}
