/*
 * Camera rig for character portraits. DisplayCharacter shows either the daddy or the baby model
 * and moves the camera to the matching target position with a 35-degree field of view.
 */
using UnityEngine;

namespace WELVEREN
{
    public class PlayerPortraitRig : MonoBehaviour
    {
        public GameObject daddy;
        public GameObject baby;

        public ModelSwapper daddySwapper;
        public ModelSwapper babySwapper;

        public Camera cam;

        public Transform babyPosTarget;
        public Transform daddyPosTarget;

        // Start is called before the first frame update
        void Start()
        {
        }

        /// <summary>
        /// Any value other than CharacterType.Daddy takes the baby branch.
        /// </summary>
        public void DisplayCharacter(CharacterType characterType)
        {
            if(characterType == CharacterType.Daddy)
            {
                daddy.SetActive(true);
                baby.SetActive(false);
                cam.fieldOfView = 35;
                // Only the position is copied; the camera keeps its current rotation.
                cam.transform.position = daddyPosTarget.position;
            }
            else
            {
                daddy.SetActive(false);
                baby.SetActive(true);
                cam.fieldOfView = 35;
                cam.transform.position = babyPosTarget.position;
            }
        }

        /// <summary>
        /// Starts at -1; nothing in this class reads or changes it.
        /// </summary>
        public int playerNumber = -1;
    }

}
