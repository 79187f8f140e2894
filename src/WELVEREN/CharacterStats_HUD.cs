/*
 * Places a stat panel over another character on the player's HUD canvas and decides each frame
 * whether it shows. Update projects the tracked character's center to viewport coordinates and
 * scales them by the canvas size to get the panel's anchored position. The panel fades out if the
 * point is behind the camera or off the canvas, farther than view_distance, or neither detected
 * nor in line of sight. Otherwise it fades in. Both fades share timer, which sets localScale
 * between zero and one. The GameObject turns itself off once the target is null or dead.
 */
using UnityEngine;
using UnityEngine.UI;
using Homebrew;
using UnityEngine.SceneManagement;
using TMPro;

namespace WELVEREN
{
    public class CharacterStats_HUD : MonoBehaviour
    {
        const float view_distance = 10;

        [SerializeField]
        private CharacterUI playerHUD;
        [SerializeField]
        private RectTransform rect;
        [SerializeField]
        private BabyLiquidUIStat[] stats;
        [SerializeField]
        private LayerMask toHit;

        [Foldout("Debug", false)]
        [SerializeField]
        private Character toTrack;

        float minX;
        float maxX;
        float minY;
        float maxY;
        Vector2 anchoredPosition;

        float waitToHideTimer;

        public void TrackCharacter(Character toTrack)
        {
            this.toTrack = toTrack;

            for (int i = 0; i < stats.Length; i++)
            {
                stats[i].SetCharacter(toTrack);
            }
        }

        private void Start()
        {
            // Zero anchors measure anchoredPosition from the canvas's bottom-left corner, which is
            // also the viewport origin.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            minX = minY = 0;
            maxX = playerHUD.CanvasRect.sizeDelta.x;
            maxY = playerHUD.CanvasRect.sizeDelta.y;
            // The panel starts hidden at scale zero, which matches timer's starting value of zero.
            rect.transform.localScale = Vector3.zero;
        }

        const float fadeOutSpeed = 6f;
        const float fadeInSpeed = 6f;

        bool raycastHit = false;
        float timer = 0;
        
        void Update()
        {
            if (toTrack == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (toTrack.dead)
            {
                gameObject.SetActive(false);
                return;
            }

            Vector3 screenPos = playerHUD.Character.cameras.Camera.WorldToViewportPoint(toTrack.Center().position);
            // Viewport (0.5, 0.25) on a 1920x1080 canvas gives (960, 270).
            anchoredPosition.Set(screenPos.x * playerHUD.CanvasRect.sizeDelta.x, screenPos.y * playerHUD.CanvasRect.sizeDelta.y);
            rect.anchoredPosition = anchoredPosition;
            
            if (NotInViewport(screenPos))
            {
                FadeOut();
                return;
            }
            if (OutOfRange())
            {
                FadeOut();
                return;
            }

            // The currently detected character skips the line-of-sight test.
            bool viewRangeExempt = playerHUD.Character.detection.CurrentDetectedObject == toTrack;
            if (viewRangeExempt == false && InLineOfSight() == false)
            {
                FadeOut();
                return;
            }

            for (int i = 0; i < stats.Length; i++)
            {
                // Text stays on only for the detected character.
                stats[i].textmp.enabled = viewRangeExempt;
            }

            waitToHideTimer = 0;
            FadeIn();
        }

        bool NotInViewport(Vector3 viewportPosition)
        {
            // A negative z means the point is behind the camera. The bounds check reads the
            // position Update just assigned, so it must run after that assignment.
            return viewportPosition.z < 0 ||
                rect.anchoredPosition.x < minX || rect.anchoredPosition.x > maxX ||
                rect.anchoredPosition.y < minY || rect.anchoredPosition.y > maxY;
        }

        bool OutOfRange()
        {
            // Measures between transform positions, not the Center points used for the ray.
            return Vector3.Distance(toTrack.transform.position, playerHUD.Character.transform.position) > view_distance;
        }

        bool InLineOfSight()
        {
            Vector3 start = playerHUD.Character.Center().position;
            Vector3 direction = (toTrack.Center().position - start).normalized;
            RaycastHit hit;
            // The ray stops at view_distance, hits only toHit layers and ignores triggers. Only a
            // first hit on toTrack's own collider counts as a clear line of sight.
            if (Physics.Raycast(start, direction, out hit, view_distance, toHit, QueryTriggerInteraction.Ignore))
            {
                if (hit.collider.gameObject.tag == Character.CHARACTER_TAG || hit.collider.gameObject.layer == Ragdoll.RAGDOLL_LAYER)
                {
                    if (hit.collider.gameObject.GetComponent<CharacterCollider>().Character == toTrack)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        void FadeOut()
        {
            waitToHideTimer += Time.deltaTime;
            // Failing frames add up to a one-second delay before shrinking starts. Only a visible
            // frame resets this count.
            if (waitToHideTimer < 1)
            {
                return;
            }

            // At speed 6, a full fade takes about 1/6 second.
            timer -= Time.deltaTime * fadeOutSpeed;
            timer = Mathf.Clamp(timer, 0, 1);
            rect.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
        }

        void FadeIn()
        {
            timer += Time.deltaTime * fadeInSpeed;
            timer = Mathf.Clamp(timer, 0, 1);
            rect.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
        }
    }
}
