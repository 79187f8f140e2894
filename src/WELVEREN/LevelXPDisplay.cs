/*
 * Holds the image and texts for a Baby or Daddy level and XP display. Setup receives a profile
 * save but does nothing with it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class LevelXPDisplay : MonoBehaviour
    {
        public enum Type { Baby, Daddy }
        public Type type;
        public Image xpFill;
        public TextMeshProUGUI levelText;
        public TextMeshProUGUI xpText;

        public void Setup(ProfileSave profileSave)
        {
        }
    }
}
