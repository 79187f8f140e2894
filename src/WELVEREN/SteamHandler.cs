/*
 * Steam implementation of the platform handler. It covers the authentication status, player id,
 * invite overlay and cloud saves through asynchronous SteamRemoteStorage calls. Authenticate
 * starts a coroutine that waits for Steam to initialise before creating the CallResult objects,
 * which SaveToCloud and ReadFile then bind to. A finished read arrives in OnFileReadComplete,
 * which fills recentReadData and applies the parsed save to the party member stored in
 * partyMemberLoading. LoadFromCloud waits while that field is not -1, and the callback resets it,
 * so loads run one at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using g = UnityEngine.GUILayout;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine.SceneManagement;
using Steamworks;

namespace WELVEREN
{
    public class SteamHandler : PlatformHandler
    {
        public static SteamHandler steamInstance;
        private CallResult<RemoteStorageFileWriteAsyncComplete_t> m_FileWriteComplete;
        private CallResult<RemoteStorageFileReadAsyncComplete_t> m_FileReadComplete;
        private byte[] recentReadData;
        private SteamAPICall_t readResult;

        public override void Authenticate()
        {
            // Expects Awake to have registered this object as the platform handler; the cast
            // throws if another handler type holds the instance.
            steamInstance = (SteamHandler)PlatformHandler.instance;
            StartCoroutine(InitializeCallbacks());
            // The status comes from SteamManager.Initialized at this moment, not after the
            // callback coroutine finishes.
            PlatformHandler.instance.SetAuthenticated(SteamManager.Initialized ? AuthenticationStatus.Authenticated : AuthenticationStatus.FailedAuthentication);
        }

        private void Awake()
        {
            // The first handler to wake becomes the shared instance; later ones leave it
            // unchanged.
            if (PlatformHandler.instance == null) { PlatformHandler.instance = this; }
        }

        IEnumerator InitializeCallbacks()
        {
            // Yields one frame per pass until Steam is ready.
            while (!SteamManager.Initialized) { yield return null; }
            m_FileWriteComplete = CallResult<RemoteStorageFileWriteAsyncComplete_t>.Create(OnFileWriteComplete);
            m_FileReadComplete = CallResult<RemoteStorageFileReadAsyncComplete_t>.Create(OnFileReadComplete);
        }

        public override Texture2D GetPlayerAvatar()
        {
            return null;
        }

        public override string GetPlayerName()
        {
            return string.Empty;
        }

        public override void OpenFriendInviteDialogue(PartyMember invoker)
        {
            base.OpenFriendInviteDialogue(invoker);
            //Opens Steam's invite overlay
            SteamFriends.ActivateGameOverlay("friends");
        }

        public override string GetUniquePlayerId()
        {
            string uniqueId = string.Empty;
            if(PlatformHandler.instance.GetAuthenticationStatus() == PlatformHandler.AuthenticationStatus.Authenticated)
            {
                // Authenticated users get "STEAM" plus their 64-bit Steam id.
                return "STEAM" + SteamUser.GetSteamID().m_SteamID.ToString() + string.Empty;
            }
            else
            {
                //  If this internal non-persistent GUID has not been set then set it, otherwise make sure it's our global value.
                uniqueId = PlayerPrefs.GetString("NONAUTHPLAYER", System.Guid.NewGuid().ToString());
                // The new GUID is used only when the key is missing; writing the value back keeps
                // the same id on later calls.
                PlayerPrefs.SetString("NONAUTHPLAYER", uniqueId);
                return  "STANDALONE" + uniqueId;
            }
        }

        /// <summary>
        /// Reads each file whose size is not 0, one at a time. It waits until the read callback
        /// sets recentReadData, then clears it so the next wait works.
        /// </summary>
        IEnumerator ReadCloudFiles(string[] toRead)
        {
            for (int i = 0; i < toRead.Length; i++)
            {
                var fileSize = SteamRemoteStorage.GetFileSize(toRead[i]);
                if(fileSize != 0)
                {
                    ReadFile(toRead[i], fileSize);
                    while (recentReadData == null) { yield return null; }

                    //read file data in here.
                    recentReadData = null;
                }
            }
        }

        /// <summary>
        /// Ends without writing if the local file is missing. The text is sent as UTF-8 bytes, and
        /// the coroutine finishes after one frame without waiting for the write;
        /// OnFileWriteComplete gets the result.
        /// </summary>
        public IEnumerator SaveToCloud(string fullFilePath, string cloudSaveName)
        {
            if (!File.Exists(fullFilePath))
            {
                yield break;
            }
            string data = File.ReadAllText(fullFilePath);
            byte[] dataAsBytes = Encoding.UTF8.GetBytes(data);
            SteamAPICall_t handle = SteamRemoteStorage.FileWriteAsync(cloudSaveName, dataAsBytes, (uint)dataAsBytes.Length);
            m_FileWriteComplete.Set(handle, OnFileWriteComplete);
            yield return null;
        }

        void OnFileWriteComplete(RemoteStorageFileWriteAsyncComplete_t write, bool bIOFailure)
        {
            if(write.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log($"SUCCESFULL CLOUD SAVE ");

            }
            else
            {
                Debug.Log("Failed CLOUD SAVE");
            }
        }

        /// <summary>
        /// -1 means no load is pending; otherwise it is the index in
        /// PartyManager.instance.PartyMembers that the pending read belongs to.
        /// </summary>
        int partyMemberLoading = -1; //Needed to now for callback.
        public IEnumerator LoadFromCloud(int partyMemberId, string cloudSaveName)
        {
            // Waits for an earlier load to finish before starting this one.
            while(partyMemberLoading != -1) { yield return null; }
            var fileSize = SteamRemoteStorage.GetFileSize(cloudSaveName);
            ReadFile(cloudSaveName, fileSize);
            partyMemberLoading = partyMemberId;
            Debug.Log("Loading form cloud: " + SteamManager.Initialized.ToString());
        }



        /// <summary>
        /// On success, a buffer of m_cubRead bytes is filled from the finished read and parsed as a
        /// save. The loaded save replaces the current one through OnUpdated only when the two
        /// JsonUtility serialisations differ.
        /// </summary>
        void OnFileReadComplete(RemoteStorageFileReadAsyncComplete_t read, bool skrt)
        {
            Debug.Log("we up in here tho i think.");
           if(read.m_eResult == EResult.k_EResultOK)
            {
                recentReadData = new byte[read.m_cubRead];
                if (SteamRemoteStorage.FileReadAsyncComplete(read.m_hFileReadAsync, recentReadData, read.m_cubRead))
                {
                    //Read data here.
                    GameSaveData newSave = GameSaver.instance.JSONBytesToGameSave(recentReadData);

                    // If a DiscordRichPresence instance exists, the DISCORD stat is set to 1 on
                    // the loaded save; any exception here is ignored so loading continues.
                    try
                    {
                        if (DiscordRichPresence.instance)
                        {
                            PartyMember partyMember = PartyManager.instance.PartyMembers[partyMemberLoading];
                            newSave.profileSave.SetStat(partyMember, ProfileSave.StatId.DISCORD, 1);
                        }
                    }
                    catch { }
                    
                    var newSaveJson = JsonUtility.ToJson(newSave);
                    var currentSaveJson = JsonUtility.ToJson(PartyManager.instance.PartyMembers[partyMemberLoading].GameSaveData);
                    Debug.Log(newSaveJson);
                    Debug.Log(currentSaveJson);

                    if (newSaveJson != currentSaveJson)
                    {
                        Prompt.DisplayPrompt("Success", "Your steam cloud save was loaded.", "Ok daddy", "");
                        newSave.OnUpdated(PartyManager.instance.PartyMembers[partyMemberLoading]);
                    }
                    else
                    {
                        Debug.Log("CLOUD SAVE IS THE SAME!");
                    }
                    if(newSave == null)
                    {
                        Debug.Log("THE JAWN IS NULL");
                    }
                    else
                    {
                        Debug.Log(newSave.CustomizationSave.babySkinName + " is the skin!");
                    }
                }
                else
                {
                    Debug.Log("FILE READ  NOT SUCCESFUUL");
                }
            }
           else
            {
                Debug.Log("file read failed.");
            }
            // Cleared on every outcome so the next LoadFromCloud can proceed.
            partyMemberLoading = -1;
        }

        private void ReadFile(string fileName, int fileSize)
        {
            // Reads from offset 0 for fileSize bytes; the call handle is kept and bound to
            // OnFileReadComplete.
            readResult = SteamRemoteStorage.FileReadAsync(fileName, 0, (uint)fileSize );
            m_FileReadComplete.Set(readResult, OnFileReadComplete);

            Debug.Log("sending clolud  form cloud" + fileSize.ToString());

        }



    }


}
