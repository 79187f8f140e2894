/*
 * Debug tool that shows key hints on screen and, on 9 or 0, destroys every active character of
 * player 0 and respawns that player as a baby or a daddy with the first developer player's skin,
 * hat and glasses, destroying before spawning.
 */
using UnityEngine;
using WELVEREN;

public class CharacterKiller : MonoBehaviour
{
    GUIStyle style;

    void Awake()
    {
        style = new GUIStyle();
        style.fontSize = 25;
    }

    void OnGUI()
    {
        GUILayout.Label("Press 9 For Baby", style, GUILayout.Height(50));
        GUILayout.Label("Press 0 For Daddy", style, GUILayout.Height(50));
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha9))
        {
            DestroyCurrent();
            PartyManager.DeveloperPlayer player = PartyManager.instance.devPlayers[0];
            GameMode.instance.SpawnBaby(0, 0, player.babySkin, player.babyHat, player.babyGlasses, false);
        }
        else if(Input.GetKeyDown(KeyCode.Alpha0))
        {
            Debug.Log("here tho");
            DestroyCurrent();
            PartyManager.DeveloperPlayer player = PartyManager.instance.devPlayers[0];
            GameMode.instance.SpawnDaddy(1, 0, player.daddySkin, player.daddyHat, player.daddyGlasses, false);
        } 
    }

    void DestroyCurrent()
    {
        // Matches on playerId only, so every active character of player 0 is removed, not just the
        // first.
        for(int i = 0; i < Character.ActiveCharacters.Count; i++)
        {
            if(Character.ActiveCharacters[i].playerId == 0)
            {
                Destroy(Character.ActiveCharacters[i].gameObject);
            }
        }
    }
}
