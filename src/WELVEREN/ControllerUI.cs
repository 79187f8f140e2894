/*
 * Holds controller button art and a way to tell PlayStation pads apart by GUID, plus two small UI
 * components. MenuControlIcons_Data is a lazily loaded singleton asset: the Data getter loads it
 * from Resources on first use and parses its serialized GUID strings into Guid values, which
 * IsPlaystationController then searches. ButtonUI records which button type it shows, and
 * Controller_UI applies one sprite and one glow color to its images.
 */
using System.Collections.Generic;
using UnityEngine;
using Homebrew;
using System;
using UnityEngine.UI;

namespace WELVEREN
{
    [CreateAssetMenu(menuName = "Scriptables/MenuControl_Data")]
    public class MenuControlIcons_Data : ScriptableObject
    {
        /// <summary>
        /// One sprite per button, plus a glow color for the face, shoulder, trigger and Start
        /// buttons only; View and the D-pad have sprites but no glow.
        /// </summary>
        [System.Serializable]
        public class ControllerIcons
        {
            public Sprite A;
            public Sprite B;
            public Sprite X;
            public Sprite Y;
            public Sprite Start;
            public Sprite LB;
            public Sprite RB;
            public Sprite LT;
            public Sprite RT;
            public Sprite View;
            public Sprite DPadUp;
            public Sprite DPadRight;
            public Sprite DPadLeft;
            public Sprite DPadDown;

            public Color A_glow;
            public Color B_glow;
            public Color X_glow;
            public Color Y_glow;
            public Color Start_glow;
            public Color LB_glow;
            public Color RB_glow;
            public Color LT_glow;
            public Color RT_glow;
        }
        /// <summary>
        /// Kept as text for the inspector; InitializeGuis parses each entry, and a malformed string
        /// makes the Guid constructor throw a FormatException.
        /// </summary>
        [SerializeField] List<string> playstationGuidStrings = new List<string>();
        private static MenuControlIcons_Data p_data;

        public ControllerIcons Xbox_icons;
        public ControllerIcons Playstation_icons;


        /// <summary>
        /// Null until InitializeGuis runs; IsPlaystationController depends on the Data getter
        /// having built it.
        /// </summary>
        private List<Guid> playstationControllerGuis = null;

        /// <summary>
        /// The first access loads the asset from Resources at "Menu/MenuControl_Data" and builds
        /// the GUID list once; later accesses return the cached instance.
        /// </summary>
        public static MenuControlIcons_Data Data
        {
            get
            {
                if(p_data == null)
                {
                    p_data = Resources.Load<MenuControlIcons_Data>("Menu/MenuControl_Data");
                    p_data.InitializeGuis();
                }
                return p_data;
            }
        }

        /// <summary>
        /// Linear search over the parsed GUIDs.
        /// </summary>
        public bool IsPlaystationController(Guid guid)
        {
           return playstationControllerGuis.Contains(guid);
        }

        /// <summary>
        /// Starts from a new list, so calling it again replaces earlier entries instead of
        /// duplicating them.
        /// </summary>
        public void InitializeGuis()
        {
            playstationControllerGuis = new List<Guid>();
            for(int i = 0; i < playstationGuidStrings.Count; i++)
            {
                playstationControllerGuis.Add(new Guid(playstationGuidStrings[i]));
            }
        }
    }

    

    /// <summary>
    /// Base for button-glyph widgets; an override of Set calls the base to keep the recorded type.
    /// </summary>
    public abstract class ButtonUI : MonoBehaviour
    {
        DynamicButtonUI.ButtonType displaying;

        public virtual void Set(DynamicButtonUI.ButtonType buttonType)
        {
            displaying = buttonType;
        }
    }



    public class Controller_UI : MonoBehaviour
    {
        [SerializeField]
        Image icon;

        [SerializeField]
        Image background_glow;

        /// <summary>
        /// The sprite and the glow color are always replaced together.
        /// </summary>
        public void Set(Sprite icon, Color background_glow_color)
        {
            this.icon.sprite = icon;
            background_glow.color = background_glow_color;
        }
    }
}
