/*
 * Keeps one menu camera alive across scene loads and switches it on only while no gameplay mode is
 * running. The first instance becomes the static instance and is kept with DontDestroyOnLoad; any
 * later one destroys its GameObject. Cam exposes the camera, or null before any instance exists.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MenuCamera : MonoBehaviour
    {
        [SerializeField]
        Camera cam;

        private static MenuCamera instance;
        public static Camera Cam
        {
            get
            {
                if (instance == null)
                {
                    return null;
                }
                return instance.cam;
            }
        }
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        bool ActivateCamera()
        {
            // True while a game or menu is loading, at game over in either GameManager or
            // GameMode, or in game with no GameMode instance; otherwise Update turns the camera's
            // GameObject off each frame.
            if ((GameManager.instance.State == GameManager.GameState.LoadingGame)
            || (GameManager.instance.State == GameManager.GameState.LoadingMenu)
            || (GameManager.instance.State == GameManager.GameState.GameOver)
            || (GameMode.instance && GameMode.instance._State == GameMode.State.Gameover)
            || (GameManager.instance.State == GameManager.GameState.InGame && GameMode.instance == null))
            {
                return true;
            }
            return false;
        }

        void Update()
        {
            if(ActivateCamera())
            {
                cam.gameObject.SetActive(true);
            }
            else
            {
                cam.gameObject.SetActive(false);
            }
        }
    }
}
