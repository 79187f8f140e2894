/*
 * Shows one chat entry: Fill writes the sender's name, the message text and the icon sprite into
 * the assigned UI elements.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour
{
   public TextMeshProUGUI playerName;
   public TextMeshProUGUI playerMessage;
   public Image playerIcon;

   public  void Fill(string message, string name, Sprite img)
   {
      playerName.text    = name;
      playerMessage.text = message;
      playerIcon.sprite  = img;
   }
}
