using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Loads by name, so MainUI must be listed in the build scenes.
        SceneManager.LoadScene("MainUI");
    }
}
