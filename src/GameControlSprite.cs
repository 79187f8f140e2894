/*
 * Shows the button icon for one game action on an Image, looked up from the controller currently
 * bound to a character or a spectator. The Control value indexes ControlStrings to get the action
 * name. The controls object turns that name into a button name, and KeyToSpriteMap maps it to a
 * sprite for that controller.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class GameControlSprite : MonoBehaviour
{

    /// <summary>
    /// Must stay in the same order as the Control enum, because the enum's integer value is used as
    /// the index into this array.
    /// </summary>
    public static string[] ControlStrings = new string[]
    {
        "Interact",
        "CameraToggle",
        "ObjectAction",
        "Run",
        "Jump",
        "Crouch",
        "Throw",
        "Drop",
        "DpadUP",
        "DpadRIGHT",
        "DpadDOWN",
        "DpadLEFT",
    };
    public enum Control
    {
        Interact,
        CameraToggle,
        ObjectAction,
        Run,
        Jump,
        Crouch,
        Throw,
        Drop,
        DpadUP,
        DpadRIGHT,
        DpadDOWN,
        DpadLEFT
    }

    public Control control;

    public Image image;
    public Sprite mySprite;
    private Sprite cachedSprite;
    private Control cachedControl;
    private ControllerType cachedControllerType;

    public WELVEREN.Character c { get; private set; }

    public void SetCharacter(WELVEREN.Character c)
    {
        this.c = c;
        // Only the locally owned character updates the icon; the character is still stored for
        // characters that are not owned locally.
        if (!c.phoView.IsMine)
            return;

        // Visibility follows the tool-tip setting saved for the first party member.
        image.enabled = WELVEREN.PartyManager.instance.PartyMembers[0].GameSaveData.GameplaySave.showToolTips;

        Controller controller = c.controls.controller;

        if (cachedSprite != null &&
            cachedControl == control &&
            cachedControllerType == controller.type)
            return;

        mySprite = KeyToSpriteMap.GetSprite(c.controls.GetControlButtonName(ControlStrings[(int)control]),controller);
        image.sprite = mySprite;
    }

    public void SetSpectator(WELVEREN.Spectator spectator)
    {
        Controller controller = spectator.Controls.controller;

        if (cachedSprite != null &&
            cachedControl == control &&
            cachedControllerType == controller.type)
            return;

        mySprite = KeyToSpriteMap.GetSprite(spectator.Controls.GetControlButtonName(ControlStrings[(int)control]), controller);
        image.sprite = mySprite;
    }
}
