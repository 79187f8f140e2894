/*
 * Component holding a name text box; Setup accepts an EndScreen_Player and has an empty body.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace WELVEREN
{
    public class EndScreen_CharacterDisplay : MonoBehaviour
    {
        public TextMeshProUGUI nameBox;

        public void Setup(EndScreen_Player player)
        {
        }
    }
}
