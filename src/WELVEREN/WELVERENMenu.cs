using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Photon.Pun;
using Homebrew;

namespace WELVEREN
{
    /// <summary>
    /// Base class that shows basic menu methods 
    /// Everyone can become a menu, as you specify with the WELVERENMenu script
    /// </summary>
    public class WELVERENMenu : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// States a menu can be in
        /// </summary>
        public enum Transition
        {
            /// <summary>
            /// Closed means the GameObject has been disabled or OnDisable has run by hand.
            /// </summary>
            Closed,
            /// <summary>
            /// Input is already accepted in this state; only the timer separates it from Open.
            /// </summary>
            TransitioningIn,
            Open,
            /// <summary>
            /// Input is ignored while closing, and OnDisable checks this state so onClose is not
            /// invoked twice.
            /// </summary>
            TransitioningOut
        }

        /// <summary>
        /// All the buttons a menu can have
        /// </summary>
        [SerializeField, Foldout("Controller Support", false)]
        protected WELVERENButton a_button, b_button, x_button, y_button, start_button, view_button;
        /// <summary>
        /// All of these slots are filled by SetupControllerSupport from the DynamicButtonUI type on
        /// each child button.
        /// </summary>
        [Foldout("Controller Support", false)]
        [SerializeField] protected WELVERENButton dpadUp_button, dpadDown_button, dpadRight_button, dpadLeft_button;

        /// <summary>
        /// Invoked by RB instead of going through a WELVERENButton, so the bumper has no presser.
        /// </summary>
        [Foldout("Controller Support", false)]
        [SerializeField] public UnityEvent rbBumper;
        [Foldout("Controller Support", false)]
        [SerializeField] public UnityEvent leftBumper;
        /// <summary>
        /// Filled by SetupControllerSupport and kept serialized so the inspector shows which
        /// buttons were found.
        /// </summary>
        [Header("Debug"), Foldout("Controller Support", false), SerializeField]
        private List<WELVERENButton> buttons = new List<WELVERENButton>();

        /// <summary>
        /// Automatically fills the button's in if we had forgotten.
        /// Simply type in the name of the function you want to do
        /// so if you want A down to call OnEnter, simply name the method OnEnter
        /// In the inspector, specify which one it is by putting down A
        /// </summary>
        [ContextMenu("Setup Controller Support")]
        public void SetupControllerSupport()
        {
            // Editor-only setup run from the context menu; the result is saved in the serialized
            // fields.
            buttons.Clear();
            GetComponentsInChildren<WELVERENButton>(buttons);

            // Only B, X, Y and Start are cleared first; A, View and the D-pad keep any old value
            // when no child button claims that type.
            b_button = x_button = y_button = start_button = null;

            for (int i = 0; i < buttons.Count; i++)
            {
                // Buttons under a nested WELVERENMenu belong to that menu and are dropped here; i is
                // stepped back so the next item is not skipped after RemoveAt.
                if (buttons[i].GetComponentInParent<WELVERENMenu>() != this)
                {
                    buttons.RemoveAt(i);
                    i--;
                    continue;
                }
                // Buttons with no DynamicButtonUI stay in the list but are bound to no input.
                DynamicButtonUI dynamicButton = buttons[i].GetComponentInChildren<DynamicButtonUI>();

                if (dynamicButton != null)
                {
                    // When two buttons share a type, the last one in hierarchy order wins.
                    if (dynamicButton.Type == DynamicButtonUI.ButtonType.A)
                    {
                        a_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.B)
                    {
                        b_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.X)
                    {
                        x_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.Y)
                    {
                        y_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.Start)
                    {
                        start_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.View)
                    {
                        view_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.DPadLeft)
                    {
                        dpadLeft_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.DPadRight)
                    {
                        dpadRight_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.DPadDown)
                    {
                        dpadDown_button = buttons[i];
                    } else if (dynamicButton.Type == DynamicButtonUI.ButtonType.DPadUp)
                    {
                        dpadUp_button = buttons[i];
                    }
                }
            }
        }
        
        /******************************** PROPERTIES ********************************/
        [Foldout("Properties", false)] public bool AllowInput = true;
        /// <summary>
        /// Opens the menu as soon as it wakes up
        /// </summary>
        [SerializeField, Foldout("Properties", false)] private bool openOnAwake;
        /// <summary>
        /// Whether the game object is disabled once the menu has closed
        /// </summary>
        [SerializeField, Foldout("Properties", false)] private bool disableGameObjectOnClose = true;
        /// <summary>
        /// Seconds before TransitioningIn becomes Open; at zero, the change happens on the first
        /// Update.
        /// </summary>
        [SerializeField, Foldout("Transition Settings", false)] private float transitionInTime = 1f;
        /// <summary>
        /// Seconds before a closing menu is disabled or sent through OnDisable.
        /// </summary>
        [SerializeField, Foldout("Transition Settings", false)] private float transitionOutTime = 1f;
        /// <summary>
        /// Serialized with a Debug header so the current state can be watched in the inspector.
        /// </summary>
        [SerializeField, Header("Debug")] private Transition p_transitionState;
        public Transition TransitionState { get => p_transitionState; private set => p_transitionState = value; }

        /// <summary>
        /// Exposed so other scripts can swap the button the Y input presses.
        /// </summary>
        public WELVERENButton Y_Button { get => y_button; set => y_button = value; }
        public WELVERENButton DpapUp_Button { get => dpadUp_button; set => dpadUp_button = value; }

        /// <summary>
        /// Called from an event, when we open
        /// </summary>
        public UnityEvent onOpen;
        /// <summary>
        /// Called from an event, when we close
        /// </summary>
        public UnityEvent onClose;

        /// <summary>
        /// All of the menus underneath this menu.
        /// 
        /// If we want to close the menu, we see if all of its sub menus can close!
        /// </summary>
        [SerializeField, Foldout("Sub Menus", false)] 
        private List<WELVERENMenu> subMenus;
        /// <summary>
        /// Finds inactive children as well, so closed sub menus are still counted by CanClose.
        /// </summary>
        [ContextMenu("Set Sub Menus")] // allows us to set our sub menus if we want
        public void SetSubMenus()
        {
            subMenus.Clear(); // clear our sub menus

            GetComponentsInChildren(true, subMenus); // get all components in child game objects
            // GetComponentsInChildren includes this object's own WELVERENMenu, which would make
            // CanClose recurse forever.
            subMenus.Remove(this); // remove this menu, we don't need it in the list
        }
        
        /// <summary>
        /// A collection of methods we can call to close this menu, and all sub-menus
        /// 
        /// This allows us to tell all of the submenus which method to call which will cancel all currently
        /// running prompts
        /// </summary>
        public delegate void ExpectedCloseFunction();
        
        /// <summary>
        /// Are we open?
        ///
        /// That's returned by checking our state.
        /// If we're transitioning in or open, true is returned
        /// If we're closed or transitioning out, false is returned
        /// </summary>
        public bool IsOpen => TransitionState == Transition.Open || TransitionState == Transition.TransitioningIn;

        /// <summary>
        /// If we are open on awake, simply open
        /// </summary>
        private void Awake()
        {
            // Runs only once per object, on first activation.
            if (openOnAwake)
            {
                OpenMenu();
            }
        }

        /// <summary>
        /// Toggles the menu, opens if closed
        /// closed if opened
        /// </summary>
        public void Toggle()
        {
            // Same test as IsOpen: a menu that is closing is opened again, not closed twice.
            if (TransitionState == Transition.Open || TransitionState == Transition.TransitioningIn)
            {
                CloseMenu();
            }
            else
            {
                OpenMenu();
            }
        }
        
        /// <summary>
        /// Sets up the menu for opening by setting the state to transitioning in.
        /// 
        /// Resets our timer.
        /// Invokes our onOpen UnityEvent
        /// </summary>
        public virtual void OpenMenu()
        {
            // We can open the GameObject without worry, as we are transitioning in
            // this is fine.  However, once we finish transitioning out, we may come back
            // shortly after, so we have to be sure not to open something that was closed again
            // or we will see our start button blip back for 1 frame when a menu is closed.
            if (TransitionState == Transition.TransitioningOut)
            {
                // Turning the object off and on forces OnDisable and OnEnable to run, resetting a
                // menu that is still closing.
                gameObject.SetActive(false);
            }
            // A menu that was Closed or Open ends up active as well.
            gameObject.SetActive(true);
            
            // onOpen fires and the timer resets only on a real change, so calling this again while
            // opening does not restart the transition.
            if (TransitionState != Transition.TransitioningIn)
            {
                onOpen?.Invoke();
                TransitionState = Transition.TransitioningIn;
                timer = 0;
            }

            if (DebugMenu)
            {
                Debug.Log("Menu opened " + gameObject.name);
            }
        }

        /// <summary>
        /// Checks to see if the menu can close, by asking if all of it's sub menus
        /// are able to close.
        /// </summary>
        /// <returns></returns>
        public virtual bool CanClose(ExpectedCloseFunction callOnClose = null)
        {
            // Open sub menus are asked one by one; one refusal stops the close, and closed or null
            // entries never block it.
            if (subMenus != null)
            {
                for(int i = 0; i < subMenus.Count; i++)
                {
                    // to close, all of the submenus have to be closing too
                    if (subMenus[i] != null && subMenus[i].IsOpen && !subMenus[i].CanClose(callOnClose))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets up the menu for closing by setting the state to transition out
        ///
        /// Resets our transition timer
        /// </summary>
        public virtual void CloseMenu()
        {
            // Calling this again while closing does not fire onClose again or reset the timer.
            if (TransitionState != Transition.TransitioningOut)
            {
                onClose?.Invoke();
                TransitionState = Transition.TransitioningOut;
                timer = 0;
            }
        }

        /// <summary>
        /// When this object is disabled (or hidden), we set the state to closed.
        /// </summary>
        public override void OnDisable()
        {
            // Runs through the PUN base first so this menu stops getting Photon callbacks.
            base.OnDisable();
            // A menu disabled while Open or TransitioningIn, for example by a deactivated parent,
            // still gets its onClose here.
            if (TransitionState != Transition.TransitioningOut)
            {
                // Only close if we AREN'T calling it from transitioning out,
                // as it'll call close twice therefore, and quit out that can lead to weirdness.
                onClose?.Invoke();
            }
            
            // Only set us forcefully false if we are coming off of transitioning out.
            // This is because when we close a menu, we transition out, and after the animation
            // we call OnDisable, and to avoid calling from OnDisable, we need to NOT disable the gameobject
            // during a transition out, otherwise the transition out animations wouldn't play.
            if (gameObject.activeSelf && disableGameObjectOnClose)
            {
                // With disableGameObjectOnClose false, the object stays active and only the state
                // becomes Closed.
                gameObject.SetActive(false);
            }
            // Set last so the TransitioningOut check above still sees the old state.
            TransitionState = Transition.Closed;
        }

        /// <summary>
        /// Handles the transitioning of the menu.
        ///
        /// This means that on closing and opening, we can smoothly transition (if we really wanted)
        /// </summary>
        protected virtual void Update()
        {
            // We're in our full state, no transitions in, or out
            if (TransitionState == Transition.Open)
            {
                // handle the input
                HandleInput();
                // Open menus do not advance the timer, so it only counts during transitions.
                return;
            }

            // we are transitioning in
            if (TransitionState == Transition.TransitioningIn)
            {
                // handle input
                
                HandleInput();
                // keep track of our time
                timer += Time.deltaTime;

                // Input above ran before this check, so the frame that reaches Open already took
                // input in TransitioningIn.
                if (timer >= transitionInTime)
                {
                    // transition into being open
                    TransitionState = Transition.Open;
                }
            }
            else if(TransitionState == Transition.TransitioningOut) // we are transitioning out
            {
                timer += Time.deltaTime;

                // When the out time is met, the menu is disabled, which runs OnDisable, or
                // OnDisable is called directly.
                if (timer >= transitionOutTime) // close once transition complete
                {
                    if (disableGameObjectOnClose)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        // OnDisable sets the state to Closed, so this branch runs only once per
                        // close.
                        OnDisable(); // automatically calls OnDisable!
                    }
                }
            }
        }

        // I couldn't think of a better way to handle it, thus I made this boolean.
        // Since we constantly check A,B, and X on our menu's we need a way to know if they were pressed.
        /// <summary>
        /// Handles input of the menus.  This can be overriden for custom control implementations.
        /// </summary>
        protected virtual void HandleInput()
        {
            // While a prompt is showing, only the menu that owns it takes input.
            if (Prompt.State == Prompt.Prompting.Prompting && !Prompt.IsPrompt(this))
            {
                return;
            }
            
            if (!AllowInput)
            {
                // Once input is turned off, the first frame after it comes back is skipped, so a
                // press that closed one menu is not read by the next one.
                inputYield = true;
                return;
            }
            
            // Yield a frame after allowing input on our menu.
            // Otherwise if you hid a menu and opened another at the same time, you'd still have those inputs
            // Register in the new menu, which we do not want!
            if (inputYield)
            {
                inputYield = false;
                return;
            }
            
            // allows us to know who's pressing the A button if we want
            PartyMember presser;

            // Only one input is handled per frame, in this priority order; a bound button that is
            // inactive takes no presses.
            if (a_button && A_Pressed(out presser) && a_button.gameObject.activeSelf)
            {
                a_button.Pressed(presser);
                return;
            }
            
            if (b_button && B_Pressed(out presser) && b_button.gameObject.activeSelf)
            {
                b_button.Pressed(presser);
                return;
            }
            
            if (x_button && X_Pressed(out presser) && x_button.gameObject.activeSelf)
            {
                x_button.Pressed(presser);
                return;
            }
            
            if (y_button && Y_Pressed(out presser) && y_button.gameObject.activeSelf)
            {
                y_button.Pressed(presser);
                return;
            }

            if (start_button && Start_Pressed(out presser) && start_button.gameObject.activeSelf)
            {
                start_button.Pressed(presser);
                return;
            }
            
            if (view_button && View_Pressed(out presser) && view_button.gameObject.activeSelf)
            {
                view_button.Pressed(presser);
                return;
            }
            
            if (dpadUp_button && DPadUp_Pressed(out presser) && dpadUp_button.gameObject.activeSelf)
            {
                dpadUp_button.Pressed(presser);
                return;
            }

            if (dpadDown_button && DPadDown_Pressed(out presser) && dpadDown_button.gameObject.activeSelf)
            {
                dpadDown_button.Pressed(presser);
                return;
            }
            
            if (dpadRight_button && DPadRight_Pressed(out presser) && dpadRight_button.gameObject.activeSelf)
            {
                dpadRight_button.Pressed(presser);
                return;
            }
            
            if (dpadLeft_button && DPadLeft_Pressed(out presser) && dpadLeft_button.gameObject.activeSelf)
            {
                dpadLeft_button.Pressed(presser);
                return;
            }
            
            // Bumpers are checked last and never report who pressed them.
            if (RBPressed())
            {
                rbBumper?.Invoke();
                return;
            }
            
            if (LBPressed())
            {
                leftBumper?.Invoke();
                return;
            }
        }

        /// <summary>
        /// Was the A button pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool A_Pressed(out PartyMember presser)
        {
            // The first party member in list order who pressed wins; the others are ignored this
            // frame.
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            { 
                // When input is limited to one member, only that member's presses are read.
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                // A_down is read as a press this frame; holding the button is not meant to repeat
                // it.
                if (PartyManager.instance.PartyMembers[i].MenuControls.A_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            // Set on every path because it is an out parameter.
            presser = null;
            return false;
        }
        /// <summary>
        /// Was the B button pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool B_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.B_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        /// <summary>
        /// Was the X button pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool X_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.X_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        /// <summary>
        /// Was the Y button pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool Y_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.Y_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        
        /// <summary>
        /// Was the Start button pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool Start_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.Start_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        
        /// <summary>
        /// Was the View button pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool View_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.View_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        
        /// <summary>
        /// Was the DPad Up pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool DPadUp_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.DPadUp_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        
        /// <summary>
        /// Was the DPad Down pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool DPadDown_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.DPadDown_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        
        /// <summary>
        /// Was the DPad Right pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool DPadRight_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.DPadRight_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }
        
        /// <summary>
        /// Was the DPad Left pressed this frame by anyone?
        /// </summary>
        /// <returns></returns>
        private bool DPadLeft_Pressed(out PartyMember presser)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.DPadLeft_down)
                {
                    presser = PartyManager.instance.PartyMembers[i];
                    return true;
                }
            }

            presser = null;
            return false;
        }

        /// <summary>
        /// Has RB been pressed?
        /// </summary>
        /// <returns></returns>
        private bool RBPressed()
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.RB_down)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Has LB been pressed?
        /// </summary>
        /// <returns></returns>
        private bool LBPressed()
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                // If we are only allowing one player to set input, check here
                if (allowedToInput_partyMember != null && allowedToInput_partyMember != PartyManager.instance.PartyMembers[i])
                {
                    continue;
                }
                
                if (PartyManager.instance.PartyMembers[i].MenuControls.LB_down)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Sets whether or not we automatically close the gameobject.
        /// </summary>
        /// <param name="state"></param>
        public void SetDisableGameobjectOnClose(bool state)
        {
            // Changes what happens at the end of the next close: disable the GameObject, or only
            // set the state to Closed.
            disableGameObjectOnClose = state;
        }

        /// <summary>
        /// Logs when this menu opens
        /// </summary>
        [SerializeField, Foldout("Debug", false)] private bool DebugMenu;

        /// <summary>
        /// What timer tells us when to transition
        /// </summary>
        private float timer = 0;

        /// <summary>
        /// Set whenever AllowInput is false, and cleared on the first frame input is allowed again.
        /// </summary>
        private bool inputYield = false;

        /// <summary>
        /// Null lets every party member press; otherwise only this member is read.
        /// </summary>
        private PartyMember allowedToInput_partyMember = null;
        /// <summary>
        /// Expects one party member to set input for all the others
        /// </summary>
        /// <param name="inputter"></param>
        public virtual void OnlyAllowInputForPartyMember(PartyMember inputter)
        {
            // Pass null to let every party member give input again.
            allowedToInput_partyMember = inputter;
        }
    }
}
