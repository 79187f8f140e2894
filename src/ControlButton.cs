/*
 * Shows the keyboard sprite on the assigned Image and paints keyboardColor black when the object
 * wakes. Reset fills image from the Image on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControlButton : MonoBehaviour
{
   public Sprite keyboardVarient;
   public Sprite controllerVarient;
   public Sprite smartControlsVarient;

   public Image image;
   public Image keyboardColor;

   private void Awake()
   {
      image.sprite            = keyboardVarient;
      keyboardColor.color     = Color.black;
   }

   private void Reset()
   {
      image = GetComponent<Image>();
   }
}

[Serializable]
public class ControlButtonSprites
{
   
}
