/*
 * Keeps a party member's save in Steam Cloud instead of a local file, and lets the member with
 * GameId 0 receive Steam invites. Loading is asynchronous. LoadSavedGame, run from the base Start,
 * starts a read and returns an empty save at once; OnFileReadComplete later replaces GameSaveData
 * and calls OnUpdated again. Saving writes the JSON under SaveId and only logs the outcome.
 */
using UnityEngine;
using Steamworks;
using System.Text;
using System.IO;
using Rewired;
using Homebrew;
namespace WELVEREN
{
    public class SteamPartyMember : PartyMember
    {
        public enum CloudSave
        {
            None,
            Loading,
            Saving,
            Idle,
            Failed
        }
        [SerializeField, Foldout("Debug")]
        private CloudSave p_cloudSaveState;

        public CloudSave CloudSaveState
        {
            get
            {
                return p_cloudSaveState;
            }
            private set
            {
                p_cloudSaveState = value;
            }
        }
        private CallResult<RemoteStorageFileReadAsyncComplete_t> m_FileReadComplete;
        private CallResult<RemoteStorageFileWriteAsyncComplete_t> m_FileWriteComplete;
        private Callback<GameRichPresenceJoinRequested_t> m_AcceptedGameInvite;
        protected override void Awake()
        {
            base.Awake();
            // Created in Awake because the base Start, through LoadSavedGame, calls Set on this
            // handler.
            m_FileReadComplete = CallResult<RemoteStorageFileReadAsyncComplete_t>.Create(OnFileReadComplete);
            m_FileWriteComplete = CallResult<RemoteStorageFileWriteAsyncComplete_t>.Create(OnFileWriteComplete);
        }

        protected override void Start()
        {
            base.Start();
            if (GameId == 0)
            {
                // Only GameId 0 registers, and the Callback is kept in a field so it stays alive.
                m_AcceptedGameInvite = Callback<GameRichPresenceJoinRequested_t>.Create(OnAcceptedInvite);

            }
        }

        public override void OpenInviteDialogue()
        {
            base.OpenInviteDialogue();
            // Without a room there is no name to send as the connect string.
            if (Photon.Pun.PhotonNetwork.CurrentRoom == null)
                return;
            Debug.Log("Activating the overlay");
            SteamFriends.ActivateGameOverlayInviteDialogConnectString(Photon.Pun.PhotonNetwork.CurrentRoom.Name);
        }

        void Update()
        {

        }

        void OnAcceptedInvite(GameRichPresenceJoinRequested_t param)
        {
            // m_rgchConnect carries the connect string set by the inviter's overlay, here the
            // Photon room name.
            WELVERENInvite.AcceptInvite(param.m_rgchConnect);
        }
        

        SteamAPICall_t read_cloud_file;
        protected override GameSaveData LoadSavedGame()
        {
            string saveId = SaveId;

            // Cloud files are stored JSON in encoded bytes.
            int dataSize = SteamRemoteStorage.GetFileSize(saveId);

            // Check for the old naming convention.
            if (dataSize == 0)
            {
                // The legacy name is the persona name followed directly by gameId; for example,
                // gameId 1 appends "1".
                saveId = SteamFriends.GetPersonaName() + gameId.ToString();
                dataSize = SteamRemoteStorage.GetFileSize(saveId);

                // No old or new file has been found.
                if (dataSize == 0)
                {
                    Debug.Log("No cloud save found. Creating new save.");
                    // CloudSaveState is not changed, and this empty save stays as the loaded one.
                    return new GameSaveData();
                }

                Debug.LogWarning("Loading deprecated cloud save.");
            }

            read_cloud_file = SteamRemoteStorage.FileReadAsync(saveId, 0, (uint)dataSize);
            m_FileReadComplete.Set(read_cloud_file);
            CloudSaveState = CloudSave.Loading;

            // Returned at once; the base LoadSave assigns it and calls OnUpdated, and the read's
            // data arrives later in OnFileReadComplete.
            return new GameSaveData();
            
        }

        private void OnFileReadComplete(RemoteStorageFileReadAsyncComplete_t read, bool result)
        {
            if (read.m_eResult == EResult.k_EResultOK)
            {
                byte[] data = new byte[read.m_cubRead];

                // Copies m_cubRead bytes into the buffer; a false return falls through to Failed.
                if (SteamRemoteStorage.FileReadAsyncComplete(read.m_hFileReadAsync, data, read.m_cubRead))
                {
                    GameSaveData loadedData = GameSaveData.JSONBytesToGameSave(data);

                    // Records the DISCORD stat as 1 whenever a DiscordRichPresence instance exists
                    // when the load completes.
                    if (DiscordRichPresence.instance)
                    {
                        loadedData.profileSave.SetStat(this, ProfileSave.StatId.DISCORD, 1);
                    }

                    CloudSaveState = CloudSave.Idle;
                    Debug.Log("Successfully loaded cloud save");
                    // Assigned before OnUpdated so listeners see the cloud data.
                    GameSaveData = loadedData;
                    GameSaveData.OnUpdated(this);
                    return;
                }
            }

            CloudSaveState = CloudSave.Failed;
            Debug.LogWarning("Failed to load cloud save. Does one exist?");
        }

        protected override void SaveGame(string fullPath)
        {
            // fullPath is ignored and the file name is SaveId, so a save found under the legacy
            // name is written back under SaveId.
            string data = JsonUtility.ToJson(GameSaveData, true);
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            SteamAPICall_t write_cloud_file = SteamRemoteStorage.FileWriteAsync(SaveId, bytes, (uint)bytes.Length);
            m_FileWriteComplete.Set(write_cloud_file);
        }

        private void OnFileWriteComplete(RemoteStorageFileWriteAsyncComplete_t write, bool skrt)
        {
            if (write.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Successful cloud save.");
                return;
            }

            Debug.LogError("Cloud save failed.");
        }
    }
}
