/*
 * An edible whose networked eating path finds the eater from a Photon view id. It then plays the
 * eat particles and bite sound and starts Shrink(4f). A baby gets the inherited effect powers. Any
 * other type gets the daddy-specific powers and a fart effect. Last come an optional buff, the
 * RemoveItem animation trigger and Disable.
 */
using UnityEngine;
using Photon.Pun;

namespace WELVEREN
{
    public class Beans : Edible
    {
        [Homebrew.Foldout("Bean Properties", false)]
        public int daddyHealthEffectPower;
        [Homebrew.Foldout("Bean Properties", false)]
        public int daddySicknessEffectPower;
        [Homebrew.Foldout("Bean Properties", false)]
        public int daddyEnergyEffectPower;

        [PunRPC]
        public override void Ate(int characterId)
        {
            Character c = PhotonView.Find(characterId).GetComponent<Character>();
            myCharacter = c;

            if (myCharacter.characterType == CharacterType.Daddy)
            {
                // myFather is assigned only when the eater is a Daddy.
                myFather = myCharacter as Daddy;
            }

            // The effect plays only if it has at least one particle system.
            if (eatEffect.particles.Length != 0)
            {
                eatEffect.Play(false);
            }

            PlayBiteSound();

            StartCoroutine(Shrink(4f));

            if (myCharacter.characterType == CharacterType.Baby)
            {
                myCharacter.ChangeHealth(healthEffectPower);
                myCharacter.ChangeSickness(sicknessEffectPower);
                myCharacter.ChangeEnergy(energyEffectPower);
            }
            else
            {
                myCharacter.ChangeHealth(daddyHealthEffectPower);
                myCharacter.ChangeSickness(daddySicknessEffectPower);
                myCharacter.ChangeEnergy(daddyEnergyEffectPower);

                myCharacter.effector.PlayEffector(Effects.EffectType.Fart);
            }

            if (onEatBuff != null)
            {
                // The buff goes to GetCharacter() rather than to the c resolved above.
                GetCharacter().buffManager.Buff(onEatBuff, buffDuration);
            }

            myCharacter.animController.SetTrigger("RemoveItem");
            Disable();
        }
    }
}
