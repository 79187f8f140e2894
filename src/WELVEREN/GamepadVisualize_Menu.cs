/*
 * Labels a gamepad diagram from a joystick map. For each configured element it finds the first
 * element map with the same element identifier name and writes that binding's action name into the
 * element's text, translated through rewiredActionToReadableName when a readable name exists.
 * Elements with no binding get empty text, and a null party member leaves all labels as they were.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using TMPro;
using Rewired.Controllers;
using UnityEngine.UI;

namespace WELVEREN
{
    public class GamepadVisualize_Menu : MonoBehaviour
    {
        private PartyMember current_viewer;

        [SerializeField]
        public SerializeableDictionary<string, string> rewiredActionToReadableName = new SerializeableDictionary<string, string>();

        [Header("NOTE: elementIdentifierNames can be found on our KeySpriteMapper")]
        [SerializeField]
        List<Element> elements = new List<Element>();

        /// <summary>
        /// One labelled spot on the diagram: the Rewired element identifier name to look up and the
        /// text that shows its action.
        /// </summary>
        [System.Serializable]
        public struct Element
        {
            public string elementIdentifierName;
            public TextMeshProUGUI actionDescriptiveName_text;
        }

        public void OpenForPartyMember(PartyMember p, JoystickMap map)
        {
            if (p == null) { return; }
            current_viewer = p;

            Controller lastActiveController = p.RewiredPlayer.controllers.GetLastActiveController(ControllerType.Joystick);

            ActionElementMap[] m = map.GetElementMaps();
            for (int i = 0; i < elements.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < m.Length; j++)
                {
                    if (m[j].elementIdentifierName == elements[i].elementIdentifierName)
                    {
                        found = true;
                        string actionName = m[j].actionDescriptiveName;
                        // Actions absent from the dictionary show their raw action descriptive
                        // name.
                        if (rewiredActionToReadableName.ContainsKey(actionName))
                        {
                            actionName = rewiredActionToReadableName[actionName];
                        }
                        elements[i].actionDescriptiveName_text.text = actionName;
                        break;
                    }
                }
                if (!found)
                {
                    elements[i].actionDescriptiveName_text.text = string.Empty;
                }
            }
        }
    }
}
