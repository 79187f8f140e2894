/*
 * Sets the name label of one friend list row.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendListObject : MonoBehaviour
{
	public Image friendAvatar;
	public Text friendName;
	public void Set(string name, Texture2D avatar)
	{
		friendName.text = name;
	}
}
