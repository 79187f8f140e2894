/*
 * A Daddy skin with a tree-form ability. The ability can be used once the cooldown time has
 * passed, the hands are empty, at least 75 energy is available, and the character is not already a
 * tree. Using it spends the energy, applies the tree buff for up to maxDuration, and allows
 * cancelling after one second. After that second, any real movement input cancels the form and
 * removes that exact buff instance.
 */
using UnityEngine;

namespace WELVEREN
{
    public class TreeDaddy : SkinScript
    {
        [SerializeField]
        private float maxDuration = 10.0f;

        [SerializeField]
        private float energyCost = 75.0f;

        [SerializeField]
        private float treeFormCooldown = 5.0f;

        [SerializeField]
        private Buff treeFormBuff;

        private float nextCanTreeTime;

        /// <summary>
        /// canCancelTime is one second after entering tree form.
        /// </summary>
        private float canCancelTime;

        private float cancelCooldown = 1.0f;
        public enum Tree
        {
            NotTree,
            IsTree
        }

        private Tree tree;

        private bool canCancel = false;

        private Buff treeFormBuffInstance;

        protected override void Apply()
        {
            base.Apply();
            SoundManager.SetSwitch("Skins", "Trees", myCharacter.gameObject);
        }

        public override bool CanUseSkinAbility()
        {
            // Energy exactly equal to energyCost is enough, because the check uses >=.
            return Time.time > nextCanTreeTime && myCharacter.inventory.curItem == null && myCharacter.stats.Energy >= energyCost && tree == Tree.NotTree;
        }

        public override void UseSkinAbility()
        {
            tree = Tree.IsTree;
            Debug.Log("ENTERING TREE FORM");
            myCharacter.ChangeEnergy(-energyCost);
            // The returned buff instance is kept so that cancelling removes this specific buff.
            treeFormBuffInstance = myCharacter.buffManager.Buff(treeFormBuff, maxDuration);
            canCancelTime = Time.time + cancelCooldown;
            canCancel = true;
        }

        public override bool CancelAbilityDown()
        {
            // Any move input with magnitude above 0.1 asks to cancel the form.
            return myCharacter.controls.GetMoveDir().magnitude > 0.1f;
        }

        public override bool CanCancelSkinAbility()
        {
            return Time.time > canCancelTime;
        }

        public override void CancelSkinAbility()
        {
            tree = Tree.NotTree;
            Debug.Log("CANCELING TREE FORM");
            myCharacter.buffManager.Remove(treeFormBuffInstance);
            canCancel = false;
        }
    }
}
