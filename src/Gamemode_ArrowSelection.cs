/*
 * Arrow selector over game-mode data assets, labelling each by its settings' game-mode name.
 */
using UnityEngine;

public class Gamemode_ArrowSelection : ArrowSelection<GamemodeSettings_Data>
{
    protected override string GetDisplayString(GamemodeSettings_Data selection)
    {
        return selection.gamemodeSettings.GamemodeName;
    }
}
