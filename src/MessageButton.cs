/*
 * Shows an unread marker while the displayed server message differs from the one the first party
 * member last read. Clicked records the displayed text as read and re-runs Start to refresh the
 * marker.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class MessageButton : MonoBehaviour
{
   public TextMeshProUGUI serverMassage;
   public GameObject greenBoi;

   // Start is called before the first frame update
   void Start()
   {
      // Needs PartyManager.instance with at least one party member.
      String lastReadMessage =
         PartyManager.instance.PartyMembers[0].GameSaveData.profileSave.LastServerMessage;

      if (lastReadMessage.Equals(serverMassage.text))
      {
         greenBoi.gameObject.SetActive(false);
      }
      else
      {
         greenBoi.gameObject.SetActive(true);
      }
   }

   public void Clicked()
   {
      PartyMember pm = PartyManager.instance.PartyMembers[0];

      if (!pm.GameSaveData.profileSave.LastServerMessage
         .Equals(serverMassage.text))
      {
         pm.GameSaveData.profileSave.SetServerMessageRead(serverMassage.text);
         // Re-running Start recomputes the marker, which hides once SetServerMessageRead has
         // stored this text as LastServerMessage.
         Start();
      }
   }
}
