/*
 * Holds separate lists of quit messages for baby and dad players.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Scriptables/QuitMessages")]
public class Quit_Messages : ScriptableObject
{
    public string[] BabyQuit;
    public string[] DadQuit;
}
