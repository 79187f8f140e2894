/*
 * Reads and writes each party member's save as a JSON file in a Saves folder under the persistent
 * data path, and keeps a separate cached copy of party member 0's save. Awake keeps one persistent
 * instance and Start builds directoryPath, so every path helper relies on Start having run first.
 * A save runs as coroutines: it writes the local file, refreshes the cache for member 0, calls
 * OnUpdated on the save data, and then hands off to SteamHandler when PlatformHandler reports
 * authentication. A load reads the file and then starts a cloud load the same way. The state field
 * marks a save or load in progress, and gamemode settings are stored as separate JSON files in a
 * folder for each member.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections;
using System.Text;

namespace WELVEREN
{
    public class GameSaver : MonoBehaviour
    {
        public enum State
        {
            None,
            Saving,
            Loading,
        }

        /// <summary>
        /// Set by the first Awake to run; any later copy destroys its own GameObject, so this
        /// always refers to the first saver loaded.
        /// </summary>
        public static GameSaver instance;
        /// <summary>
        /// Empty until Start assigns it, so a path built before then lacks the persistent data
        /// folder.
        /// </summary>
        public static string directoryPath = string.Empty;

        public Item_Data masterItemList;

        /// <summary>
        /// None when idle, Saving for the whole of SaveGameEnum and Loading during LoadGame;
        /// SaveGame checks it to avoid overlapping work.
        /// </summary>
        [SerializeField] State state;

        public const string directoryName = "Saves";
        public const string systemSave = "SystemSave.txt";

        /// <summary>
        /// Memoised result of GetCachedSave; once set, later calls return it without reading the
        /// disk, even after CacheSave rewrites the file.
        /// </summary>
        GameSaveData cachedSaveData;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Keeps the singleton alive across scene loads.
                DontDestroyOnLoad(this);
            }
            else
            {
                // Removes the duplicate's whole GameObject at once, not just this component.
                DestroyImmediate(gameObject);
            }
        }

        void Start()
        {
            // With persistentDataPath "P" and '/' as the separator, this gives "P/Saves".
            directoryPath = Application.persistentDataPath + Path.DirectorySeparatorChar + directoryName;
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        string GetCachedSavePath()
        {
            return directoryPath + Path.DirectorySeparatorChar + "CachedSave.txt";
        }

        /// <summary>
        /// Getting the cached save is faster than waiting for the full load as it assists in the initial rendering of the main menu.
        /// </summary>
        public GameSaveData GetCachedSave()
        {
            if (cachedSaveData != null)
            {
                return cachedSaveData;
            }

            string path = GetCachedSavePath();
            // A missing file yields a default object that is cached too, and the
            // AudioSave.OnUpdated call below is skipped on this path.
            if (!File.Exists(path))
            {
                cachedSaveData = new GameSaveData();
                return cachedSaveData;
            }

            //Load all the text
            StreamReader reader = new StreamReader(path);
            string json = string.Empty;
            // Lines are joined without their line breaks, which JSON treats as optional
            // whitespace, so the pretty-printed text still parses.
            string line = reader.ReadLine();

            while (line != null)
            {
                json += line;
                line = reader.ReadLine();
            }

            //Converts the loaded string to GameSaveData class
            try
            {
                // FromJson throws on malformed text, and the catch falls back to defaults.
                cachedSaveData = JsonUtility.FromJson<GameSaveData>(json);
            }
            catch
            {
                cachedSaveData = new GameSaveData();
            }

            // Covers parsing that returns null instead of throwing.
            if (cachedSaveData == null)
            {
                cachedSaveData = new GameSaveData();
            }

            reader.Close();
            Debug.Log("Cached save was loaded!");

            // Reached only after a real read; it uses party member 0, the member whose save
            // CacheSave stores, so PartyMembers must hold at least one entry.
            cachedSaveData.AudioSave.OnUpdated(PartyManager.instance.PartyMembers[0]);
            return cachedSaveData;
        }

        /// <summary>
        /// Every path through this method, whether or not the file exists, ends by calling
        /// LoudCloudSaveAsync. When nothing usable is read, it returns a default GameSaveData and
        /// does not store the result here.
        /// </summary>
        GameSaveData LoadGame(int partyMemberId, string fullPath)
        {
            state = State.Loading;
            if (!File.Exists(fullPath))
            {
                // State is reset before the early return so that SaveGame is not left blocked.
                state = State.None;
                LoudCloudSaveAsync(partyMemberId);
                return new GameSaveData();
            }

            //Load all the text
            StreamReader reader = new StreamReader(fullPath);
            string json = string.Empty;
            string line = reader.ReadLine();

            while (line != null)
            {
                json += line;
                line = reader.ReadLine();
            }

            //Converts the loaded string to GameSaveData class
            GameSaveData gameSaveData = null;
            try
            {
                gameSaveData = JsonUtility.FromJson<GameSaveData>(json);
            }
            catch
            {
                gameSaveData = new GameSaveData();
                // The prompt is shown both when parsing throws and when it returns null.
                Prompt.DisplayPrompt("Error", "Save file was not found. If you think this is incorrect, please contact support.", "Ok", string.Empty, null, null);

            }

            if (gameSaveData == null)
            {
                gameSaveData = new GameSaveData();
                Prompt.DisplayPrompt("Error", "Save file was not found. If you think this is incorrect, please contact support.", "Ok", string.Empty, null, null);
            }

            reader.Close();
            state = State.None;

            LoudCloudSaveAsync(partyMemberId);
            return gameSaveData;
        }

        /// <summary>
        /// Starts the cloud load coroutine only when the platform reports authentication;
        /// partyMemberId indexes PartyMembers, so it must be in range.
        /// </summary>
        void LoudCloudSaveAsync(int partyMemberId)
        {
            if (PlatformHandler.instance.GetAuthenticationStatus() == PlatformHandler.AuthenticationStatus.Authenticated)
            {
                Debug.Log("VERIFYING CLOUD SAVE");
                StartCoroutine(SteamHandler.steamInstance.LoadFromCloud(partyMemberId, PartyManager.instance.PartyMembers[partyMemberId].GetSaveFileName()));
            }
        }

        /// <summary>
        /// Yielding each nested enumerator makes each member's save wait for the previous one to
        /// finish, including any cloud upload.
        /// </summary>
        IEnumerator SaveAllEnum()
        {
            for (int i = 0; i < PartyManager.instance.PartyMembers.Count; i++)
            {
                yield return SaveGameEnum(i);
            }
        }

        void SaveGame(int partyMemberId)
        {
            // The request is dropped, not queued, while a save or load is running.
            if (state == State.Saving || state == State.Loading)
            {
                return;
            }

            StartCoroutine(SaveGameEnum(partyMemberId));
        }

        IEnumerator SaveGameEnum(int partyMemberId)
        {
            state = State.Saving;
            string fullSavePath = GetFullSavePath(PartyManager.instance.PartyMembers[partyMemberId].GetSaveFileName());

            // Runs SaveStandalone to completion before the one-frame wait and the reset of state
            // to None.
            yield return SaveStandalone(partyMemberId, fullSavePath);

            yield return null;
            Debug.Log("Save successful!");
            state = State.None;
        }

        IEnumerator SaveStandalone(int partyMemberId, string fullPath)
        {
            // Creates the file or truncates an existing one, so each save fully replaces the
            // previous one.
            StreamWriter writer = new StreamWriter(fullPath);
            GameSaveData gameSaveData = PartyManager.instance.PartyMembers[partyMemberId].GameSaveData;
            // Pretty-printed, multi-line JSON, which the readers join back into one string.
            string json = JsonUtility.ToJson(gameSaveData, true);

            writer.WriteLine(json);
            writer.Close();

            //Cache the save for next time. Quality of life thing.
            if (partyMemberId == 0)
            {
                CacheSave(json);
            }

            // Runs after the local file is written and before any cloud upload.
            gameSaveData.OnUpdated(PartyManager.instance.PartyMembers[partyMemberId]);

            if (PlatformHandler.instance.GetAuthenticationStatus() == PlatformHandler.AuthenticationStatus.Authenticated)
            {
                // Uploads the file just written, so the cloud copy matches the local one.
                yield return SteamHandler.steamInstance.SaveToCloud(fullPath, PartyManager.instance.PartyMembers[partyMemberId].GetSaveFileName());
            }
        }

        /// <summary>
        /// Writes party member 0's save to the cached save that the next start reads first.
        /// </summary>
        public void CacheSave(string json)
        {
            // Overwrites the previous cached save on every call.
            StreamWriter writer = new StreamWriter(GetCachedSavePath());
            writer.WriteLine(json);
            writer.Close();
        }

        string GetFullSavePath(string saveFileName)
        {
            // For a save file name "A", this gives directoryPath + separator + "A.txt".
            string fullPath = directoryPath + Path.DirectorySeparatorChar + saveFileName + ".txt";
            return fullPath;
        }

        /// <summary>
        /// Decodes UTF-8 bytes as JSON with no fallback, so exceptions and null results pass
        /// straight to the caller.
        /// </summary>
        public GameSaveData JSONBytesToGameSave(byte[] arr)
        {
            string json = Encoding.UTF8.GetString(arr);
            return JsonUtility.FromJson<GameSaveData>(json);
        }

        string GetGamemodeDirectory(PartyMember partyMember)
        {
            string directory = directoryPath + Path.DirectorySeparatorChar + partyMember.GetSaveFileName() + "_Gamemodes";
            if (!Directory.Exists(directory))
            {
                // The folder is created on demand, so callers can write into it at once.
                Directory.CreateDirectory(directory);
            }

            return directory;

        }

        string GetGamemodePath(PartyMember partyMember, string GamemodeName)
        {
            // Only the gamemode name is sanitised; the member's save file name is used as it is.
            GamemodeName = ConvertToValidSaveName(GamemodeName);
            string directory = directoryPath + Path.DirectorySeparatorChar + partyMember.GetSaveFileName() + "_Gamemodes";
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            string path = directory + Path.DirectorySeparatorChar + GamemodeName + ".txt";
            return path;
        }

        /// <summary>
        /// Strips, rather than replaces, each character the platform forbids in file names; for
        /// example "A/B" becomes "AB" where '/' is invalid. A name made only of such characters
        /// becomes empty, which gives a file named ".txt".
        /// </summary>
        string ConvertToValidSaveName(string GamemodeName)
        {
            char[] invalidNameChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidNameChars.Length; i++)
            {
                GamemodeName = GamemodeName.Replace(invalidNameChars[i].ToString(), string.Empty);
            }

            return GamemodeName;
        }

        /// <summary>
        /// Writes toSave into member 0's gamemode folder. It returns false only when a file with
        /// toSave's name exists, overwrite is off and the two names differ, so saving under the
        /// same name as editedSettings always overwrites.
        /// </summary>
        public bool SaveGamemode(GamemodeSettings_JSON toSave, bool overwrite, GamemodeSettings_JSON editedSettings)
        {
            PartyMember partyMember = PartyManager.instance.PartyMembers[0];
            string path = GetGamemodePath(partyMember, toSave.GamemodeName);
            if (File.Exists(path) && !overwrite && toSave.GamemodeName != editedSettings.GamemodeName)
            {
                return false;
            }

            // When the names differ, the file named after editedSettings is deleted before toSave
            // is written under its own name, so a rename leaves a single file.
            if (toSave.GamemodeName != editedSettings.GamemodeName)
            {
                string newPath = GetGamemodePath(partyMember, editedSettings.GamemodeName);
                if (File.Exists(newPath))
                {
                    File.Delete(newPath);
                }
            }

            StreamWriter writer = new StreamWriter(path);
            writer.WriteLine(JsonUtility.ToJson(toSave, true));
            writer.Close();

            return true;
        }
    }
}
