/*
 * Shows one named stat with a row of value boxes on the end screen. Boxes are reused: ResetStats
 * hides them all, and each AddStat fills the first hidden box in list order. When no box is free,
 * the first box is cloned into the same parent.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EndScreen_Stat : MonoBehaviour
{
    public TextMeshProUGUI StatTitle;
    public List<EndScreen_StatBox> statBoxes;

    private ProfileSave.StatId currentStat;
    private bool hasStat;

    public void SetStat(ProfileSave.StatId StatId)
    {
        // Skips relabelling when the same stat is set again.
        if (hasStat && currentStat == StatId)
        {
            return;
        }

        currentStat = StatId;
        hasStat = true;
        StatTitle.text = StatId.ToString();

    }

    public void ResetStats()
    {
        for (int i = 0; i < statBoxes.Count; i++)
        {
            statBoxes[i].gameObject.SetActive(false);
        }
    }

    public void AddStat(int StatValue)
    {
        EndScreen_StatBox box = GetStatBox();
        box.StatValueText.text = StatValue.ToString();
        box.gameObject.SetActive(true);
    }

    private EndScreen_StatBox GetStatBox()
    {
        for (int i = 0; i < statBoxes.Count; i++)
        {
            if (!statBoxes[i].gameObject.activeSelf)
            {
                return statBoxes[i];
            }
        }

        // Requires at least one box in the list to clone from; the clone stays in the list for
        // later reuse.
        var box = Instantiate(statBoxes[0], statBoxes[0].transform.parent);
        statBoxes.Add(box);

        return box;
    }
}
