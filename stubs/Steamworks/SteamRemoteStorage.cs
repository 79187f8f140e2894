// Stand-in for Steamworks.NET's SteamRemoteStorage: files live in the folder STEAM_REMOTE_STORAGE_PATH (default <persistentDataPath>/SteamRemoteStorage); async results come through CallResult<T>.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultFileNotFound = 9
    }

    public struct RemoteStorageFileReadAsyncComplete_t
    {
        public SteamAPICall_t m_hFileReadAsync;
        public EResult m_eResult;
        public uint m_cubRead;
    }

    public struct RemoteStorageFileWriteAsyncComplete_t
    {
        public EResult m_eResult;
    }

    public struct GameRichPresenceJoinRequested_t
    {
        public string m_rgchConnect;
    }

    public static class SteamRemoteStorage
    {
        static readonly Dictionary<ulong, byte[]> reads = new Dictionary<ulong, byte[]>();

        static SteamRemoteStorage()
        {
            EngineLoop.OnReset += reads.Clear;
        }

        internal static string PathOf(string file)
        {
            string folder = Environment.GetEnvironmentVariable("STEAM_REMOTE_STORAGE_PATH");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Application.persistentDataPath, "SteamRemoteStorage");
            }
            return Path.Combine(folder, file);
        }

        public static int GetFileSize(string pchFile)
        {
            FileInfo info = new FileInfo(PathOf(pchFile));
            return info.Exists ? (int)info.Length : 0;
        }

        public static SteamAPICall_t FileWriteAsync(string pchFile, byte[] pvData, uint cubData)
        {
            EResult result = EResult.k_EResultOK;
            try
            {
                string path = PathOf(pchFile);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The file is written synchronously before this returns, and only the completion
                // result waits for the next RunCallbacks.
                using (FileStream stream = File.Create(path))
                {
                    stream.Write(pvData, 0, (int)cubData);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                result = EResult.k_EResultFail;
            }
            return SteamAPI.Complete(SteamAPI.NewCall(), new RemoteStorageFileWriteAsyncComplete_t { m_eResult = result });
        }

        public static SteamAPICall_t FileReadAsync(string pchFile, uint nOffset, uint cubToRead)
        {
            string path = PathOf(pchFile);
            RemoteStorageFileReadAsyncComplete_t read = new RemoteStorageFileReadAsyncComplete_t { m_eResult = EResult.k_EResultFileNotFound };
            byte[] data = null;
            if (File.Exists(path))
            {
                // The whole file is read when the request is made, so changes to the file made
                // before FileReadAsyncComplete are not seen.
                byte[] all = File.ReadAllBytes(path);
                if (nOffset + (ulong)cubToRead <= (ulong)all.Length)
                {
                    data = new byte[cubToRead];
                    Array.Copy(all, nOffset, data, 0, cubToRead);
                    read.m_eResult = EResult.k_EResultOK;
                    read.m_cubRead = cubToRead;
                }
                else
                {
                    read.m_eResult = EResult.k_EResultFail;
                }
            }
            read.m_hFileReadAsync = SteamAPI.NewCall();
            if (data != null)
            {
                reads[read.m_hFileReadAsync.m_SteamAPICall] = data;
            }
            return SteamAPI.Complete(read.m_hFileReadAsync, read);
        }

        public static bool FileReadAsyncComplete(SteamAPICall_t hReadCall, byte[] pvBuffer, uint cubToRead)
        {
            if (!reads.Remove(hReadCall.m_SteamAPICall, out byte[] data) || cubToRead > data.Length || cubToRead > pvBuffer.Length)
            {
                return false;
            }
            Array.Copy(data, pvBuffer, cubToRead);
            return true;
        }
    }
}
