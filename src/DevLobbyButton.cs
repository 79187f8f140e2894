using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class DevLobbyButton : MonoBehaviour
{
    public Color deactivated;

    public Button myButt;
    public Text myText;

    Color startCol;

    // Start is called before the first frame update
    void Start()
    {
        // Stores the authored colour before dimming it, so it can be restored once connected.
        startCol = myText.color;
        myText.color = deactivated;
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame so the label follows connection changes. Only the text colour
        // changes here.
        if (PhotonNetwork.IsConnected)
        {
            myText.color = startCol;
        }
        else
        {
            myText.color = deactivated;
        }
    }
}
