/*
 * Empty MonoBehaviour with no fields or methods declared.
 */
using Michsky.UI.Zone;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WELVEREN
{
    public class IdleScreen : MonoBehaviour
    {
    } 
}
