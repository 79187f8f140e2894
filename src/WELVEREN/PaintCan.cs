/*
 * Paint can item. It forwards its holder to the paint particle collider. When broken, it detaches
 * and plays a burst effect with a sound and awards party points to the last character.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PaintCan : Item
    {
        [SerializeField]
        WELVERENParticleCollider paintParticleCollider;
        [SerializeField]
        [Homebrew.Foldout("Point Party", false)]
        int points = 25;
        [Homebrew.Foldout("Point Party", false)]
        [SerializeField]
        string pointMessage = "";

        [Homebrew.Foldout("Setup", false)]
        [SerializeField]
        ParticleSystem toPlay;

        string explode = "Paint_Can_Explode";

        protected override void SetCharacter(Character myCharacter)
        {
            base.SetCharacter(myCharacter);
            if (myCharacter != null)
            {
                paintParticleCollider.SetCharacter(myCharacter);
            }
        }

        [Photon.Pun.PunRPC]
        public override void BreakItem(int[] ids)
        {
            if (!canBreak)
            {
                return;
            }
            base.BreakItem(ids);
            // Reparenting to the effects root detaches the burst from the can's transform; the
            // rotation is reset to identity so the burst plays unrotated.
            toPlay.transform.parent = HierarchyManager.Effects;
            toPlay.transform.rotation = Quaternion.identity;
            PlaySound(explode);
            toPlay.Play();
            GameMode.ScorePointPartyPoints(lastCharacter, points, pointMessage);
        }
    }
}
