/*
 * Debug tool that draws an on-screen panel for playing sound events on this object by name. The
 * panel takes an event name, a loop toggle with an interval and a play button, and shows the first
 * active character's camera distance. Update replays the named event at that interval while
 * looping is on. Awake plays one fixed event.
 */
using UnityEngine;
using WELVEREN;

[HelpURL("https://docs.example/sound-test-object")]
public class SoundTestObject : MonoBehaviour
{
    [SerializeField]
    private string toTest = string.Empty;

    [SerializeField]
    private bool loopSound;

    private string distance;
    // Creating the GUI
    private Rect box;
    private string loopTimeInput = "";
    [SerializeField]
    private int elementWidth = 400;
    [SerializeField]
    private int elementHeight = 50;
    private int elements = 7;
    private float loopTime = 1;
    GUIStyle labelStyle;
    GUIStyle textAreaStyle;
    GUIStyle buttonStyle;
    GUIStyle toggleStyle;

    [SerializeField]
    private bool allowInEditor;
    private Item myItem;
    private float timer;

    private void Awake()
    {
        myItem = GetComponent<Item>();

        SoundManager.PlaySound(AK.EVENTS.ANIMAL_MILK_GROW, gameObject);
    }

    /// <summary>
    /// Unity can call OnGUI several times per frame, so all of this runs repeatedly.
    /// </summary>
    void OnGUI()
    {

        // Assigning Styles
        labelStyle = new GUIStyle(GUI.skin.label);
        // These styles and the label style are copied fresh from the skin on each call, so the
        // font sizes set below never stack up.
        textAreaStyle = new GUIStyle(GUI.skin.textArea);
        buttonStyle = new GUIStyle(GUI.skin.button);
        toggleStyle = new GUIStyle(GUI.skin.toggle);

        // The panel is sized for seven rows of elementHeight and starts halfway down the screen;
        // box x stays at its default of 0.
        box.height = elements * elementHeight;
        box.width = elementWidth;
        box.y = Screen.height / 2;
        GUI.Box(box, string.Empty);

        // Creating the labels and text boxes
        Rect toDraw = new Rect(0, Screen.height / 2, elementWidth, elementHeight);
        // The font size is half the row height, for example 25 for rows of 50.
        labelStyle.fontSize = elementHeight / 2;
        GUI.Label(toDraw, "Enter Sound Event:", labelStyle);
        toDraw.y += elementHeight;
        textAreaStyle.fontSize = elementHeight / 2;
        toTest = GUI.TextField(toDraw, toTest, textAreaStyle);
        toDraw.y += elementHeight;


        toggleStyle.fontSize = elementHeight / 2;
        loopSound = GUI.Toggle(toDraw, loopSound, "Toggle Loop", toggleStyle);
        toDraw.y += elementHeight;
        if (loopSound)
        {
            loopTimeInput = GUI.TextField(toDraw, loopTimeInput, textAreaStyle);
            try
            {
                // Text that does not parse, including an empty field, sets the interval to 1
                // second.
                loopTime = float.Parse(loopTimeInput);
            }
            catch
            {
                loopTime = 1f;
            }
            toDraw.y += elementHeight;
        }
        buttonStyle.fontSize = elementHeight / 2;
        if (GUI.Button(toDraw, "Play Sound Event", buttonStyle))
        {
            SoundManager.PlaySound(toTest, gameObject);
        }
        toDraw.y += elementHeight;

        // Only check if the player exists
        if (Character.ActiveCharacters[0])
        {
            // The distance is shown to one decimal place, for example "12.3".
            GUI.Label(toDraw, "Player 1 Camera Distance: " + Vector3.Distance(Character.ActiveCharacters[0].cameras.GetCurrentTransform().position, transform.position).ToString("F1"), labelStyle);
        }
        toDraw.y += elementHeight;
    }


    void Update()
    {
        timer += Time.deltaTime;
        // Example: an interval of 0.5 with looping on plays the event about twice a second; an
        // empty name plays nothing.
        if (timer >= loopTime && toTest != string.Empty && loopSound)
        {
            timer = 0;
            SoundManager.PlaySound(toTest, gameObject);
        }
    }
}
