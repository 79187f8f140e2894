/*
 * Bootstraps a Photon development session and spawns characters for testing. Awake connects and
 * picks a room name. The Photon callbacks join or create that room and, when sceneToLoad is set,
 * pause the message queue and load the scene; the sceneLoaded handler then resumes the queue and
 * spawns the configured start character. The object survives scene loads, so those callbacks keep
 * running. Spawns go through a buffered RPC that carries freshly allocated view IDs, so every
 * client, including late joiners, builds the same character with matching IDs, and a Tab-toggled
 * on-screen menu lets keys 9 and 0 spawn bots.
 */
using Homebrew;
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace WELVEREN
{
    public class DevelopmentRoom : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// An empty name is replaced in Awake by a new GUID string, giving a room that no other
        /// client will join by name.
        /// </summary>
        [SerializeField] private string DEV_ROOM_NAME = "MAY_DEVELOPMENT_2020";
        /// <summary>
        /// Cast to int and sent as the spawn type: Baby (0) spawns a baby, and any other value
        /// spawns a daddy.
        /// </summary>
        [SerializeField] private CharacterType startCharacter;
        [SerializeField, Foldout("Setup")] private Character baby_prefab;
        [SerializeField, Foldout("Setup")] private Character daddy_prefab;
        [SerializeField,Foldout("Setup")] private Transform spawnPosition;
        [SerializeField, Foldout("Optional (Skins)")] private string BabySkin = "OGBaby";
        [SerializeField, Foldout("Optional (Skins)")] private string BabyHatName = "";
        [SerializeField, Foldout("Optional (Skins)")] private string BabyGlassesName = "";
        [SerializeField, Foldout("Optional (Skins)")] private string DaddySkin = "OGDaddy";
        [SerializeField, Foldout("Optional (Skins)")] private string DaddyHatName = "";
        [SerializeField, Foldout("Optional (Skins)")] private string DaddyGlassesName = "";
        /// <summary>
        /// When empty, OnJoinedRoom keeps the message queue running and no scene is loaded.
        /// </summary>
        [SerializeField] private string sceneToLoad;
        private int fontSize = 25;

        private Baby curBaby;
        private Daddy curDaddy;

        private enum CharacterType
        {
            Baby=0,
            Daddy=1
        }

        private bool showGUIOptions = false;

        private Rect rect;
        private Vector2 pos;
        private GUIStyle main;
        /// <summary>
        /// Draws one label in the top-right third of the screen, one fontSize high; for example, at
        /// 1920 pixels wide the rect is 640 wide and starts at x = 1280. The developer menu adds a
        /// second line placed fontSize lower.
        /// </summary>
        private void OnGUI()
        {

            if (PhotonNetwork.CurrentRoom == null)
            {
                rect.width = Screen.width / 3.0f;
                rect.height = fontSize;
                pos = new Vector2(Screen.width - rect.width, 0);
                rect.position = pos;
                GUI.Label(rect, "Connecting to room.....",main);
                return;
            }
            else if (!showGUIOptions)
            {
                rect.width = Screen.width / 3.0f;
                rect.height = fontSize;
                rect.position = new Vector2(Screen.width - rect.width, 0);
                GUI.Label(rect, "Press TAB for developer options", main);
                return;
            }

            rect.width = Screen.width / 3.0f;
            rect.height = fontSize;
            pos = new Vector2(Screen.width - rect.width, 0);
            rect.position = pos;
            GUI.Label(rect, "Press 9 to spawn a baby bot",main);
            pos.y += fontSize;
            rect.position = pos;
            GUI.Label(rect, "Press 0 to spawn a daddy bot", main);
        }

        void Awake()
        {
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
            DontDestroyOnLoad(this);
            main = new GUIStyle();
            main.fontSize = fontSize;
            main.normal.textColor = Color.white;
            // Connecting is asynchronous, and OnConnectedToMaster continues the flow.
            PhotonNetwork.ConnectUsingSettings();

            if(string.IsNullOrEmpty(DEV_ROOM_NAME))
            {
                DEV_ROOM_NAME = Guid.NewGuid().ToString();
            }
        }

        // Update is called once per frame
        void Update()
        {           
            // Input is ignored until the room is joined, since spawning needs CurrentRoom and
            // allocated view IDs.
            if(PhotonNetwork.CurrentRoom == null)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Tab))
            {
                showGUIOptions = !showGUIOptions;
            }

            if(showGUIOptions)
            {
                if (Input.GetKeyDown(KeyCode.Alpha9))
                {
                    StartCoroutine(SendSpawnCharacter(0,true));
                    // Returning skips the 0 key check for this frame.
                    return;
                }

                if (Input.GetKeyDown(KeyCode.Alpha0))
                {
                    StartCoroutine(SendSpawnCharacter(1, true));
                    StartCoroutine(SendSpawnCharacter(1, true));
                }
            }
        }

        public override void OnConnectedToMaster()
        {
            base.OnConnectedToMaster();
            // If the room does not exist yet, OnJoinRoomFailed creates it with the same name.
            PhotonNetwork.JoinRoom(DEV_ROOM_NAME);
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            base.OnJoinRoomFailed(returnCode, message);
            PhotonNetwork.CreateRoom(DEV_ROOM_NAME);
        }

        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();
            // Pausing the queue keeps incoming RPCs, including buffered spawns, from running until
            // the sceneLoaded handler resumes it after the load.
            if (!string.IsNullOrEmpty(sceneToLoad))
                PhotonNetwork.IsMessageQueueRunning = false;
            // The creating client also receives OnJoinedRoom, as master; it loads the scene from
            // OnCreatedRoom instead, so each client loads the scene once.
            if (!PhotonNetwork.IsMasterClient)
            {
                OnJoinOrCreated();
            }
        }

        public override void OnCreatedRoom()
        {
            base.OnCreatedRoom();
            OnJoinOrCreated();            
        }

        void OnJoinOrCreated()
        {
            if (!string.IsNullOrEmpty(sceneToLoad))
                SceneManager.LoadScene(sceneToLoad);
        }

        private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            // Scene loads that happen outside a room leave the queue and spawning alone.
            if (!PhotonNetwork.InRoom)
                return;
            PhotonNetwork.IsMessageQueueRunning = true;

            // If no scene is configured, no load happens, so the automatic spawn never occurs.
            if (!string.IsNullOrEmpty(sceneToLoad))
                StartCoroutine(SendSpawnCharacter((int)startCharacter));
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        }

        IEnumerator SendSpawnCharacter(int type, bool isBot = false)
        {
            // Two frames pass before sending, which lets the freshly loaded scene finish its
            // setup.
            yield return null;
            yield return null;

            Debug.Log("Room created: " + PhotonNetwork.CurrentRoom.Name);         
            int characterID = PhotonNetwork.AllocateViewID(false);
            int tpID =  PhotonNetwork.AllocateViewID(false);
            // Bots get player index -1 and the local player gets 0.
            int playerIndex = (isBot) ? -1 : 0;
            int commandId = PhotonNetwork.AllocateViewID(false);
            // SpawnCharacter reads this layout: [0] character view, [1] IK controller view, [2]
            // player index, [3] commands view.
            int[] allIDs = new int[] { characterID,tpID,playerIndex,commandId};
            // AllBuffered runs the spawn on every client now and on clients that join later.
            photonView.RPC("SpawnCharacter", RpcTarget.AllBuffered, allIDs, type, PhotonNetwork.LocalPlayer);            
        }

        [PunRPC]
        void SpawnCharacter(int[] photonIds, int id, Player player)
        {
            // The serialized spawnPosition is used only when no Map instance exists; with a map,
            // babies start at the current crib spawn and daddies at a random daddy spawn.
            Transform spawn = spawnPosition;
            if (Map.instance)
            {
                if (id == 0)
                {
                    spawn = Map.instance.GetCribSpawn(Map.instance.GetCribID()).spawnPosition;
                }
                else
                {
                    spawn = Map.instance.GetRandomDaddySpawn();
                }
            }
            {
                if (id == 0)
                {
                    curBaby = Instantiate(baby_prefab, spawn.transform.position, spawn.transform.rotation) as Baby;
                    curBaby.SpawnSkins(BabySkin, BabyHatName, BabyGlassesName, 0.11f);
                    curBaby.gameObject.SetActive(true);
                    curBaby.enabled = true;
                    // Every client assigns the same sender-allocated view IDs, so network messages
                    // for these views reach the matching copies.
                    curBaby.GetComponent<PhotonView>().ViewID = photonIds[0];
                    curBaby.commandsView.ViewID = photonIds[3];
                    curBaby.SetPlayerInfo("Player");
                    curBaby.SetPlayerId(photonIds[2]);
                    curBaby.iKController.phoView.ViewID = photonIds[1];
                }
                else
                {
                    curDaddy = Instantiate(daddy_prefab, spawn.transform.position, spawn.transform.rotation) as Daddy;
                    curDaddy.SpawnSkins(DaddySkin, DaddyHatName, DaddyGlassesName, 0.11f);
                    curDaddy.gameObject.SetActive(true);
                    curDaddy.enabled = true;
                    curDaddy.GetComponent<PhotonView>().ViewID = photonIds[0];
                    curDaddy.commandsView.ViewID = photonIds[3];
                    curDaddy.SetPlayerInfo("Player");
                    curDaddy.SetPlayerId(photonIds[2]);
                    curDaddy.iKController.phoView.ViewID = photonIds[1];

                }

            }


        }
    }
}
