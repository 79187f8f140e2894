/*
 * Opens urlToOpen through Application.OpenURL when OpenURLNow is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    [SerializeField]
    public string urlToOpen;

    public void OpenURLNow()
    {
        Application.OpenURL(urlToOpen);
    }
}
