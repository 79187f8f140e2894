/*
 * Keeps a list of menu panels and shows at most one at a time, opening, closing, paging and
 * wrapping around by index. currentPanelIndex is -1 when no panel is open. Panels can be replaced
 * by calling SetSwapIndex and then SwapOutPanel. Awake copies the list, and OnDisable restores
 * that copy, so replacements last only while this manager stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;

namespace Michsky.UI.Zone
{
    public class MainPanelManager : WELVERENMenu
    {
        [Header("PANEL LIST")]
        public List<WELVERENMenu> panels = new List<WELVERENMenu>();
        WELVERENMenu currentPanel;
        WELVERENMenu nextPanel;

        [Header("BUTTON LIST")]
        public List<GameObject> panel_buttons = new List<GameObject>();
        GameObject currentButton;
        GameObject nextButton;
        
        [Header("SETTINGS")]
        public int currentPanelIndex = -1;
        [SerializeField] public int openOnEnable = 0;

        private int currentButtonlIndex;
        private string panelFadeIn = "Panel In";
        private string panelFadeOut = "Panel Out";
        private string buttonFadeIn = "Hover to Pressed";
        private string buttonFadeOut = "Pressed to Normal";
        Animator currentPanelAnimator;
        Animator nextPanelAnimator;
        Animator currentButtonAnimator;
        Animator nextButtonAnimator;

        int pendingSwap;
        List<WELVERENMenu> originalPanels = new List<WELVERENMenu>();
        public WELVERENMenu CurrentPanel
        {
            get
            {
                return currentPanel;
            }
        }

        private void Awake()
        {
            currentPanelIndex = -1;
            // The copy is taken before any swap can happen, so it holds the list as set in the
            // inspector.
            originalPanels = new List<WELVERENMenu>(panels);
        }

        public override void CloseMenu()
        {
            base.CloseMenu();
            CloseCurrentPanel();
        }

        public override void OpenMenu()
        {
            base.OpenMenu();
            OpenPanel(openOnEnable);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Undoes every SwapOutPanel replacement made since Awake.
            panels = new List<WELVERENMenu>(originalPanels);
        }

        void CloseCurrentPanel()
        {
            if(currentPanel == null)
            {
                return;
            }
            currentPanel.CloseMenu();
            currentPanelIndex = -1;
        }

        /// <summary>
        /// Calling with the open index does nothing. The open panel is closed first, and the new
        /// one opens only if the index lies in 0..Count-1, so an out-of-range index just closes the
        /// current panel.
        /// </summary>
        public void OpenPanel(int newPanel)
        {
            if (newPanel != currentPanelIndex)
            {
                if (currentPanelIndex != -1)
                {
                    currentPanel = panels[currentPanelIndex];
                    currentPanel.CloseMenu();
                }

                if(newPanel < panels.Count && newPanel >= 0)
                {
                    currentPanelIndex = newPanel;
                    currentPanel = panels[currentPanelIndex];
                    currentPanel.OpenMenu();
                }
            }
        }

        public void NextPage()
        {
            // NextPage passes itself to the current panel's CanClose and stops if that returns
            // false.
            if(currentPanel && !currentPanel.CanClose(NextPage))
            {
                return;
            }

            // True while a later panel exists. With 4 panels, index 2 moves to 3, and index 3
            // takes the else branch and wraps to 0.
            if (currentPanelIndex <= panels.Count - 2)
            {
                currentPanel.CloseMenu();
                currentPanelIndex++;
                currentPanel = panels[currentPanelIndex];
                currentPanel.OpenMenu(); 
            }
            else
            {
                currentPanel.CloseMenu();
                currentPanelIndex = 0;
                currentPanel = panels[currentPanelIndex];
                currentPanel.OpenMenu();   
            }
        }

        public void PrevPage()
        {
            if (currentPanel != null) Debug.Log("going to previous page" + currentPanel.CanClose());
            if (currentPanel != null && !currentPanel.CanClose(PrevPage))
            {
                return;
            }


            // With index 0, it wraps to the last panel whose GameObject is active itself. With 4
            // panels where panel 3 is inactive, the scan picks index 2.
            if (currentPanelIndex >= 1)
            {
                currentPanel.CloseMenu();
                currentPanelIndex--;
                currentPanel = panels[currentPanelIndex];
                currentPanel.OpenMenu();
            }
            else
            {
                if (currentPanel != null) currentPanel.CloseMenu();
                for (int i=panels.Count-1; i >= 0; i--)
                {
                    if (panels[i].gameObject.activeSelf)
                    {
                        currentPanelIndex = i;
                        break;
                    }
                }
                currentPanel = panels[currentPanelIndex];
                currentPanel.OpenMenu();
            }
        }

        /// <summary>
        /// Unlike CloseCurrentPanel, this has no null check on currentPanel.
        /// </summary>
        public void CloseCurrentPage()
        {
            currentPanel.CloseMenu();
            currentPanelIndex = -1;
        }

        /// <summary>
        /// Sets the slot that the next SwapOutPanel call replaces, so it must be called first.
        /// </summary>
        public void SetSwapIndex(int index)
        {
            pendingSwap = index;
        }

        /// <summary>
        /// While this menu is open, the swap runs as a coroutine so a shown panel can be closed and
        /// reopened around it. While it is closed, the slot is replaced at once.
        /// </summary>
        public void SwapOutPanel(WELVERENMenu menu)
        {
            if (IsOpen)
            {
                StartCoroutine(Swap(menu, pendingSwap));
            }
            else
            {
                panels[pendingSwap] = menu;
            }
        }

        IEnumerator Swap(WELVERENMenu menu, int id)
        {
            // This local copy shadows the field, so SetSwapIndex calls made during the one-frame
            // wait don't change which slot this swap reopens.
            int pendingSwap = id;
            if (currentPanelIndex == pendingSwap)
            {
                panels[currentPanelIndex].CloseMenu();
            }
            panels[pendingSwap] = menu;
            yield return null; // wait for all .OnEnables to get called (particularly stuff like the LocalOrientationHUD)
            if (currentPanelIndex == pendingSwap)
            {
                panels[currentPanelIndex].OpenMenu();
                currentPanel = panels[pendingSwap];
            }
        }

    }
}
