/*
 * Per-profile save data: stat totals, achievement-stat counters, unlocked achievement names,
 * blocked gamertags and the last server message read. Stats and counters are lists searched
 * linearly by id. An entry is added the first time an id is written, and reading an id that is
 * absent returns 0. Writing Baby_Wins or Daddy_Wins also asks the achievement manager to unlock a
 * matching achievement. New counters, blocks and unblocks call SaveGame on the given PartyMember,
 * but stat writes don't save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELVEREN;

[Serializable]
public class ProfileSave {

    /// <summary>
    /// Achievement identifier that HandleAchievements requests whenever Baby_Wins is written.
    /// </summary>
    const string BabysFirstAchIden = "Baby's First...";
    
    /// <summary>
    /// Keys for the stats list; NONE is the enum's default value.
    /// </summary>
    public enum StatId {
		NONE,
        Baby_Wins,
        Daddy_Wins,
        Damage_Taken,
        Baby_Deaths,
        Heal_Given,
        Baby_Losses,
        Daddy_Losses,
		LOCKED_FOR_PLAYTEST,
		BLEACH_DRANK,
		DISCORD,
		TOILET_PLUNGED,
		MAYHEM_POINTS,
    }

    const string ImYourDaddyAchIden = "I'm Your Daddy";

	[Serializable]
	public class StatProgress {
        [SerializeField]
        private ProfileSave.StatId statId;
        [SerializeField]
        private int value;

        public int Value {
			get {
				return this.value;
			}
			set {
                this.value = value;
            }
		}

        public ProfileSave.StatId StatId {
            get {
                return this.statId;
            }
        }

        public StatProgress (ProfileSave.StatId StatId, int Value) {
			this.statId = StatId;
			this.value = Value;
		}

        /// <summary>
        /// Equal only when both id and value match, which lets ProfileSave.Equals spot changed
        /// totals.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is StatProgress) {
                StatProgress sp = (StatProgress)obj;
                return this.statId == sp.statId && value == sp.value;
			}
            return false;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }




    /// <summary>
    /// Keys for the achievement counters, stored apart from the StatId totals and updated through
    /// IncrementAchievementStat.
    /// </summary>
    public enum AchievementStatId {
        NA,
		Bleach_Drank,
		Times_Drowned,
		Pills_Fed,
		Stabbed_Daddies,
		Fruit_Fed,
		DaddyDrink_Drive,
    }

    [Serializable]
    public class AchievementStatProgress {
        [SerializeField]
        private AchievementStatId statId;
        [SerializeField]
        private int value;

        public int Value {
            get {
                return this.value;
            }
            set {
                this.value = value;
            }
        }

        public AchievementStatId Stat {
            get {
                return statId;
            }
        }

        public AchievementStatProgress(AchievementStatId StatId, int Value) {
            this.statId = StatId;
            this.value = Value;
        }

        public override bool Equals(object obj) {
            if(obj is AchievementStatProgress) {
                AchievementStatProgress asp = (AchievementStatProgress)obj;
                return this.statId == asp.Stat && this.value == asp.value;
            }
            return false;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Gamertags this profile has blocked; the block methods replace a null list with an empty one
    /// before using it.
    /// </summary>
    [SerializeField]
    private List<string> blockedPlayers = new List<string>();

	/// <summary>
	/// Holds the message that SetServerMessageRead last stored; empty until then.
	/// </summary>
	public string LastServerMessage = string.Empty;

    public void SetServerMessageRead(string message) {
        LastServerMessage = message;
    }

    [SerializeField]
    List<string> achievementsUnlocked = new List<string>();
    [SerializeField]
    List<StatProgress> stats = new List<StatProgress>();
    
    
    [SerializeField]
    List<AchievementStatProgress> achievementProgress = new List<AchievementStatProgress>();

    public void OnUpdated(PartyMember partyMember) {
        // Sends this profile's Baby_Wins and Daddy_Wins totals (0 if never recorded) to
        // NetworkPlayers under the member's LocalId.
        NetworkPlayers.SetPlayerWins(partyMember.LocalId, GetStatValue(ProfileSave.StatId.Baby_Wins), GetStatValue(ProfileSave.StatId.Daddy_Wins));
    }

    public override bool Equals(object obj) {
        // Compares only the stats lists, pair by pair in position order, so the same totals in a
        // different order count as unequal. Achievements, blocks and the server message are
        // ignored.
        if(obj == null || !this.GetType().Equals(obj.GetType())) {
            return false;
        } else {
            ProfileSave p = (ProfileSave)obj;
            if(p.stats.Count != stats.Count) {
                return false;
            }
            for(int i = 0; i < stats.Count; i++) {
                if(!stats[i].Equals(p.stats[i])) {
                    return false;
                }
            }
            return true;
		}
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    public void AddToStat(PartyMember p, ProfileSave.StatId StatId, int increment) {
        // Runs before the update, so any write to Baby_Wins or Daddy_Wins, even an increment of 0,
        // requests the unlock.
        HandleAchievements(p, StatId);

        for(int i = 0; i < stats.Count; i++) {
            if (StatId == stats[i].StatId) {
                stats[i].Value += increment;
                return;
            }
        }
        // The first write of an id starts it at the increment: AddToStat(p, Baby_Wins, 1) on an
        // empty list stores 1, and a second call makes it 2.
        stats.Add(new StatProgress(StatId, increment));
    }

	public void SetStat(PartyMember p, ProfileSave.StatId StatId, int Value) {
        HandleAchievements(p, StatId);

        for (int i = 0; i < stats.Count; i++) {
			if (StatId == stats[i].StatId) {
				stats[i].Value = Value;
				return;
			}
		}
        // An id that is absent is added with the given value rather than an increment.
        stats.Add(new StatProgress(StatId, Value));
	}

    /// <summary>
    /// Returns the counter's new total. SaveGame runs only when a new entry is created; increments
    /// to an existing entry aren't saved here.
    /// </summary>
    public int IncrementAchievementStat(PartyMember p, AchievementStatId toIncrement, int Value) {
        for(int i = 0; i < achievementProgress.Count; i++) {
            if(toIncrement == achievementProgress[i].Stat) {
                achievementProgress[i].Value += Value;
                return achievementProgress[i].Value;
            }
        }
        achievementProgress.Add(new AchievementStatProgress(toIncrement, Value));
        p.SaveGame();
        return Value;
    }
    
    void HandleAchievements(PartyMember p, StatId StatId) {
        // Stat ids other than these two unlock nothing.
        switch (StatId) {
            case StatId.Baby_Wins:
                WELVERENAchievementManager.UnlockAchievement(p, BabysFirstAchIden);
                break;
            case StatId.Daddy_Wins:
                WELVERENAchievementManager.UnlockAchievement(p, ImYourDaddyAchIden);
                break;
        }
    }

    public int GetStatValue(StatId StatId) {
        for(int i = 0; i < stats.Count; i++) {
            if (stats[i].StatId == StatId) {
                
                return stats[i].Value;
            }
        }
         
        // An id that was never written reads as 0.
        return 0;
    }





    public void BlockPlayer(PartyMember blocking, string Gamertag) {
        if (blockedPlayers == null) {
            blockedPlayers = new List<string>();
        }
        // A gamertag that is already blocked is ignored, so the list holds no duplicates and
        // SaveGame runs only on a real change.
        if (!blockedPlayers.Contains(Gamertag)) {
            blockedPlayers.Add(Gamertag);
            blocking.SaveGame();
            Debug.Log("You have blocked " + Gamertag);
        }
    }

    public void UnblockPlayer(PartyMember unblocking, string Gamertag) {
        if (blockedPlayers == null) {
            blockedPlayers = new List<string>();
        }
        // The Contains check skips the save and log when the tag isn't blocked.
        if (blockedPlayers.Contains(Gamertag)) {
            blockedPlayers.Remove(Gamertag);
            unblocking.SaveGame();
            Debug.Log("You have unblocked " + Gamertag);
        }
    }

    public bool IsBlocked(string Gamertag) {
        if (blockedPlayers == null) {
            blockedPlayers = new List<string>();
        }
        return blockedPlayers.Contains(Gamertag);
    }

}
