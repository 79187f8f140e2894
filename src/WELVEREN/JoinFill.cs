/*
 * Every frame, copies the party manager's join fill amount into an Image's fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class JoinFill : MonoBehaviour
    {
        [SerializeField] Image toFill;

        void Update()
        {
            toFill.fillAmount = PartyManager.instance.JoinFillAmount;
        }
    }
}
