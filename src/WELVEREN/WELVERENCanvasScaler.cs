/*
 * Adjusts a CanvasScaler on the same object every frame from the first party member's settings.
 * The HUD scale option sets the reference resolution relative to the value captured in Awake. The
 * splitscreen mode picks whether the canvas matches width or height. Each adjustment can be
 * switched off per component, and both are skipped while no PartyManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    [RequireComponent(typeof(CanvasScaler))]
    public class WELVERENCanvasScaler : MonoBehaviour
    {
        [SerializeField] bool scaleBasedOnUIScalingOption = true;
        [SerializeField] bool adjustWidthHeight = true;

        [SerializeField] CanvasScaler scaler;

        /// <summary>
        /// Reset runs when the component is added or reset in the editor, and fills in the scaler
        /// from the same object.
        /// </summary>
        private void Reset()
        {
            scaler = GetComponent<CanvasScaler>();
        }

        PartyMember linkedPartyMember;
        Vector2 originalReferenceResolution;
        private void OnEnable()
        {
            if (GetComponent<CharacterUI>() != null)
            {
            }
        }

        private void Awake()
        {
            // Captured once so each frame scales from the original value instead of compounding
            // the previous multiplier.
            originalReferenceResolution = scaler.referenceResolution;
        }

        private void Update()
        {
            Update_ScaleUI();
            Update_CanvasWidthHeight();
        }

        private void Update_ScaleUI()
        {
            if(!scaleBasedOnUIScalingOption) { return; }
            if(PartyManager.instance == null) { return; }

            float scale = PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.HUDScale;
            float multiplier = 1;

            // HUDScale 50 keeps the original resolution, 100 halves it (larger UI) and 0 doubles
            // it (smaller UI). For example, 75 gives Lerp(1, 0.5, 0.5) = 0.75. Lerp clamps t, so
            // values outside 0 to 100 act like the nearer end.
            if(scale != 50)
            {
                if(scale > 50)
                {
                    multiplier = Mathf.Lerp(1, .5f, (scale-50)/50);
                }
                else
                {
                    multiplier = Mathf.Lerp(2, 1, scale / 50);
                }
            }

            scaler.referenceResolution = originalReferenceResolution * multiplier;
        }

        private void Update_CanvasWidthHeight()
        {
            if (!adjustWidthHeight) { return; }
            if (PartyManager.instance == null) { return; }

            // Horizontal splitscreen matches height (1); any other mode matches width (0).
            scaler.matchWidthOrHeight = PartyManager.instance.PartyMembers[0].GameSaveData.GraphicsSave.splitscreenMode != GraphicsSave.SplitscreenMode.Horizontal ? 0 : 1;
        }
    }
}
