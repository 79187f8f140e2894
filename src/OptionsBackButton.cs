using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class OptionsBackButton : MonoBehaviour
{
    Button myButt;
    public int toLoad = 1;

    // Start is called before the first frame update
    void Start()
    {
        myButt = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        // A UICancel press from any playing Rewired player clicks the button.
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            if (ReInput.players.GetPlayer(i).isPlaying && ReInput.players.GetPlayer(i).GetButtonDown("UICancel"))
            {
                // If several players press on the same frame, the click fires once for each of
                // them.
                myButt.onClick.Invoke();
            }
        }
    }
}
