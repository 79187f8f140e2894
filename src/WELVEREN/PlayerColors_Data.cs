using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Chatbox colours for one player.
    /// </summary>
    [CreateAssetMenu(fileName = "Colors", menuName = "ScriptableObjects/PlayerColor_Data")]
    public class PlayerColors_Data : ScriptableObject
    {
        public Color CursorColor;                   // Color of Chatbox Cursor
        public Color BackgroundColor;          // Color of the Chatbox
        public Color BorderColor;
    }
}
