/*
 * Awards points once per party member the first time any of its characters enters the zone. The
 * scored list lives as long as the component, so re-entering, or another character of the same
 * member entering, scores nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class PointZone : EffectZone
    {

        [SerializeField] string message = "";

        [SerializeField] int points = 10;

        List<PartyMember> scoredPoints = new List<PartyMember>();

        protected override void OnCharacterEntered(Character entered)
        {
            base.OnCharacterEntered(entered);

            if (!scoredPoints.Contains(entered.LinkedPartyMember))
            {
                GameMode.ScorePointPartyPoints(entered, points, message);
                scoredPoints.Add(entered.LinkedPartyMember);
            }
        }
    }
}
