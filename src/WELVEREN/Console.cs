/*
 * Reads a typed console line, acts on its first space-separated word, and records the input in a
 * short on-screen history.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class Console : MonoBehaviour
    {
        List<string> commandHistory = new List<string>();
        
        public Character myPlayer;

        public InputField consoleField;
        public Text previousCommandsText;

        public void Command(string input)
        {
            // Splitting on single spaces means empty input gives one empty word that matches no
            // case.
            string[] words = input.Split(' ');
            string command = words[0];

            switch (command)
            {
                case "spawn":
                    // "spawn" reads words[1], so it needs at least two words.
                    string item = words[1];
                    break;
                case "create":
                    // History shows "created " plus the CreateDevRoom result instead of the typed
                    // text.
                    input = "created " + NetworkManager.instance.CreateDevRoom();
                    break;
                case "join":
                    break;
                case "leave":
                    break;
                case "o":
                    myPlayer.Death();
                    break;
                case "p":
                    break;
            }

            // Every command is recorded, including unknown ones.
            AddHistory(input);
        }

        public void AddHistory(string input)
        {
            consoleField.text = "";
            previousCommandsText.text = "";

            commandHistory.Add(input);

            // Keeps the five newest entries; a sixth add drops the oldest.
            if (commandHistory.Count > 5)
                commandHistory.RemoveAt(0);

            for (int i = 0; i < commandHistory.Count; i++)
            {
                // Puts a newline between entries, with none after the last.
                if (i > 0)
                    previousCommandsText.text += "\n";

                previousCommandsText.text += commandHistory[i];
            }
        }
    }
}
