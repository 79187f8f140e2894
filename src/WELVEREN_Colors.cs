/*
 * Holds the two main theme colors for baby and daddy.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables\\Colors\\Main")]
public class WELVEREN_Colors : ScriptableObject
{
    public Color BabyBlue;
    public Color DaddyOrange;
}
