/*
 * Singleton that drives the menu background. The Animator float "CameraShot" picks which camera
 * shot plays, and each time an animation reports its end, a new shot is drawn from a shuffle list.
 * The list holds shot indices that are removed as they are used and refilled when empty, so shots
 * cycle without immediate repeats. The crying flag switches the list to a smaller range. Start
 * also applies the cached save's customization to the background models and, after a delay, starts
 * menu music unless the sound manager was already set up in the logo scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    public class BackgroundAnimatorController : MonoBehaviour
    {
        /// <summary>
        /// Signature used to pass named animation events into HandleAnimatorEvent.
        /// </summary>
        public delegate void HandleAnimationEvent(string eventName);
        public ModelSwapper[] backgroundSkins;
        public enum BackgroundArea
        {
            Party,
            PlayLocal,
            PlayOnline,
            TrophyRoom,
            Wardrobe
        }

        public Animator anim;

        /// <summary>
        /// Index of the previous shot, used to avoid repeating it back to back. -1 means none yet.
        /// </summary>
        int lastAnimation = -1;
        int maxAnimation;
        /// <summary>
        /// Size of the normal shot range, copied to maxAnimation in Start.
        /// </summary>
        int roomAnimations = 15;
        /// <summary>
        /// Smaller range used while crying.
        /// </summary>
        int maxCryAnimation = 3;

        public Camera backgroundCam;
        public RuntimeAnimatorController splashScreenAnimator;
        public RuntimeAnimatorController mainScreenAnimator;

        /// <summary>
        /// While true, SetMainBackgroundTrigger ignores area changes.
        /// </summary>
        bool onSplash = false;

        public static BackgroundAnimatorController instance;
        public HandleAnimationEvent animatorEventHandler;
        public List<int> animations = new List<int>();

        bool crying = false;
        public GameObject enabler;

        private void Awake()
        {
            // Keeps the first instance. Any later copy destroys its whole GameObject.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Replaces any inspector-assigned Animator with the one on this object.
            anim = GetComponent<Animator>();

            maxAnimation = roomAnimations;
            // The list must be filled before the first shot is drawn below.
            ResetList();
            // Routes animator events through HandleAnimatorEvent.
            animatorEventHandler += HandleAnimatorEvent;
            anim.SetFloat("CameraShot", GetNextAnimationFromList());
            enabler.SetActive(true);

            // Requires GameSaver.instance with a cached save. Each background model is set up from
            // its customization data.
            var save = GameSaver.instance.GetCachedSave();
            for (int i = 0; i < backgroundSkins.Length; i++)
            {
                backgroundSkins[i].SetupFromSave(save.CustomizationSave);
            }

            StartCoroutine(DelayFade());
        }

      

        IEnumerator DelayFade()
        {
            anim.enabled = true;
            // Waits a fixed delay with the Animator enabled before deciding on music.
            yield return new WaitForSeconds(1.395348f);
            // Skips music if the logo scene already initialized the sound manager. Otherwise the
            // saved ClassicMusic flag picks between the classic theme and the main menu track.
            if (!SoundManager.instance.InitializedInLogoScene)
            {
                if (GameSaver.instance.GetCachedSave().AudioSave.ClassicMusic)
                {
                    SoundManager.PlaySound("Play_ClassicTheme");
                }
                else
                {
                    SoundManager.PlaySound(StaticStrings.mainMenuMusic_Start);
                }
            }
        }

        void UpdateOld()
        {
        }

        public void OnAnimationEnd()
        {
            anim.SetFloat("CameraShot", GetNextAnimationFromList());
        }

        int GetNextAnimationIndex()
        {
            // Draws from 0 to maxAnimation - 1, because integer Random.Range excludes its upper
            // bound. It redraws until the result differs from the last shot and does not use the
            // shuffle list.
            nextAnimation = Mathf.RoundToInt(Random.Range(0, maxAnimation));
            while (nextAnimation == lastAnimation)
            {
                nextAnimation = Mathf.RoundToInt(Random.Range(0, maxAnimation));
            }
            lastAnimation = nextAnimation;
            return nextAnimation;
        }

        /// <summary>
        /// Shared by both pickers and holds the most recently chosen shot.
        /// </summary>
        int nextAnimation = 0;

        int GetNextAnimationFromList()
        {

            // The shot being replaced becomes lastAnimation so the draw below can skip it.
            lastAnimation = nextAnimation;
            // Refills when exhausted. After a refill, the previous shot is present again, and the
            // loop below excludes it.
            if (animations.Count == 0)
                ResetList();
            nextAnimation = animations[Random.Range(0, animations.Count)];
            while (nextAnimation == lastAnimation)
            {
                nextAnimation = animations[Random.Range(0, animations.Count)];
            }
            // Removes the chosen value so each index plays once per cycle.
            animations.Remove(nextAnimation);
            return nextAnimation;
        }

        public void StartLocalGame()
        {

        }

        public void StartOnlineGame()
        {

            // Starts a match through MapSettings using the current map settings.
            MapSettings.StartGameWithMapSettings();
        }

        public void SetTrigger(string trigger)
        {
            // Both named cases do nothing extra, and every trigger string is passed straight to
            // the Animator.
            switch (trigger)
            {
                case "ReturnToLocalMenu":

                    break;
                case "ReturnToOnlineMenu":

                    break;
                default:

                    break;
            }
            anim.SetTrigger(trigger);
        }

        public void SetActive(bool active)
        {
            // Shows or hides the background through the enabler object.
            enabler.SetActive(active);
        }

        int GetMaxAnimation()
        {
            // While crying, the shot range shrinks to maxCryAnimation.
            if (crying)
                return maxCryAnimation;
            return maxAnimation;
        }

        void ResetList()
        {
            animations = new List<int>();
            // Fills 0 up to GetMaxAnimation() - 2. With the room range of 15 the list is 0 to 13,
            // and while crying it is 0 and 1.
            for (int i = 0; i < GetMaxAnimation() - 1; i++)
            {
                animations.Add(i);
            }
        }

        public void StartCrying()
        {
            // Rebuilds the list at once so the next shot comes from the crying range.
            crying = true;
            ResetList();
        }

        public void StopCrying()
        {
            // Rebuilds the list so shots return to the room range.
            crying = false;
            ResetList();
        }

        public void HandleAnimatorEvent(string eventName)
        {
            // Unknown event names are ignored.
            switch (eventName)
            {
                case "AnimationEnd":
                    OnAnimationEnd();
                    break;
                case "ResetCameraFOV":
                    ResetCameraFOV();
                    break;
                default:
                    break;
            }
        }

        public void ResetCameraFOV()
        {
            // Sets the background camera's field of view back to 60 degrees.
            backgroundCam.fieldOfView = 60;
        }

        public void SetMainBackgroundTrigger(BackgroundArea newArea)
        {
            // The area's enum name is used as the trigger name, so TrophyRoom fires "TrophyRoom".
            if (!onSplash)
                anim.SetTrigger(newArea.ToString());
        }
    }
}
