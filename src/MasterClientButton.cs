using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class MasterClientButton : MonoBehaviour
{
    Selectable me;

    // Start is called before the first frame update
    void Start()
    {
        me = GetComponent<Selectable>();
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so the control follows a change of master client.
        me.interactable = PhotonNetwork.IsMasterClient;
    }
}
