/*
 * Insets a RectTransform by the same amount at top and bottom, with no horizontal inset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlRectTransform : MonoBehaviour
{
   private RectTransform rectTransform;

   private void Awake()
   {
      rectTransform = GetComponent<RectTransform>();
   }

   /// <summary>
   /// Needs Awake to have run. Offset 10 sets offsetMin to (0,10) and offsetMax to (0,-10), pulling
   /// each vertical edge in by 10.
   /// </summary>
   public void SetOffsetYStretch(float offset)
   {
      rectTransform.offsetMax = new Vector2(0, -offset);
      rectTransform.offsetMin = new Vector2(0, offset);
   }
}
