/*
 * Shows one baby's status card inside a container, placed by its index among the total number of
 * cards. Activate shows the card, doubles its scale when there are one or two cards, and sets its
 * anchored position from GetPos. UpdateStats copies the character's health, temperature and
 * sickness into three Stat widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class BabyDisplay : MonoBehaviour
{
    public RectTransform toFitIn;
    public RectTransform rect;

    /// <summary>
    /// The grid allows up to four cards per row and two rows.
    /// </summary>
    int maxPerRow = 4;
    int maxRows = 2;

    public Text babyName;
    public Image babyIcon;

    public Stat hp, temp, sick;

    public void Activate(int id, int total)
    {
        rect.gameObject.SetActive(true);

        if (total <= 2)
            transform.localScale = Vector3.one * 2;
        else
            transform.localScale = Vector3.one;

        rect.anchoredPosition = GetPos(id, total);
    }

    public void UpdateStats(WELVEREN.Character baby)
    {
        SetUpBaby(baby);
    }

    void SetUpBaby(WELVEREN.Character baby)
    {
        hp.Update(baby.stats.health);
        temp.Update(baby.stats.temperature);
        sick.Update(baby.stats.sickness);
    }

    /// <summary>
    /// The container width is split evenly across up to four cards. For example, width 800 gives
    /// about 266.7 for 3 cards and 200 for any count above four.
    /// </summary>
    float GetWidth(int total)
    {
        if (total <= maxPerRow)
        {
            return toFitIn.sizeDelta.x / total;
        }
        else
        {
            return toFitIn.sizeDelta.x / maxPerRow;
        }
    }

    /// <summary>
    /// A card gets the full container height for up to four cards and half the height above that.
    /// </summary>
    float GetHeight(int total)
    {
        if (total > maxPerRow)
        {
            return toFitIn.sizeDelta.y / (float)maxRows;
        }
        else
        {
            return toFitIn.sizeDelta.y;
        }
    }

    /// <summary>
    /// Positions are set in fractions of the container size. One card sits at the centre, and two
    /// cards sit at one quarter and three quarters of the width on the middle line. Three or four
    /// cards form a 2x2 grid.
    /// </summary>
    Vector2 GetPos(int id, int total)
    {
        Vector2 v = Vector2.zero;
        float x = 0;
        float y = 0;

        if (total == 1)
        {
            Debug.Log("Here " + (toFitIn.sizeDelta.x / 2f).ToString());
            x = toFitIn.sizeDelta.x / 2f;
            y = toFitIn.sizeDelta.y / 2f;
        }
        else if (total == 2)
        {
            if (id == 0)
            {
                x = toFitIn.sizeDelta.x / 4f;
            }
            else
            {
                x = (toFitIn.sizeDelta.x / 4f) * 3f;
            }

            y = toFitIn.sizeDelta.y / 2f;
        }
        else if (total <= 4)
        {
            if (id == 0 || id == 2)
            {
                x = toFitIn.sizeDelta.x / 4f;
            }
            else
            {
                x = (toFitIn.sizeDelta.x / 4f) * 3f;
            }
            // Ids 0 and 1 are tripled to three-quarter height, and ids 2 and 3 stay at one
            // quarter.
            y = toFitIn.sizeDelta.y / 4f;

            if (id < 2)
            {
                y *= 3f;
            }
        }
        else
        {

            if (total <= 4)
            {
                y = toFitIn.sizeDelta.y / 2f;
            }
            else if (id < 4)
            {
                y = (toFitIn.sizeDelta.y / 4f) * 3f;
            }
            else
            {
                y = (toFitIn.sizeDelta.y / 4f);
            }

            // Above four cards, columns sit at the odd eighths of the width. For example, width
            // 800 and id 5 gives id % 4 = 1 and x = 100 * 3 = 300. Ids below 4 use three-quarter
            // height.
            x = (toFitIn.sizeDelta.x / 8f) * (1 + (id % 4) * 2);
        }

        return new Vector2(x, y);
    }

    public void Deactivate()
    {
        rect.gameObject.SetActive(false);
    }
}
