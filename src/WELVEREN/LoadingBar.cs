/*
 * Eases a fill image toward the scene-load progress each frame, starting again from empty whenever
 * enabled.
 */
using UnityEngine;
using WELVEREN;
using UnityEngine.UI;

namespace WELVEREN
{
    public class LoadingBar : MonoBehaviour
    {
        [SerializeField] private Image fill;

        void OnEnable()
        {
            fill.fillAmount = 0;
        }

        void Update()
        {
            // Closes Time.deltaTime*12 of the remaining gap each frame; at 60 fps that is about
            // 20% per frame.
            fill.fillAmount = Mathf.Lerp(fill.fillAmount, GameManager.instance.SceneLoad.progress, Time.deltaTime * 12f);
        }
    }
}
