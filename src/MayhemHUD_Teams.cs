/*
 * Shows the two highest-scoring teams from the running Mayhem gamemode's team_scores, using team
 * names from its settings and colours by team index. It updates on enable and one frame after any
 * player property change. Once the game is no longer running, it applies one more update and then
 * ignores calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class MayhemHUD_Teams : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private MayhemHUDPlayer team_first_place;

    [SerializeField]
    private MayhemHUDPlayer team_second_place;

    private int[] team_scores;
    private bool appliedAfterGameOver;

    public override void OnEnable()
    {
        base.OnEnable();
        UpdateHUD();
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
    {
        base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);
        // The update is deferred to the next frame instead of running inside the property
        // callback.
        StartCoroutine(YieldThenUpdate());
    }

    IEnumerator YieldThenUpdate()
    {
        yield return null;
        UpdateHUD();
    }

    private void UpdateHUD()
    {
        if (!WELVEREN.GameMode.InGame && appliedAfterGameOver)
        {
            return;
        }

        if (!WELVEREN.GameMode.InGame)
        {
            appliedAfterGameOver = true;
        }

        // Assumes the running gamemode is a Mayhem_Gamemode with at least two teams, since indices
        // 0 and 1 are read unconditionally.
        team_scores = (WELVEREN.GameMode.instance as WELVEREN.Mayhem_Gamemode).team_scores;

        int highestId;
        int secondHighestId;

        // A tie between the first two teams puts team 1 first.
        if(team_scores[0] > team_scores[1])
        {
            highestId = 0;
            secondHighestId = 1;
        }
        else
        {
            highestId = 1;
            secondHighestId = 0;
        }


        // Single pass from team 2 on, where a new leader pushes the old one to second. For
        // example, [4, 7, 9] seeds highest 1 and second 0, then i=2 gives highest 2 and second 1.
        // Strict comparisons keep earlier teams on ties.
        for(int i=2;i<team_scores.Length;i++)
        {
            if(team_scores[i] > team_scores[highestId])
            {
                secondHighestId = highestId;
                highestId = i;
            }
            else if(team_scores[i] > team_scores[secondHighestId])
            {
                secondHighestId = i;
            }
        }

        // The team index is both the colour id and the index into Settings.teams, so the two must
        // line up.
        team_first_place.Set(WELVEREN.GameMode.instance.Settings.teams[highestId].TeamName, team_scores[highestId]);
        team_first_place.SetColor(highestId);

        team_second_place.Set(WELVEREN.GameMode.instance.Settings.teams[secondHighestId].TeamName, team_scores[secondHighestId]);
        team_second_place.SetColor(secondHighestId);
    }
}
