/*
 * Byte event codes for team and free-for-all game-over events, kept in static fields.
 */
using UnityEngine;

public class PhotonEvents : MonoBehaviour {
    public static byte TEAM_GAME_OVER = 1;
    public static byte FFA_GAME_OVER = 2;
}
