/*
 * Invokes pressAction on the frame a key goes down. The key is either the chosen hotkey or, when
 * pressAnyKey is set, any key. It can also invoke the action once in Start.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Michsky.UI.Zone
{
    public class PressKey : MonoBehaviour
    {
        [SerializeField]
        [Header("KEY")]
        public KeyCode hotkey;

        public bool pressAnyKey;
        public bool invokeAtStart;

        [SerializeField]
        [Header("KEY ACTION")]
        public UnityEvent pressAction;

        void Start()
        {
            if (invokeAtStart == true) { pressAction.Invoke(); }
        }

        void Update()
        {
            // GetKeyDown is true only on the frame of the press, so holding the key fires the
            // action once.
            if (pressAnyKey == false)
            {
                if (Input.GetKeyDown(hotkey))
                {
                    pressAction.Invoke();
                }
            }

            else
            {
                // hotkey is ignored in this mode.
                if (Input.anyKeyDown)
                {
                    pressAction.Invoke();
                }
            }
        }
    }
}
