/*
 * Keeps a single instance, reads the saved dev room code from PlayerPrefs, and spawns items from
 * bobyItems on characters over Photon. SpawnItem(int) allocates a network view id and broadcasts
 * the Dropdown choice by RPC. Every client then builds the same prefab with that id and passes the
 * character to its InteractButtonDown.
 */
using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class DevRoomHelper : MonoBehaviour
{
    public PhotonView phoView;
    public InputField bobbies;
    public InputField daddos;

    public int viewId;

    public GameObject[] bobyItems;
    public Dropdown babyStartItem;

    string devRoomCode = String.Empty;

    int bobbiesToSpawn;
    int dadsToSpawn;

    static DevRoomHelper instance;
    void Awake()
    {
        // Reads the same DevRoomCode key that InputFieldPlayerPref saves. This runs before the
        // duplicate check, so even an instance about to be destroyed loads it.
        devRoomCode = PlayerPrefs.GetString("DevRoomCode");
        if (instance != null)
        {
            // A second copy destroys its own object, leaving the first instance and its fixed view
            // id in place.
            Destroy(gameObject);
        }
        else
        {
            phoView.ViewID = viewId;
            instance = this;
        }
    }

    public void Start()
    {
    }

    public void SetDevRoomCode(string s)
    {
        devRoomCode = s;
    }

    public string GetDevRoomCode()
    {
        return devRoomCode;
    }

    public void SpawnBois()
    {
        // Int32.Parse throws a FormatException if either field does not hold a whole number.
        bobbiesToSpawn = Int32.Parse(bobbies.text);
        dadsToSpawn = Int32.Parse(daddos.text);
    }

    void SpawnItem(int viewId)
    {
        int itemId = PhotonNetwork.AllocateViewID(false);

        // AllBuffered delivers the call to every client, including this one, and stores it for
        // players who join later.
        phoView.RPC("SpawnItem", RpcTarget.AllBuffered, viewId, itemId, babyStartItem.value);
    }

    [PunRPC]
    public void SpawnItem(int viewId, int itemId, int toSpawn)
    {
        // The index arrives over the network, so it is range-checked before use. A bad index or an
        // empty slot drops the call.
        if (bobyItems == null || toSpawn < 0 || toSpawn >= bobyItems.Length || bobyItems[toSpawn] == null)
        {
            return;
        }

        PhotonView characterView = PhotonView.Find(viewId);
        if (characterView == null)
        {
            return;
        }

        Character character = characterView.GetComponent<Character>();
        if (character == null)
        {
            return;
        }

        Item item = GameObject.Instantiate(bobyItems[toSpawn]).GetComponent<Item>();

        // Giving every client the same allocated id makes these separately instantiated copies one
        // networked object.
        item.GetComponent<PhotonView>().ViewID = itemId;

        character.InteractButtonDown(character, false);
    }
}
