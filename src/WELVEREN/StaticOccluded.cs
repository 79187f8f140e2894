/*
 * Shows or hides a set of renderers according to whether any connected RoomOcclusion is active for
 * a camera. The renderer list is built in the editor and the rooms are found on Awake. Each
 * LateUpdate picks the first active room and passes its flags to SetRenderActive. SetRenderActive
 * changes renderers only when the state flips.
 */
using System.Collections.Generic;
using Homebrew;
using UnityEngine;

namespace WELVEREN
{
    public class StaticOccluded : MonoBehaviour
    {
        [SerializeField]
        private RoomOcclusion [] connectedRooms;
        [SerializeField] [Header("Debug")]
        private Renderer [] renderers;
        /// <summary>
        /// Starts true, so if the first check finds a room active, the renderers keep their
        /// authored state.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Runs when the component is added or reset in the editor, filling renderers
        /// automatically.
        /// </summary>
        private void Reset()
        {
            SetRenderers();
        }
        [ContextMenu("Set Child Renderers")]
        private void SetRenderers()
        {
            List<Renderer> r = new List<Renderer>();
            GetComponentsInChildren<Renderer>(r);
            // Removes disabled renderers and LineRenderers. After each removal, i is decremented
            // so the element that shifted into that slot is checked too.
            for (int i = 0; i < r.Count; i++)
            {
                if (!r[i].enabled)
                {
                    r.RemoveAt(i);
                    i--;
                    continue;
                }
                if (r[i] is LineRenderer lineRenderer)
                {
                    r.RemoveAt(i);
                    i--;
                    continue;
                }
            }
            renderers = r.ToArray();
        }

        private void Awake()
        {
            SetConnectedRooms();
        }
        private void SetConnectedRooms()
        {
            // Only when no rooms are assigned does this fall back to RoomOcclusion components on
            // this object and its parents.
            if (connectedRooms == null || connectedRooms.Length == 0)
                connectedRooms = GetComponentsInParent<RoomOcclusion>();
        }

        private void LateUpdate()
        {
            RenderForCameras();
        }
        private void RenderForCameras()
        {
            // The first active room decides; its viaCharacterOrSpectator value is passed on, and
            // later rooms are not checked.
            for (int i = 0; i < connectedRooms.Length; i++)
            {
                if (connectedRooms[i].IsActiveForAnyCamera())
                {
                    SetRenderActive(true, connectedRooms[i].viaCharacterOrSpectator);
                    return;
                }
            }

            SetRenderActive(false, false);
        }
        protected virtual void SetRenderActive(bool state, bool viaCharacter)
        {
            if (state == active)
                return;

            active = state;
            for (int i = 0; i < renderers.Length; i++)
            {
                // Skips renderers that have been destroyed since the list was built.
                if (renderers[i])
                    renderers[i].enabled = state;
            }
        }
    }
}
