/*
 * Asset holding an array of friendly names entered in the editor.
 */
using UnityEngine;
namespace WELVEREN
{
    [CreateAssetMenu(menuName = "Scriptables/NameList")]
    public class RandomNames_List : ScriptableObject
    {
        public string[] FriendlyNameList;
    }
}
