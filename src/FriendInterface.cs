/*
 * Holds references to the friends list UI and keeps a single static instance; a second copy
 * destroys its whole GameObject in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class FriendInterface : MonoBehaviour
{
    public static FriendInterface instance;

    public GameObject friendsList;
    public Image playerAvatar;
    public Text playerName;
    public ScrollRect friendListView;

    public GameObject friendListObject;

    public Texture2D text;

    private void Awake()
    {
        if (!instance)
            instance = this;
        else
            Destroy(gameObject);
    }
}
