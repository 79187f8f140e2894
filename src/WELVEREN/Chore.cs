/*
 * Base chore: tracks which characters have started it, plus a three-step state (Inactive, Active,
 * Complete) that also decides whether the component is enabled. Subclasses hook item or device
 * events and call BeginChore when a character starts, then send the CompleteChore RPC to all
 * clients when it is done. Starting adds the chore to a daddy's watch monitor; completing scores
 * the completer and refreshes every participant's monitor.
 */
using Photon.Pun;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static UnityEngine.EventSystems.EventTrigger;

namespace WELVEREN
{
    public class Chore : MonoBehaviour
    {
        #region FIELDS
        #region INSPECTOR
        #region DEBUG
        /// <summary>
        /// Created on the first BeginChore; each character appears at most once.
        /// </summary>
        [SerializeField] [Homebrew.Foldout("Debug")] protected List<Character> choreParticipators = null;
        [SerializeField] [Homebrew.Foldout("Debug")] ChoreState choreState = ChoreState.Inactive;
        #endregion DEBUG
        #region SETTINGS
        [Homebrew.Foldout("Chore Settings")] public ChoreSettings settings = null;
        [Homebrew.Foldout("Chore Settings")] public string choreName = null;
        [Homebrew.Foldout("Chore Settings")][Multiline] public string choreDescription = null;
        [Homebrew.Foldout("Chore Settings")] public Sprite choreIcon;
        [Homebrew.Foldout("Chore Settings")] public Buff[] toReward;
        [Homebrew.Foldout("Chore Settings")] public float rewardTime = 0f;
        #endregion SETTINGS
        #endregion INSPECTOR
        /// <summary>
        /// Fetched in Awake; subclasses send CompleteChore through it.
        /// </summary>
        protected PhotonView phoView = null;

        [Serializable]
        public class ChoreSettings
        {
            /// <summary>
            /// Party points given to the completer by RewardPoints.
            /// </summary>
            public int scoreForChoreCompletion = 25;
        }
        #endregion FIELDS


        #region ENUMS
        public enum ChoreState
        {
            Inactive,
            Active,
            Complete
            
        }
        #endregion ENUMS

        #region METHODS
        /// <summary>
        /// Starts disabled; SetChoreState turns it on once the chore leaves Inactive.
        /// </summary>
        protected virtual void Awake()
        {
            phoView = GetComponent<PhotonView>();
            enabled = false;
        }
        /// <summary>
        /// Complete keeps the component enabled; only Inactive disables it.
        /// </summary>
        protected virtual void SetChoreState(ChoreState state)
        {
            choreState = state;
            if (state == ChoreState.Inactive)
            {
                enabled = false;
            } else
            {
                enabled = true;
            }
        }

        public ChoreState GetChoreState()
        {
            return choreState;
        }

        /// <summary>
        /// A character joins once; joining makes the chore Active and shows it on a daddy's watch.
        /// </summary>
        public virtual void BeginChore(Character beginner)
        {
            if (choreParticipators == null)
            {
                choreParticipators = new List<Character>();
            }
            if (!choreParticipators.Contains(beginner))
            {
                choreParticipators.Add(beginner);
                SetChoreState(ChoreState.Active);
                ChoreMonitor monitor = GetChoreMonitor(beginner);
                if (monitor)
                {
                    monitor.AddChore(this);
                }
            }
        }

        /// <summary>
        /// Called over the network with the completer's PhotonView id; the completer is rewarded and
        /// the participants' watches show the chore done.
        /// </summary>
        [PunRPC] protected virtual void CompleteChore(int completerId)
        {
            SetChoreState(ChoreState.Complete);
            // The completer is looked up by PhotonView id on each client, so the id must belong to
            // a view every client knows, on an object that carries a Character.
            RewardPoints(PhotonView.Find(completerId).GetComponent<Character>());
            for (int i = 0; choreParticipators != null && i < choreParticipators.Count; i++)
            {
                ChoreMonitor monitor = GetChoreMonitor(choreParticipators[i]);
                if (monitor)
                {
                    monitor.UpdateChore(this);
                }
            }
        }


        /// <summary>
        /// Party points for the completion, with the chore's name as the message.
        /// </summary>
        public void RewardPoints(Character character)
        {
            GameMode.ScorePointPartyPoints(character, settings.scoreForChoreCompletion, choreName);
        }

        /// <summary>
        /// The chore monitor on a daddy's watch; null for a baby.
        /// </summary>
        ChoreMonitor GetChoreMonitor(Character character)
        {
            Daddy daddy = character as Daddy;
            // Inactive children are searched too, so a monitor that is currently hidden still
            // receives chores.
            return daddy ? daddy.daddyWatch.GetComponentInChildren<ChoreMonitor>(true) : null;
        }


        #endregion
    }
}
