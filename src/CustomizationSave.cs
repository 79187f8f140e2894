/*
 * Holds one player's look and loadout for two characters, a baby and a daddy. Each has skin, hat
 * and glasses names, two perk ids, a spec id and a skin colour, and the save also records which of
 * the two menus was shown last. The setters only store values. OnUpdated repairs empty names with
 * defaults, raises the member's onCustomizationUpdated callback, then pushes every value to
 * NetworkPlayers under the member's GameId. Equals tells whether two saves hold the same choices.
 */
using System;
using UnityEngine;
using WELVEREN;

[Serializable]
public class CustomizationSave
{
    public enum MenuViewedLast { Baby, Daddy };
    public MenuViewedLast menuViewedLast;

    public string babySkinName;
    public string babyGlassesName;
    public string babyHatName;
    /// <summary>
    /// Perk and spec ids start at -1 both here and in the constructor, so a fresh save carries -1
    /// until a setter writes an id.
    /// </summary>
    public int babyPerkOne = -1;
    public int babyPerkTwo = -1;
    public int babySpec = -1;

    public string dadSkinName;
    public string dadGlassesName;
    public string dadHatName;
    public int daddyPerkOne = -1;
    public int daddyPerkTwo = -1;
    public int daddySpec = -1;

    /// <summary>
    /// The setters keep skin colours in the 0 to 1 range, and the constructor starts both at 0.25.
    /// </summary>
    public float babySkinColor;
    public float daddySkinColor;

    public CustomizationSave()
    {
        babyPerkOne = babyPerkTwo = -1;
        babySpec = -1;

        daddyPerkOne = daddyPerkTwo = -1;
        daddySpec = -1;
        babySkinColor = (0.25f);
        daddySkinColor = (0.25f);

        // Runs after the numeric defaults so that a new save never has a null or empty skin, hat
        // or glasses name.
        VerifySkinsValid();
    }
    /// <summary>
    /// Replaces only null or empty names; any other string is kept as is, even one that matches no
    /// item.
    /// </summary>
    void VerifySkinsValid()
    {
        //if baby skin name empty set to default
        if (string.IsNullOrEmpty(babySkinName))
            babySkinName = "OG Baby";

        //if daddy skin name is empty set to default
        if (string.IsNullOrEmpty(dadSkinName))
            dadSkinName = "OG Daddy";

        //check that hat + glasses are empty before giving value.
        if (string.IsNullOrEmpty(babyHatName))
            babyHatName = "No Hat";

        if (string.IsNullOrEmpty(babyGlassesName))
            babyGlassesName = "No Glasses";

        if (string.IsNullOrEmpty(dadHatName))
            dadHatName = "No Hat";

        if (string.IsNullOrEmpty(dadGlassesName))
            dadGlassesName = "No Glasses";
    }
    public void SetBabyPerkOne(int perkOne)
    {
        babyPerkOne = perkOne;
    }
    public void SetDaddyPerkOne(int perkOne)
    {
        daddyPerkOne = perkOne;
    }
    /// <summary>
    /// Like the other name setters, this stores the value unchecked; a null or empty name stays
    /// until the next VerifySkinsValid call in OnUpdated.
    /// </summary>
    public void SetBabySkin(string skinPath)
    {
        this.babySkinName = skinPath;
    }
    public void SetBabyGlasses(string glassesId)
    {
        this.babyGlassesName = glassesId;
    }
    public void SetBabyHat(string hatId)
    {
        this.babyHatName = hatId;
    }
    public void SetBabySpec(int babySpec)
    {
        this.babySpec = babySpec;
    }
    public void SetDaddySpec(int daddySpec)
    {
        this.daddySpec = daddySpec;
    }
    public void SetDadSkin(string skinId)
    {
        this.dadSkinName = skinId;
    }
    public void SetDadGlasses(string glassesId)
    {
        this.dadGlassesName = glassesId;
    }
    public void SetDadHat(string hatId)
    {
        this.dadHatName = hatId;
    }
    public void SetMenuViewedLast(MenuViewedLast type)
    {
        menuViewedLast = type;
    }
    public void OnUpdated(PartyMember partyMember)
    {
        // Validation runs first so the callback and the network calls below never see an empty
        // name.
        VerifySkinsValid(); //normal validation check.       
        // Listeners run before the NetworkPlayers calls below, so at that moment the network
        // values for this GameId still hold the previous state.
        partyMember.onCustomizationUpdated?.Invoke(partyMember);
        //setting local players values to save values.
        NetworkPlayers.SetLocalPlayerSkins(partyMember.GameId, babySkinName, babyHatName, babyGlassesName, dadSkinName, dadHatName, dadGlassesName);
        NetworkPlayers.SetPlayerPerkIds(partyMember.GameId, babyPerkOne, babyPerkTwo, daddyPerkOne, daddyPerkTwo);
        NetworkPlayers.SetPlayerSpecs(partyMember.GameId, babySpec, daddySpec);
        NetworkPlayers.SetPlayerSkins(partyMember.GameId, babySkinName, babyHatName, babyGlassesName, dadSkinName, dadHatName, dadGlassesName);
        NetworkPlayers.SetSkinColors(partyMember.GameId, babySkinColor, daddySkinColor);
    }

    public void SetBabySkinColor(float f)
    {
        // Example: 1.4 becomes 1 and -0.2 becomes 0.
        f = Mathf.Clamp(f, 0f, 1f); //setup to be saved between sessions.
        babySkinColor = f;
    }

    public void SetDaddySkinColor(float f) {
        f = Mathf.Clamp(f, 0f, 1f); //setup to be saved between sessions.
        daddySkinColor = f;
    }

    public override bool Equals(object obj)
    {
        if (obj == null || GetType().Equals(obj.GetType()) == false)
        {
            return false;
        }
        else
        {
            CustomizationSave save = (CustomizationSave)obj;
            // Compares names, specs and skin colours; perk ids and menuViewedLast take no part, so
            // two saves that differ only there count as equal. Colours are compared as exact
            // floats.
            return ((babySkinName == save.babySkinName) && (babyHatName == save.babyHatName) && (babyGlassesName == save.babyGlassesName) && 
                (babySpec == save.babySpec) && (dadGlassesName == save.dadGlassesName) && (dadHatName == save.dadHatName) && 
                (dadSkinName == save.dadSkinName) && (daddySpec == save.daddySpec) && (babySkinColor == save.babySkinColor) && (daddySkinColor == save.daddySkinColor));
        }
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
