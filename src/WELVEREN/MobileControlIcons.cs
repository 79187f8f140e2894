/*
 * Asset holding the sprites for mobile control buttons: drink, eat, shoot and a generic icon.
 */
using UnityEngine;

namespace WELVEREN
{
    [CreateAssetMenu(menuName = "Scriptables/Mobile/ControlIcons")]
    public class MobileControlIcons : ScriptableObject
    {
        [SerializeField] public Sprite drink;
        [SerializeField] public Sprite eat;
        [SerializeField] public Sprite shoot;
        [SerializeField] public Sprite generic;
    }
}
