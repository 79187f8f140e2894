/*
 * Empty MonoBehaviour; attaching it adds no behaviour or data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
namespace WELVEREN
{
    public class ToggleButton : MonoBehaviour
    {
       
    }
}
