/*
 * Passes the button's fixed on or off role to the dishwasher when an interaction completes, and
 * plays its beep. The dishwasher calls UpdateMaterial back on both buttons, so each button shows
 * the current power state.
 */
using UnityEngine;

namespace WELVEREN
{
    public class DishwasherButton : Interactable
    {
        [SerializeField]
        private Renderer mesh;

        [SerializeField]
        private Material onMat;

        [SerializeField]
        private Material offMat;
        [SerializeField]
        private Dishwasher dishwasher;
        [SerializeField]
        private string buttonSound = "Dishwasher_BeepOn";

        [SerializeField]
        private bool OnButton = true;

        protected override void CompleteInteraction()
        {
            base.CompleteInteraction();
            dishwasher.TogglePower(OnButton);
            PlaySound(buttonSound);
        }

        public void UpdateMaterial(bool dishwashIsOn)
        {
            mesh.material = dishwashIsOn ? onMat : offMat;
        }
    }
}
