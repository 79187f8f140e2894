/*
 * A development spawn room on Photon. Start connects using the project settings. Reaching the
 * master server triggers a random room join, and if that fails a new room with a unique name is
 * created. On joining, the client allocates view IDs and sends a buffered SpawnCharacter RPC. Each
 * client then instantiates the character and gives it those IDs.
 */
using RootMotion.Dynamics;
using UnityEngine;
using Photon.Pun;
using System;
using Photon.Realtime;

namespace WELVEREN
{
    public class DevRoom : MonoBehaviourPunCallbacks
    {
        public GameObject[] playerPrefabs;

        public Transform spawnPos;

        PhotonView phoView;

        void Start()
        {
            // The On... methods are Photon callbacks, registered through MonoBehaviourPunCallbacks.
            PhotonNetwork.ConnectUsingSettings();
            phoView = GetComponent<PhotonView>();
        }

        public override void OnConnectedToMaster()
        {
            PhotonNetwork.JoinRandomRoom();
        }

        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            OnPhotonRandomJoinFailed();
        }

        void OnPhotonRandomJoinFailed()
        {
            // Adding a fresh GUID to the room name gives every created room a distinct name.
            PhotonNetwork.CreateRoom("Room" + Guid.NewGuid().ToString());
        }

        public override void OnJoinedRoom()
        {
            // ids[0] becomes the character's view ID, ids[1] the IK controller's view ID, and
            // ids[3] is the player id, fixed at 0. These IDs are allocated for the local player,
            // so that player owns the spawned views.
            int[] ids = new int[4];
            ids[0] = (PhotonNetwork.AllocateViewID(false));
            ids[1] = (PhotonNetwork.AllocateViewID(false));
            ids[2] = (PhotonNetwork.AllocateViewID(false));
            ids[3] = 0;

            // Only the second player in the room gets prefab 1 on team 1. With counts 1, 3 or 4,
            // the player gets prefab 0 on team 0.
            if (PhotonNetwork.CurrentRoom.PlayerCount == 2)
            {
                // AllBuffered makes players who join later also run this spawn.
                phoView.RPC("SpawnCharacter", RpcTarget.AllBuffered, 1, spawnPos.position, Quaternion.identity, ids, string.Empty, 1, false);
            }
            else
            {
                phoView.RPC("SpawnCharacter", RpcTarget.AllBuffered, 0, spawnPos.position, Quaternion.identity, ids, string.Empty, 0, false);
            }
        }

        /// <summary>
        /// Runs on every client. Each client creates its own copy of the prefab and assigns it the
        /// same view IDs, so all copies stay linked. Only the owning client then broadcasts
        /// SetPlayerInfo.
        /// </summary>
        [PunRPC]
        public void SpawnCharacter(int character, Vector3 pos, Quaternion rot, int[] ids, string newPlayerName, int team, bool isBot)
        {
            var spawned = Instantiate(playerPrefabs[character], pos, rot).GetComponent<Character>();
            spawned.phoView.ViewID = ids[0];
            if (spawned.phoView.IsMine)
            {
                spawned.phoView.RPC("SetPlayerInfo", RpcTarget.All, newPlayerName);
            }
            spawned.SetPlayerId(ids[3], team);
            spawned.iKController.phoView.ViewID = ids[1];
        }
    }
}
