/*
 * Tracks one achievement's progress toward a target count for a single player. SetUp seeds
 * progress from a percentage. Add accumulates increments until the achievement is completed and
 * calls Save after each one. Completed pins progress to the target, and Check reports whether the
 * target has been reached. Save and Load route to their Steam variants, and the icons are loaded
 * from Resources paths on each request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    [Serializable]
    public class Achievement
	{
        public string myName;

        public string completedIconPath;
        public string uncompletedIconPath;

        public string description;
        public int needed;

        [HideInInspector] public int playerId;

        private int progress;
        private bool completed;

        private string cloudId;
        
		public Achievement(string newName, string newDescription, int newNeeded, string newCompletedIconPath, string newUncompletedIconPath, int newPlayerId, 
                           string GoogleId, string steamId, string xboxId, string iosId)
		{
        }

        public string GetTitle()
        {
            return myName;
        }

        public string GetCloudId()
        {
            return cloudId;
        }

        public void SetUp(double percentComplete, bool completed)
        {
            // Converts a percentage to a count. For example, 50 percent of needed 5 gives 2.5,
            // which the int cast truncates to 2.
            progress = (int)((percentComplete / 100.0) * needed);
            Debug.Log("Setting progress: " + progress.ToString());
            this.completed = completed;
        }

        public void Save()
        {
            SaveToSteam();
        }

        public void SaveToSteam()
        {
            // Returns early for player 0 when the platform handler reports that authentication was
            // skipped.
            if (playerId == 0)
            {
                if (PlatformHandler.instance.GetAuthenticationStatus() == PlatformHandler.AuthenticationStatus.SkippedAuthentication)
                    return;
            }
        }

        public void Load()
        {
            LoadFromSteam();
        }

        public void LoadFromSteam()
        {

        }

        System.Collections.IEnumerator WaitForSteamHandler()
        {
            yield break;
        }

        public void Add(int newProgress)
        {
            // Once completed is set, further progress is ignored and nothing is saved.
            if (!completed)
            {
                progress += newProgress;
                Debug.Log("Player " + playerId.ToString() + " Achievement Progress: " + myName + "\n" + progress.ToString() + "/" + needed.ToString());
                Save();
            }
        }

        public void Completed() 
        {
            // Unlike Add, this does not call Save.
            completed = true;
            progress = needed;
            Debug.Log("Player " + playerId.ToString() + " Achievement Earned: " + myName + "\n" + description);
        }

        public bool Check()
        {
            // Progress beyond needed still counts, so 7 of 5 returns true.
            if (progress >= needed)
            {
                return true;
            }
            return false;
        }

        public Sprite GetCompeletedIcon()
        {
            // Loads from Resources on every call with no caching. The cast requires the asset at
            // that path to be a Sprite.
            return (Sprite)Resources.Load(completedIconPath);
        }

        public Sprite GetUncompletedIcon()
        {
            return (Sprite)Resources.Load(uncompletedIconPath);
        }  
	}  
}
