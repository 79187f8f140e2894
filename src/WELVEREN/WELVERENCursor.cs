/*
 * Drives a player's menu cursor each frame. Update chooses the party member whose input moves it,
 * takes their stick input or the mouse position into cursorPos clamped to the border rect, and
 * places the cursor there. Process then raycasts the UI from the cursor's screen point, keeps the
 * pointer's hovered chain current, picks the hovered WELVERENButton for the tooltip and presses it
 * on A. The static Cursors slots and SharedCursor are shared by all instances and, through
 * IsActive, decide which cursor responds; an independent cursor claims its slot only after
 * SetPartyMember.
 */
using Homebrew;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WELVEREN
{
    /// <summary>
    /// Menu cursor for one local player, or a single shared cursor driven by whichever player
    /// without an active cursor of their own moved last; it raycasts UI each frame and hovers and
    /// presses WELVERENButtons.
    /// </summary>
    public class WELVERENCursor : MonoBehaviour
    {
        /// <summary>
        /// Set by whichever non-independent cursor was enabled last; OnDisable passes it to another
        /// enabled shared cursor.
        /// </summary>
        public static WELVERENCursor SharedCursor;
        /// <summary>
        /// One slot per GameId 0 to 3, filled by SetPartyMember; a filled, active slot keeps that
        /// player from driving the shared cursor.
        /// </summary>
        public static WELVERENCursor[] Cursors = new WELVERENCursor[4]; //Controller Cursors
        private enum Type { Shared, Independent }
        public enum CursorType { STANDARD, CIRCLE, FRAME};

        [SerializeField, Foldout("Borders", false)] public RectTransform border;
        [SerializeField, Foldout("Borders", false)] public RectTransform blockOthersBorder;

        [SerializeField, Foldout("Properties", false)] private Type type = Type.Independent;

        [SerializeField, Foldout("Setup", false)] public Image[] toRecolor;
        [SerializeField, Foldout("Setup", false)] private WELVERENMenu linkedMenu;

        [SerializeField, Foldout("Optional", false)] private GameObject x_icon;

        [Header("SETTINGS")]
        [Range(100, 10000), Tooltip("1000 equals 1.0 sensivity")] public float speed = 1000;
        [Range(0.05f, 0.5f)] public float tooltipSmoothness = 0.1f;
        public int tooltipXPosition = 250;
        public int tooltipYPosition = -100;

        [Header("OBJECTS")]
        public GameObject tooltipObject;
        public GameObject circleCursor;
        [SerializeField] private TextMeshProUGUI playerId_text;

        private PointerEventData pointer;
        private GameObject selectedCursor;
        private Animator cursorAnim;
        /// <summary>
        /// Replaced from tooltipXPosition and tooltipYPosition in Awake, then mirrored every frame
        /// by CheckForBounds.
        /// </summary>
        private Vector3 tooltipPos = new Vector3(250, -100, 0);
        /// <summary>
        /// Cursor position in the border's anchored space; it persists between frames for
        /// controllers and is re-read from the mouse otherwise.
        /// </summary>
        private Vector2 cursorPos;
        private Vector3 tooltipVelocity = Vector3.zero;
        private RectTransform cursorObj;

        [SerializeField, Header("Debug")] private WELVERENButton hovered;
        [SerializeField] private WELVERENCursor debug_sharedCursor;

        [SerializeField, Foldout("Debug", false)] private PartyMember p_partyMember;

        /// <summary>
        /// Indexes Cursors and playerId_string; IsActive treats -1 on an independent cursor as
        /// having no player.
        /// </summary>
        [SerializeField, Foldout("Debug", false)] private int GAME_ID;

        [SerializeField, Foldout("Properties", false)] private bool canBeRecolored = true;

        /// <summary>
        /// While set, Update still shows the cursor but hides the tooltip, clears the hover and
        /// skips both movement and presses.
        /// </summary>
        public bool denyInput;

        [SerializeField] private WELVERENCursor[] DebugCursors;

        private float timer;
        private RectTransform canvas_rect;
        [SerializeField] private Camera cam;
        private bool animate_in;

        private string[] playerId_string = new string[] { "P1", "P2", "P3", "P4"};

        /// <summary>
        /// Claims the player's slot, replacing any cursor that held it, then labels and recolors
        /// this cursor; GameId must be 0 to 3 for the array accesses.
        /// </summary>
        public void SetPartyMember(PartyMember partyMember)
        {

            p_partyMember = partyMember;
            GAME_ID = partyMember.GameId;

            Cursors[GAME_ID] = this;

            playerId_text.text = playerId_string[GAME_ID];

            Recolor(partyMember.Colors);
        }
        private void Recolor(PlayerColors_Data data)
        {
            if (!canBeRecolored) return;

            for (int i = 0; i < toRecolor.Length; i++)
                toRecolor[i].color = data.CursorColor;
        }

        private void OnEnable()
        {
            // Shared cursors register here; independent ones register only through SetPartyMember.
            if(type != Type.Independent)
            {
                debug_sharedCursor = WELVERENCursor.SharedCursor = this;
            }
        }
        private void OnDisable()
        {
            if (type == Type.Independent)
            {
                if (GAME_ID < 0 || GAME_ID >= WELVERENCursor.Cursors.Length)
                    return;

                // Clears the slot only if this cursor still owns it, so a newer cursor for the
                // same player stays registered.
                if (WELVERENCursor.Cursors[GAME_ID] == this)
                    WELVERENCursor.Cursors[GAME_ID] = null;
            }
            else if (WELVERENCursor.SharedCursor == this)
            {
                WELVERENCursor.SharedCursor = null;
                // With several enabled shared cursors, the last one the search returns becomes
                // SharedCursor; with none, it stays null.
                foreach (var other in FindObjectsOfType<WELVERENCursor>())
                    if (other != this && other.type != Type.Independent && other.isActiveAndEnabled)
                        WELVERENCursor.SharedCursor = other;
            }
        }
        private void Awake()
        {

            // Needs a parent Canvas. cam stays null for a canvas without a world camera, which
            // Update fills in for shared cursors.
            cam = GetComponentInParent<Canvas>().worldCamera;
            canvas_rect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            cursorObj = GetComponent<RectTransform>();

            tooltipPos = new Vector3(tooltipXPosition, tooltipYPosition, 0);
            selectedCursor = circleCursor;
            // circleCursor must carry an Animator, because HoverButton and Update drive its
            // animate flag.
            cursorAnim = selectedCursor.GetComponent<Animator>();

            if (border == null)
                border = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            if (linkedMenu == null)
                linkedMenu = GetComponentInParent<WELVERENMenu>();
        }
        private void Start()
        {
            // The one pointer is reused for every raycast, so its hovered list carries over
            // between frames for the enter and exit walk.
            pointer = new PointerEventData(EventSystem.current);
        }

        /// <summary>
        /// Puts the tooltip on the side of the border opposite the cursor. With defaults 250 and
        /// -100, a cursor at (-120, 40) gets the tooltip at (250, -100) and one at (120, -40) gets
        /// it at (-250, 100). On an axis at exactly 0 the later check wins, giving -250 for x and
        /// -100 for y.
        /// </summary>
        public void CheckForBounds()
        {
            if (cursorPos.x <= 0)
            {
                tooltipPos.x = tooltipXPosition;
                tooltipPos = new Vector3(tooltipXPosition, tooltipPos.y, 0);
            }
                

            if (cursorPos.x >= 0)
            {
                tooltipPos.x = -tooltipXPosition;
                tooltipPos = new Vector3(-tooltipXPosition, tooltipPos.y, 0);
            }
           

            if (cursorPos.y <= 0)
            {
                tooltipPos.y = -tooltipYPosition;
                tooltipPos = new Vector3(tooltipPos.x, -tooltipYPosition, 0);
            }
               

            if (cursorPos.y >= 0)
            {
                tooltipPos.y = tooltipYPosition;
                tooltipPos = new Vector3(tooltipPos.x, tooltipYPosition, 0);
            }
        }
        /// <summary>
        /// Converts the mouse screen position into a local point of border through cam and then
        /// back to world space, so Update can read the result as anchoredPosition.
        /// </summary>
        private void SetToMousePosition()
        {
            Vector2 mapSlot;

            RectTransformUtility.ScreenPointToLocalPointInRectangle
                (
                    border,
                    Input.mousePosition,
                    cam,
                    out mapSlot
                );

            cursorObj.position = border.TransformPoint(mapSlot);
        }
        private void Update_CursorVisibility()
        {
            // Only player 0's cursor changes the hardware cursor; when that player uses a
            // controller, the OS pointer is hidden and locked and the circle cursor is shown
            // instead.
            if (p_partyMember.GameId != 0)
            {
                return;
            }
            if (!p_partyMember.UsingController())
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                circleCursor.gameObject.SetActive(false);
            }
            else
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
                circleCursor.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// For a shared cursor, keeps the current member unless they now own a cursor slot, then
        /// scans members without an active cursor of their own. The first such member becomes the
        /// fallback when none is kept, and the first with any move input takes over. With member 0
        /// owning an active cursor, 1 idle and 2 moving, member 2 is chosen; if nobody moves, the
        /// previous member stays. Cursors[i] is read for every member, so the party must fit in the
        /// four slots.
        /// </summary>
        private void DetermineSharedPartyMember()
        {
            if (type != Type.Shared) return;
            if (p_partyMember != null && Cursors[p_partyMember.GameId] != null)
                p_partyMember = null;

            for(int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                if(Cursors[i] != null && Cursors[i].IsActive) continue;

                if(p_partyMember == null) 
                    p_partyMember = PartyManager.instance.PartyMembers[i];

                float horizontal = PartyManager.instance.PartyMembers[i].MenuControls.MoveHorizontal;
                float vertical = PartyManager.instance.PartyMembers[i].MenuControls.MoveVertical;

                if (horizontal == 0 && vertical == 0) continue;

                p_partyMember = PartyManager.instance.PartyMembers[i];
                Debug.Log("Breaking: " + i);
                return;
            }
        }
        /// <summary>
        /// Order matters: the member is chosen before input is read, and the cursor is moved and
        /// placed before Process raycasts from its new position.
        /// </summary>
        private void Update()
        {
            if (PartyManager.PartySize == 0)
            {
                circleCursor.gameObject.SetActive(false);
                return;
            }

            // Falls back to the menu camera when the canvas supplied none.
            if(type == Type.Shared && cam == null)
                cam = MenuCamera.Cam;

            // Points the serialized field at the static array so the slots show in the inspector.
            DebugCursors = Cursors;

            float horizontal = 0;
            float vertical = 0;

            DetermineSharedPartyMember();

            // With no member, another cursor owning this role or the linked menu closed, the
            // cursor is hidden and nothing else runs.
            if (p_partyMember == null || !IsActive)
            {
                circleCursor.gameObject.SetActive(false);
                return;
            }

            horizontal = p_partyMember.MenuControls.MoveHorizontal;
            vertical = p_partyMember.MenuControls.MoveVertical;

            circleCursor.gameObject.SetActive(true);

            Update_CursorVisibility();

            // The x icon appears while this cursor sits inside another active cursor's
            // blockOthersBorder.
            x_icon.SetActive(SharedCursorIsInIndiesZone());
            playerId_text.text = playerId_string[this.p_partyMember.GameId];

            if (!IsActive || denyInput)
            {
                tooltip.gameObject.SetActive(false);
                hovered = null;
                cursorAnim.SetBool(s_animate, hovered != null);
                return;
            }

            // With the mouse, the position is reset to the pointer first and any move input is
            // still added on top.
            if(!p_partyMember.UsingController())
            {
                SetToMousePosition();
                cursorPos = cursorObj.anchoredPosition;
            }

            cursorPos.x += horizontal * speed * Time.deltaTime;
            // Clamps to half the border's size in either direction; a border 800 wide keeps x
            // between -400 and 400.
            cursorPos.x = Mathf.Clamp(cursorPos.x, -border.rect.width / 2, border.rect.width / 2);

            cursorPos.y += vertical * speed * Time.deltaTime;
            cursorPos.y = Mathf.Clamp(cursorPos.y, -border.rect.height / 2, border.rect.height / 2);

            // Parenting under border for the assignment makes cursorPos count in the border's
            // anchored space; SetParent back keeps the world position by default, so the cursor
            // stays where it was placed.
            var parentObject = cursorObj.transform.parent;
            cursorObj.transform.SetParent(border);
            cursorObj.anchoredPosition = cursorPos;
            cursorObj.transform.SetParent(parentObject);

            // Eases the tooltip over roughly tooltipSmoothness seconds toward the side chosen on
            // the previous frame, since CheckForBounds runs afterwards.
            tooltipObject.transform.localPosition = Vector3.SmoothDamp(
                tooltipObject.transform.localPosition, tooltipPos, ref tooltipVelocity, tooltipSmoothness);

            CheckForBounds();

            Process();
        }

        //Raycasting
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            // EventSystem.RaycastAll sorts hits front to back, so this returns the topmost live
            // hit; with none, the default result has a null gameObject, which clears the hover.
            for (var i = 0; i < candidates.Count; ++i)
            {
                if (candidates[i].gameObject == null)
                    continue;

                return candidates[i];
            }
            return new RaycastResult();
        }

        public PointerEventData LastData
        {
            get
            {
                // The pointer data from the latest enter and exit walk or press.
                return p_lastData;
            }
        }

        private List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        private PointerEventData p_lastData;

        /// <summary>
        /// Same enter/exit walk as Unity's pointer input module, except enter and exit events are
        /// sent only in controller mode, so a mouse user does not receive them twice. The hovered
        /// list is updated either way, because GetWELVERENButton reads it.
        /// </summary>
        private void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            p_lastData = currentPointerData;
           
            // if we have no target / pointerEnter has been deleted
            // just send exit events to anything we are tracking
            // and then exit
            if (newEnterTarget == null || currentPointerData.pointerEnter == null)
            {
                int iCount = currentPointerData.hovered.Count;
                for (int i = 0; i < iCount; ++i)
                {
                    if (p_partyMember.UsingController())
                        ExecuteEvents.Execute(currentPointerData.hovered[i], currentPointerData, ExecuteEvents.pointerExitHandler);
                }

                currentPointerData.hovered.Clear();

                if (newEnterTarget == null)
                {
                    currentPointerData.pointerEnter = null;
                    return;
                }
            }

            // if we have not changed hover target
            if (currentPointerData.pointerEnter == newEnterTarget && newEnterTarget)
                return;

            // Exit events go up from the old target and enter events up from the new one, both
            // stopping at this shared ancestor, so objects containing both targets get neither.
            GameObject commonRoot = FindCommonRoot(currentPointerData.pointerEnter, newEnterTarget);

            // and we already an entered object from last time
            if (currentPointerData.pointerEnter != null)
            {
                // send exit handler call to all elements in the chain
                // until we reach the new target, or null!
                Transform t = currentPointerData.pointerEnter.transform;

                while (t != null)
                {
                    // if we reach the common root break out!
                    if (commonRoot != null && commonRoot.transform == t)
                        break;
                    if (p_partyMember.UsingController())
                        ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
                    // Removed even without a controller, so hovered matches the current chain for
                    // GetWELVERENButton.
                    currentPointerData.hovered.Remove(t.gameObject);
                    t = t.parent;
                }
            }

            // now issue the enter call up to but not including the common root
            currentPointerData.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
            {
                Transform t = newEnterTarget.transform;

                while (t != null && t.gameObject != commonRoot)
                {
                    if (p_partyMember.UsingController())
                        ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
                    // Added even without a controller, for the same reason removals are.
                    currentPointerData.hovered.Add(t.gameObject);
                    t = t.parent;
                }
            }
        }
        public bool IsActive
        {
            get
            {
                // An independent cursor is off for player 0 when playing solo outside a game, and
                // for GAME_ID -1. Otherwise it must be the shared cursor or own its slot, and any
                // linked menu must be open.
                if (type == Type.Independent && GAME_ID == 0 && PartyManager.PartySize == 1 && !GameMode.InGame) 
                    return false;
                if (GAME_ID == -1 && type == Type.Independent) return false;

                return(SharedCursor == this || Cursors[GAME_ID] == this)
                    && (linkedMenu == null || (linkedMenu &&  linkedMenu.IsOpen));
            }
        }
        /// <summary>
        /// Reparents this cursor under each other active cursor's blockOthersBorder in turn so that
        /// anchoredPosition is measured in that rect. It then reports whether the position lies
        /// strictly within half the rect's width and height: a 200 by 100 border contains (50, -30)
        /// but not (100, 0). The original parent is restored on both exits.
        /// </summary>
        private bool SharedCursorIsInIndiesZone()
        {
            Transform origin = this.gameObject.transform.parent;

            for (int i = 0; i < Cursors.Length; i++)
            {
                if (Cursors[i] == null) continue;
                if (!Cursors[i].IsActive) continue;
                if (Cursors[i].blockOthersBorder == null) continue;
                if (Cursors[i] == this) continue;

                this.gameObject.transform.SetParent(Cursors[i].blockOthersBorder);

                bool isInZone_X = cursorObj.anchoredPosition.x < Cursors[i].blockOthersBorder.rect.width * 0.5f
                    && cursorObj.anchoredPosition.x > -Cursors[i].blockOthersBorder.rect.width * 0.5f;
                bool isInZone_Y = cursorObj.anchoredPosition.y < Cursors[i].blockOthersBorder.rect.height * 0.5f
                    && cursorObj.anchoredPosition.y > -Cursors[i].blockOthersBorder.rect.height * 0.5f;

                if (isInZone_X && isInZone_Y)
                {
                    this.gameObject.transform.parent = origin;
                    return true;
                }
            }

            this.gameObject.transform.SetParent(origin);
            return false;
        }


        /// <summary>
        /// For each ancestor of g1, starting with g1 itself, walks all of g2's ancestors, so the
        /// first match is the nearest shared ancestor; returns null when either is null or they
        /// share no hierarchy.
        /// </summary>
        protected static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null)
                return null;

            var t1 = g1.transform;
            while (t1 != null)
            {
                var t2 = g2.transform;
                while (t2 != null)
                {
                    if (t1 == t2)
                        return t1.gameObject;
                    t2 = t2.parent;
                }
                t1 = t1.parent;
            }
            return null;
        }

        [SerializeField] private GameObject targetGO;
        /// <summary>
        /// Hands the topmost hit to the enter and exit walk; a miss passes null, which exits
        /// everything hovered.
        /// </summary>
        protected void ProcessMove(PointerEventData pointerEvent)
        {
            targetGO = pointerEvent.pointerCurrentRaycast.gameObject;

            HandlePointerExitAndEnter(pointerEvent, targetGO);
        }

        [SerializeField, Foldout("Tooltip Setup", false)] WELVERENTooltip tooltip;
        private void HoverButton(PointerEventData data)
        {
            // Runs on every processed frame, so the tooltip and animate flag follow the hover at
            // once; with no button, the tooltip hides.
            var buttonToHover = GetWELVERENButton(data);

            this.hovered = buttonToHover;
            cursorAnim.SetBool(s_animate, hovered != null);

            tooltip.DisplayTip(hovered);
        }

        string s_animate = "animate";

        [SerializeField, Foldout("Properties", false)] private bool isWorldCursor = false;
        public float timeTilIdle = 2;
        private void Process()
        {
            if (p_partyMember == null) return;

            var position = cursorObj.anchoredPosition;

            // The screen point comes from the canvas camera, or, for a world cursor, from the UI
            // camera of the member's active character.
            if(!isWorldCursor)    
                position = cam.WorldToScreenPoint(cursorObj.transform.position);
            else
                position = p_partyMember.ActiveCharacter.cameras.UICam.WorldToScreenPoint(
                    cursorObj.transform.position);

            pointer.position = position;
            // RaycastAll clears and refills the cached list, so no new list is made each frame.
            EventSystem.current.RaycastAll(pointer, m_RaycastResultCache);


            var raycastResult = FindFirstRaycast(m_RaycastResultCache);
            pointer.pointerCurrentRaycast = raycastResult;

            ProcessMove(pointer);
            HoverButton(pointer);

            if (p_partyMember.MenuControls.A_down)
            {
                // Consuming the flag makes one press fire Pressed once, even if Process runs again
                // before the input is next read.
                p_partyMember.MenuControls.A_down = false;

                pointer.pressPosition = cursorPos;
                pointer.clickTime = Time.unscaledTime;

                pointer.pointerPressRaycast = raycastResult;

                // Pressed is called only when something was hit, and only on a WELVERENButton among the
                // hovered objects.
                if(m_RaycastResultCache.Count > 0)
                {
                    pointer.selectedObject = raycastResult.gameObject;
                    p_lastData = pointer;

                    // Pressed goes to the button HoverButton found this frame, which can be an
                    // ancestor of the hit object rather than the hit itself.
                    hovered?.Pressed(p_partyMember);

                    pointer.rawPointerPress = raycastResult.gameObject;
                }
                else
                {
                    pointer.rawPointerPress = null;
                }

                 
            } else
            {
                // Without a press, the press targets are cleared every frame.
                pointer.pointerPress = null;
                pointer.rawPointerPress = null;
            }
        }

        /// <summary>
        /// Returns the first WELVERENButton in hover order, which runs from the deepest target up
        /// through its parents.
        /// </summary>
        private WELVERENButton GetWELVERENButton(PointerEventData data)
        {
            // Scans objects for the component on each call; an empty hovered list gives null,
            // which hides the tooltip.
            for(int i = 0; i < data.hovered.Count; i++)
            {
                if(data.hovered[i].gameObject.TryGetComponent(out WELVERENButton button))
                {
                    return button;
                }
            }
            return null;
        }
    }
}
