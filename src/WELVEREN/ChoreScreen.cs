/*
 * A chore row that shows a name and progress text, and a watch screen that gathers the chore rows
 * beneath it at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class ChoreModule : MonoBehaviour
    {
        public Text choreName;
        public Text progress;

        public void UpdateNameAndProgress(string newName, string updatedProgress)
        {
            choreName.text = newName;
            progress.text = updatedProgress;
        }
    }

    public class ChoreScreen : DaddyWatchScreen
    {
        public Text roomName;

        private ChoreModule[] choreModules;

        private void Start()
        {
            // Passing true also finds rows that are inactive when the screen starts.
            choreModules = GetComponentsInChildren<ChoreModule>(true);
        }

        public override void UpdateScreen()
        {
            for (int i = 0; i < choreModules.Length; i++)
            {
            }
        }
    }
}
