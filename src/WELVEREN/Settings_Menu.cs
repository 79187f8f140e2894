using Homebrew;
using TMPro;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Settings_Menu is a generic class for handling settings that need to save.
    /// The idea is this, allow the player to make changes in the form of input during the lifespan of the menu
    /// but do not update the save file until Save() is called.
    /// At this time, Restore is called on the current CachedSave. CachedSave is then updated externally where it will
    /// read from the views to update the save file.
    /// 
    /// If RevertChanges is called, RestoreCachedSave is called to restore the view to however the views were before
    /// any input was sent.
    /// 
    /// This way the user has full freedom to make and set multiple settings at once without
    /// copy and pasting types or functions to accomidate everything.
    /// </summary>
    /// <typeparam name="T">Any type that extends SaveFile</typeparam>
    public abstract class Settings_Menu<T> : WELVERENMenu where T : SaveFile
    {
        /// <summary>
        /// CachedSave is not intended to be updated outside the class
        /// even though it is not read only. (To facilitate saving)
        /// </summary>
        [SerializeField, Foldout("Debug", false)]
        protected T cached_save;
        protected abstract void CacheSave();
        protected abstract void RestoreCachedSave();
        protected abstract void SetupControls();
        protected abstract T GetPlayerSave();

        [Foldout("Debug", false)]
        [SerializeField] private T player_save;
        [SerializeField, Foldout("Debug", false)] private PartyMember p_currentEditor;
        protected PartyMember CurrentEditor
        {
            get { return p_currentEditor; }
        }
        public PartyMember Editor
        {
            get { return p_currentEditor; }
        }


        [Foldout("Party Member", false)]
        [Header("If not party member specific, we assume to use player 0's save file.")]
        [SerializeField] private bool isPartyMemberSpecific;

        [SerializeField] private GameObject save_changes;
        [SerializeField] WELVERENPromptMenu prompt;
        [SerializeField]
        [Foldout("Optional", false)]
        TextMeshProUGUI editor_name_text;

        /// <summary>
        /// Unsaved changes exist when the cached snapshot differs from the live save, which Update
        /// refreshes every frame.
        /// </summary>
        protected virtual bool CanSave()
        {
            return !cached_save.Equals(player_save);
        }

        private bool forceCloseNextTime;
        /// <summary>
        /// Returns false and shows a prompt while there are unsaved changes. Declining sets
        /// forceCloseNextTime so the next attempt closes without prompting.
        /// </summary>
        public override bool CanClose(ExpectedCloseFunction callOnClose)
        {
            if (CanSave() && !forceCloseNextTime)
            {
                if (prompt)
                {
                    prompt.DisplayPrompt("You have unsaved changes, do you wish to save?", "Yes Daddy", "No Daddy", () =>
                    {
                        Save();
                        callOnClose?.Invoke();
                    }, () =>
                    {
                        // Restores the views from the cache so the unsaved edits are discarded
                        // before the close that follows.
                        RevertChanges();
                        forceCloseNextTime = true;
                        callOnClose?.Invoke();
                    });
                }
                else
                {
                    Prompt.DisplayPrompt("Save Changes?", "You have unsaved changes, do you wish to save?", "Yes Daddy", "No Daddy", () =>
                    {
                        Save();
                        callOnClose?.Invoke();
                    }, () =>
                    {
                        RevertChanges();
                        forceCloseNextTime = true;
                        callOnClose?.Invoke();
                    });
                }
                return false;
            }
            return base.CanClose(callOnClose);
        }

        public override void OnEnable()
        {
            forceCloseNextTime = false;
            // Menus that are not specific to one party member always edit the first party member's
            // save.
            if (!isPartyMemberSpecific || p_currentEditor == null)
            {
                OpenForPartyMember(PartyManager.instance.PartyMembers[0]);
            }
        }
        public override void CloseMenu()
        {
            // Restores the views from the cache on every close, so anything unsaved is dropped.
            base.CloseMenu();
            RevertChanges();
            p_currentEditor = null;
        }

        protected override void Update()
        {
            base.Update();
            if (!IsOpen) { return; }
            player_save = GetPlayerSave();
            save_changes.gameObject.SetActive(CanSave());
        }

        [SerializeField]
        [Foldout("Party Member", false)]
        private WELVERENCursor cursor;
        public virtual void OpenForPartyMember(PartyMember partyMember)
        {
            SetupColors(partyMember);
            p_currentEditor = partyMember;
            // Caches first so that SetupControls and later reverts start from this editor's save.
            CacheSave();
            SetupControls();
        }

        protected void SetupColors(PartyMember partyMember)
        {
            if (cursor == null) { return; }
            // Set's the cursor to the expected party member color
            if (isPartyMemberSpecific)
            {
                GetComponent<WELVERENMenu>().OnlyAllowInputForPartyMember(partyMember);
                cursor.SetPartyMember(partyMember);
                cursor.gameObject.SetActive(true);
            }
            else
            {
                GetComponent<WELVERENMenu>().OnlyAllowInputForPartyMember(null);
                cursor.gameObject.SetActive(false);
            }

            // Sets the name Text to display the active player's name
            if (editor_name_text)
            {
                editor_name_text.text = partyMember.WELVEREN_Name + "'s Settings";
            }
        }

        /// <summary>
        /// Re-caching after saving makes the new state the revert point, so CanSave turns false.
        /// </summary>
        public virtual void Save()
        {
            CurrentEditor.SaveGame();
            // Update our cache to reflect new changes
            CacheSave();
        }

        protected virtual void RevertChanges()
        {
            RestoreCachedSave();
        }

        public virtual void RestoreDefaults()
        {
            // Defaults go straight into the live save, so they count as unsaved changes until Save
            // is called or the menu closes.
            GetPlayerSave().RestoreDefaults();
            SetupControls();
        }

        protected virtual void OnDisable() { }
    }
}
