/*
 * Scrolls the content vertically so that the highlighted item falls inside the mask's visible
 * band, measured from the item's cached absolute y.
 */
using UnityEngine;

public class ScrollRectMove : MonoBehaviour
{
	public RectTransform content;
	public RectTransform mask;
	public RectTransform me;

	float myActualPosition;

	private void Awake()
	{
		if (me == null)
		{
			me = GetComponent<RectTransform>();
		}

		myActualPosition = Mathf.Abs(me.anchoredPosition.y);		
	}

	public void OnHighLighted()
	{
		if (!IsInView())
		{
			if (myActualPosition > content.anchoredPosition.y + mask.sizeDelta.y)
			{
				Vector2 v2 = content.anchoredPosition;
				// Mask 300, item height 40, position 500, content y 0: this sets y to 220, so the
				// view spans 220 to 520 and contains 500.
				v2.y = (myActualPosition - mask.sizeDelta.y) + me.sizeDelta.y / 2f;

				content.anchoredPosition = v2;
			}

			else if (myActualPosition < content.anchoredPosition.y)
			{
				Vector2 v2 = content.anchoredPosition;
				// Position 100 with content y 200 moves y to 80.
				v2.y = myActualPosition - me.sizeDelta.y / 2f;

				content.anchoredPosition = v2;
			}
		}
	}

	bool IsInView()
	{
		return myActualPosition > content.anchoredPosition.y && myActualPosition < content.anchoredPosition.y + mask.sizeDelta.y;
	}
}
