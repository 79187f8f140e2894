/*
 * Holds the three chat-state sprites in one asset, loaded from Resources the first time Data is
 * read and then cached in a static field.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/ChatIcon_Data")]
public class ChatIcon_Data : ScriptableObject
{
    public Sprite Restricted;
    public Sprite Talking;
    public Sprite Idle;

    private static ChatIcon_Data p_data;

    public static ChatIcon_Data Data
    {
        get 
        {
            if (p_data == null)
            {
                p_data = Resources.Load<ChatIcon_Data>("UI/ChatIcon_Data");
            }

            return p_data;
        }
    }
}
