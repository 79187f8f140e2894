/*
 * Breakable jar that plays its sounds and covers nearby characters in flour when it breaks. A
 * sphere of radius 2 is swept upward from the jar, and every character collider hit gets
 * onBreakBuff for buffDuration. The last character to handle the jar scores for each hit on a
 * character of another team that does not already carry that buff type. In DaddysNightmare, with
 * useUrnGhost set, Start switches on an urn ghost child and its sound.
 */
using UnityEngine;
using Homebrew;
using Photon.Pun;

namespace WELVEREN
{
    public class FlourJar : Item
    {
        [Foldout("FlourJar Properties", false), SerializeField]
        public Buff onBreakBuff;

        [Foldout("FlourJar Properties", false)]
        public bool useUrnGhost;

        [Foldout("FlourJar Properties", false)]
        public float buffDuration = 30;

        [Foldout("FlourJar Properties", false)]
        public string urnGhost;
        [Foldout("FlourJar Properties", false)]
        public Transform urnGhostChild;
        [Foldout("FlourJar Properties", false)]
        public string jarBreak = "Jarbreak";
        [Foldout("FlourJar Properties", false)]
        public string flourSmoke = "Flour_Jar_Smoke";

        [Foldout("FlourJar Properties", false), SerializeField]
        private string hitOtherPlayerMessage = "Flour to Face";
        [Foldout("FlourJar Properties", false), SerializeField]
        private int hitOtherPlayerPoints = 50;

        private bool smoked;

        protected override void Start()
        {
            base.Start();

            if (useUrnGhost && GameMode.instance && GameMode.instance is DaddysNightmare)
            {
                // The ghost sound name is replaced only in this mode; otherwise BreakItem plays
                // whatever value urnGhost already holds.
                urnGhost = "Urn_Ghost";

                urnGhostChild.gameObject.SetActive(true);
            }
        }

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            Debug.Log("FLOUR JAR BREAK!", gameObject);
            // When canBreak is false the break is ignored entirely, with no base break, sounds or
            // flour.
            if (!canBreak) { return; }

            base.BreakItem(ids);
            PlaySound(jarBreak);
            PlaySound(urnGhost);

            FlourSmoke();
        }


        private void FlourSmoke()
        {
            Debug.Log("FLOUR SMOKE!!", gameObject);
            PlaySound(flourSmoke);

            // The character layer is the only layer checked.
            LayerMask mask = 1 << Layers.Character;


            // Sweeping upward without limit covers characters inside the starting sphere and any
            // above the jar within a 2-unit radius.
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, 2f, Vector3.up, Mathf.Infinity, mask);


            for (int i = 0; i < hits.Length; i++)
            {
                CharacterCollider col = hits[i].transform.gameObject.GetComponent<CharacterCollider>();

                if (col != null)
                {
                    // The check runs before Buff is applied, so scoring depends on the character
                    // not already carrying onBreakBuff's type when reached.
                    if (col.GetCharacter().GetTeam() != lastCharacter.Team && !col.GetCharacter().buffManager.ContainsBuff(onBreakBuff.GetType()))
                    {
                        GameMode.ScorePointPartyPoints(lastCharacter, hitOtherPlayerPoints, hitOtherPlayerMessage);
                    }
                    col.GetCharacter().buffManager.Buff(onBreakBuff, buffDuration); 
                }
            }
        }
    }
}
