/*
 * Holds one player's gameplay and interface preferences: cross-play, HUD scale, tips, chat, ping
 * threshold, stat numbers, first-person mode and an OG mode flag. Setters only store values.
 * OnUpdatedOrLoaded sends the member's name to NetworkPlayers and then raises the static
 * OnLocalGamePlaySaveUpdatedOrLoaded delegate with the member's GameId.
 */
using UnityEngine;
using WELVEREN;

[System.Serializable]
public class GameplaySave : SaveFile
{
    public delegate void OnGamePlaySaveUpdated(int localId);

    /// <summary>
    /// Static, so every GameplaySave instance shares one set of listeners.
    /// </summary>
    public static OnGamePlaySaveUpdated OnLocalGamePlaySaveUpdatedOrLoaded;
    public bool ShowedCrossPlayPromptOnce = false;
    public bool crossPlayEnabled = true;
    public float HUDScale = 50;
    public bool showToolTips = false;
    public bool showChat = false;
    public bool showBlueTextTips = true;
    [SerializeField]
    bool OG_MODE = false;
    public float showPingMin = 350;

    public bool ShowStatNumbers = true;
    public bool firstPersonMode = true;

    [SerializeField]
    float UIScaling = 50;

    public GameplaySave() {
        // RestoreDefaults overrides several field initialisers: a new save has showToolTips and
        // showChat set to true, although their initialisers say false.
        RestoreDefaults();
    }

    /// <summary>
    /// Copy constructor. UIScaling is not copied and keeps its field initialiser value (50).
    /// </summary>
    public GameplaySave(GameplaySave save) {
        ShowedCrossPlayPromptOnce = save.ShowedCrossPlayPromptOnce;
        crossPlayEnabled = save.crossPlayEnabled;
        HUDScale = save.HUDScale;
        showToolTips = save.showToolTips;
        showChat = save.showChat;
        OG_MODE = save.OG_MODE;
        showPingMin = save.showPingMin;
        showBlueTextTips = save.showBlueTextTips;
        ShowStatNumbers = save.ShowStatNumbers;
        firstPersonMode = save.firstPersonMode;
    }
    public void SetOGMode(bool ogMode) {
        this.OG_MODE = ogMode;
    }
    public void SetFirstPersonMode(bool fpsMode) {
        this.firstPersonMode = fpsMode;
    }
    public void SetHUDScale(float scale) {
        this.HUDScale = scale;
    }
    public void SetCrossPlayEnabled(bool state) {
        crossPlayEnabled = state;
    }

    public void SetShowChat(bool state) {
        showChat = state;
    }

    /// <summary>
    /// Stored unchecked; RestoreDefaults puts it back to 350.
    /// </summary>
    public void SetPingDisplayMin(float min) {
        showPingMin = min;
    }

    public void ShowToolTips(bool state) {
        showToolTips = state;
    }

    public void ShowBlueTextTips(bool state) {
        showBlueTextTips = state;
    }

    public void SetShowStatNumbers(bool state) {
        ShowStatNumbers = state;
    }
    
    public void OnUpdatedOrLoaded(PartyMember partyMember)
    {
        // Skip when we don't have the party manager (Cutscenes).
        if (PartyManager.instance == null)
            return;

        // Set the networked name values
        NetworkPlayers.SetPartyMemberName(partyMember.WELVEREN_Name, partyMember.GameId);

        if (OG_MODE)
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
            }
        }

        // Raised only after the PartyManager check above passes, so listeners hear nothing in
        // scenes without a PartyManager.
        OnLocalGamePlaySaveUpdatedOrLoaded?.Invoke(partyMember.GameId);
    }

    /// <summary>
    /// ShowedCrossPlayPromptOnce and UIScaling are not touched, so restoring defaults keeps their
    /// current values.
    /// </summary>
    public override void RestoreDefaults()
    {
        crossPlayEnabled = true;
        HUDScale = 50;
        showToolTips = true;
        showBlueTextTips = true;
        showChat = true;
        OG_MODE = false;
        showPingMin = 350;
        firstPersonMode = true;
        ShowStatNumbers = true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null || GetType().Equals(obj.GetType()) == false)
        {
            return false;
        }
        else
        {
            GameplaySave save = (GameplaySave)obj;
            // Compares eight settings; firstPersonMode, ShowedCrossPlayPromptOnce and UIScaling
            // are left out, so saves that differ only in those count as equal.
            return ((save.crossPlayEnabled == this.crossPlayEnabled) && (save.HUDScale == this.HUDScale) && (save.showToolTips == showToolTips) && (save.showChat == showChat) && (save.OG_MODE == OG_MODE) && (save.showPingMin == showPingMin) 
                && (save.showBlueTextTips == showBlueTextTips) && save.ShowStatNumbers == ShowStatNumbers);
        }
    }
    public override int GetHashCode() {
        return base.GetHashCode();
    }
}
