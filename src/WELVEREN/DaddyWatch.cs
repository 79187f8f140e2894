using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Watch component; its baby monitor shows the vitals of the babies in play.
    /// </summary>
    public class DaddyWatch : MonoBehaviour
    {
        [SerializeField] private BabyMonitor babyMonitor;

        /// <summary>
        /// The displays are laid out again whenever the number of babies changes.
        /// </summary>
        private void Update()
        {
            var babies = Character.ActiveCharacters.FindAll(c => c.characterType == CharacterType.Baby);
            if (babies.Count != babyMonitor.curBabies.Count)
            {
                babyMonitor.Deactivate();
                babyMonitor.curBabies = babies;
                babyMonitor.Activate();
            }
            babyMonitor.curBabies = babies;
            babyMonitor.UpdateScreen();
        }
    }
}
