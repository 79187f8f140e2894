/*
 * Abstract base for game-mode rules, holding the owning game mode and an input field, with hooks
 * for change, game start and character spawn.
 */
using UnityEngine;
using TMPro;

namespace WELVEREN
{
    public abstract class Rule : MonoBehaviour
    {
        public GameMode myGameMode;
        public TMP_InputField ruleData;

        public abstract void OnChanged();

        public abstract void OnGameStart();

        public bool WinConditionSatisfied()
        {
            return true;
        }

        public abstract void OnCharacterSpawned(Character c);
    }
}
