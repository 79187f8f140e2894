/*
 * Copies the generator status text from the current game mode into a label every frame. It expects
 * that mode to be a DaddysNightmare.
 */
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    public class GeneratorHUD : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI generatorText;

        private void Update()
        {
            generatorText.text = (GameMode.instance as DaddysNightmare).Generator_Status_Text;
        }
    }
}
