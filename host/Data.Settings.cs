// The customization, perk and achievement assets the inspector hands to the menus, in their plainest form (no art).
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;
using StatId = ProfileSave.StatId;

namespace Host
{
    public static partial class Data
    {
        /// <summary>A skin list; each entry: display name, and the stat and value that unlock it (free ones need 0).</summary>
        public static Skin_List Skins(params (string name, StatId stat, int need)[] entries)
        {
            var list = ScriptableObject.CreateInstance<Skin_List>();
            list.skins = System.Array.ConvertAll(entries, e =>
            {
                var skin = ScriptableObject.CreateInstance<Skin_Data>();
                skin.name = skin.skinDisplayName = e.name;
                skin.skinDescription = e.name;
                skin.StatId = e.stat;
                skin.StatValueRequirement = e.need;
                skin.UnlockDescription = e.need > 0 ? e.stat + " " + e.need : "";
                return skin;
            });
            return list;
        }

        /// <summary>A perk list, entries as for skins.</summary>
        public static Perk_List Perks(params (string name, StatId stat, int need)[] entries)
        {
            var list = ScriptableObject.CreateInstance<Perk_List>();
            list.perks = System.Array.ConvertAll(entries, e =>
            {
                var perk = ScriptableObject.CreateInstance<Perk_Data>();
                perk.name = perk.PerkName = e.name;
                perk.StatId = e.stat;
                perk.StatValueRequirement = e.need;
                perk.UnlockDescription = e.need > 0 ? e.stat + " " + e.need : "";
                return perk;
            });
            return list;
        }

        /// <summary>Body skins carry a model: a blank placeholder with the parts the swapper drives.</summary>
        static Skin_List WithModels(Skin_List list)
        {
            foreach (var skin in list.skins)
            {
                skin.SkinPrefab = EngineLoop.Asset(Prefabs.Skin);
                skin.SkinPrefab.name = skin.name;
            }
            return list;
        }

        /// <summary>The body skins the menus offer and the characters wear (Play adds each one's script): the original and the tree skin.</summary>
        public static Skin_List DaddySkins() => WithModels(Skins(("OG Daddy", StatId.NONE, 0), ("Tree Daddy", StatId.Daddy_Wins, 5)));
        public static Skin_List BabySkins() => WithModels(Skins(("OG Baby", StatId.NONE, 0), ("Tree Baby", StatId.NONE, 0)));
        public static Skin_List Hats() => Skins(("No Hat", StatId.NONE, 0), ("Cone Hat", StatId.NONE, 0), ("Crown", StatId.Baby_Wins, 10));
        public static Skin_List Glasses() => Skins(("No Glasses", StatId.NONE, 0), ("8-Bit Glasses", StatId.NONE, 0), ("Discord Glasses", StatId.DISCORD, 1));
        /// <summary>The perks in the order of the ids DaddyPerk.CreatePerk and BabyPerk.CreatePerk map.</summary>
        public static Perk_List DaddyPerks() => Perks(("Daddy Long Arms", StatId.NONE, 0), ("Deft Daddy", StatId.NONE, 0), ("Daddy Senses", StatId.NONE, 0), ("Trashy Daddy", StatId.TOILET_PLUNGED, 3));
        public static Perk_List BabyPerks() => Perks(("Early Walker", StatId.NONE, 0), ("Secret Stash", StatId.BLEACH_DRANK, 1), ("Unvaccinated", StatId.LOCKED_FOR_PLAYTEST, 1), ("Baby Ruth", StatId.Baby_Wins, 10));

        /// <summary>The achievements the code names, with the stat counter each counts on; the Steam id is the identifier.</summary>
        public static List<Achievement_SO> Achievements()
        {
            var list = new List<Achievement_SO>();
            void Add(string id, ProfileSave.AchievementStatId stat = ProfileSave.AchievementStatId.NA, int required = 5)
            {
                var a = ScriptableObject.CreateInstance<Achievement_SO>();
                a.name = a.WELVERENIdentifier = a.steam_id = id;
                a.achievementStatId = stat;
                a.RequiredStat = required;
                list.Add(a);
            }
            Add("Baby's First...");
            Add("I'm Your Daddy");
            Add("Life's A Bleach", ProfileSave.AchievementStatId.Bleach_Drank);
            Add("Daddy Let Me Drown", ProfileSave.AchievementStatId.Times_Drowned);
            Add("Iced Iced Baby");
            Add("Daddy That Kills People", ProfileSave.AchievementStatId.Stabbed_Daddies);
            Add("Baby's On Fire");
            Add("Doctor Daddy", ProfileSave.AchievementStatId.Pills_Fed);
            Add("Fruit Based", ProfileSave.AchievementStatId.Fruit_Fed);
            Add("Attemped Vehicular Infantcide");
            Add("What's Cooking?");
            Add("Riding Dirty");
            Add("Turn a Rat into a Snack");
            Add("Deez Buffs Make Me Go Nuts");
            Add("Plumber's Apprentice");
            return list;
        }
    }
}
