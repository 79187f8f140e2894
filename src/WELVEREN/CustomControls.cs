/*
 * A MonoBehaviour whose Start and Update hooks take no action.
 */
using Rewired;
using UnityEngine;

namespace WELVEREN{
    public class CustomControls : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
