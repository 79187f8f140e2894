/*
 * Speeds up the character's consume animation by setting the animator's ConsumeSpeed float to
 * 1.334 on initialize.
 */
namespace BabyPerks
{
    using UnityEngine;
    using WELVEREN;

    public class LilChugger : BabyPerk
    {
        private float speedIncrease = 1.334f;

        public override void Initialize(Character myCharacter)
        {
            base.Initialize(myCharacter);
            myCharacter.animController.GetAnim().SetFloat("ConsumeSpeed", speedIncrease);
        }
    }
}
