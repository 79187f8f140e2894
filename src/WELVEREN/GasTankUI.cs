/*
 * Shows a gas-tank gauge on a character's HUD canvas that follows a world point. SetTarget must
 * come first: it stores the character, fuel source and target, reparents the gauge under the HUD
 * canvas with a reset local transform, and positions it once. Each Update then refreshes the fill
 * material, the percent text and the position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

namespace WELVEREN
{
    public class GasTankUI : MonoBehaviour
    {
        [SerializeField] private Image tankImage;
        [SerializeField] private RectTransform rect;
        [SerializeField] private TextMeshProUGUI fillText;

        string percent = "%";

        RectTransform targetCanvas;
        Transform worldTarget;
        Material tankMaterial;

        GasPowered gasPowered;
        Character targetCharacter;
        const string fullness = "_Fullness";

        Vector2 pos = new Vector2();

        public void SetTarget(Character c, GasPowered gasPowered, Transform worldTarget)
        {
            targetCharacter = c;
            this.worldTarget = worldTarget;
            this.gasPowered = gasPowered;

            targetCanvas = c.PlayerHUD.CanvasRect;
            transform.parent = targetCharacter.PlayerHUD.CanvasRect;
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;


            UpdatePosition();
        }

        void Awake()
        {
            // The material is cloned so that setting fill on this gauge leaves other Images using
            // the same asset untouched.
            tankMaterial = Instantiate(tankImage.material);
            tankImage.material = tankMaterial;
        }

        protected void Update()
        {
            // FillAmount is doubled for the shader fill and multiplied by 100 for the text; e.g.,
            // 0.5 gives fullness 1.0 and "50%". The int cast truncates, so 0.999 shows "99%".
            tankMaterial.SetFloat(fullness, gasPowered.FillAmount() * 2);
            fillText.text = ((int)(gasPowered.FillAmount() * 100)).ToString() + percent;

            UpdatePosition();
        }

        private void UpdatePosition()
        {
            Vector2 viewportPosition = targetCharacter.cameras.GetCamera().WorldToViewportPoint(worldTarget.position);
            // Half the canvas size is subtracted so the result is an offset from the canvas
            // centre; e.g., on a 1920x1080 canvas, viewport (0.5, 0.5) gives (0, 0) and (1, 1)
            // gives (960, 540).
            pos.Set(viewportPosition.x * targetCanvas.sizeDelta.x - targetCanvas.sizeDelta.x * 0.5f, viewportPosition.y * targetCanvas.sizeDelta.y - targetCanvas.sizeDelta.y * 0.5f);
            rect.anchoredPosition = pos;
        }
    }
}
